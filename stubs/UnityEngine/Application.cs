// Stand-in for the Unity engine (UnityEngine): Application, Debug, Time, Screen, Input, Random, Mathf, JsonUtility.
using System;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Threading;

namespace UnityEngine
{
  public enum LogType { Error, Assert, Warning, Log, Exception }

  public enum RuntimePlatform { Android = 11 }

  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

  /// The stand-in plays an Android player; the data folders are set by the host.
  public static class Application
  {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    /// Raised for messages logged on the main thread only.
    public static event LogCallback logMessageReceived;
    internal static bool s_quit;

    public static string persistentDataPath { get; set; } = string.Empty;
    public static string streamingAssetsPath { get; set; } = string.Empty;
    public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static int targetFrameRate { get; set; } = -1;

    /// The loop ends after this frame, once the scene's objects are destroyed.
    public static void Quit() { s_quit = true; }

    internal static void ClearLogListeners() { logMessageReceived = null; }
    internal static void RaiseLog(string condition, string stackTrace, LogType type)
    {
      LogCallback handler = logMessageReceived;
      if (handler == null) return;
      try { handler(condition, stackTrace, type); }
      catch (Exception e) { Console.Error.WriteLine(e); }
    }
  }

  public static class Debug
  {
    public static void Log(object message) { Write(LogType.Log, message, null); }
    public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
    public static void LogError(object message) { Write(LogType.Error, message, null); }
    public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty); }

    static void Write(LogType type, object message, string stackTrace)
    {
      string condition = message == null ? "Null" : message.ToString();
      if (type == LogType.Log) Console.WriteLine(condition);
      else Console.Error.WriteLine(type + ": " + condition);
      if (EngineHost.mainThread == null) EngineHost.mainThread = Thread.CurrentThread;
      if (Thread.CurrentThread == EngineHost.mainThread)
        Application.RaiseLog(condition, stackTrace ?? new System.Diagnostics.StackTrace(2, false).ToString(), type);
    }
  }

  public static class Time
  {
    /// Seconds since the engine started (or was reset), at the start of this frame.
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
  }

  public static class Screen
  {
    public static int width { get { return 1280; } }
    public static int height { get { return 720; } }
    public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
  }

  public static class SleepTimeout
  {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
  }

  public static class Input
  {
    public static bool multiTouchEnabled { get; set; } = true;
  }

  public static class Random
  {
    /// max is exclusive.
    public static int Range(int min, int max) { return min < max ? System.Random.Shared.Next(min, max) : min; }
  }

  public static class Mathf
  {
    public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    public static int Min(int a, int b) { return a < b ? a : b; }
  }

  /// Public fields (not properties) to and from JSON; absent keys keep the field defaults.
  public static class JsonUtility
  {
    static readonly JsonSerializerOptions s_options = new JsonSerializerOptions {
      IncludeFields = true,
      NumberHandling = JsonNumberHandling.AllowReadingFromString,
      Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
      Converters = { new LooseString() },
      TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
    };

    public static string ToJson(object obj) { return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), s_options); }
    public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_options); }

    static void FieldsOnly(JsonTypeInfo info)
    {
      if (info.Kind != JsonTypeInfoKind.Object) return;
      for (int i = info.Properties.Count - 1; i >= 0; i--) {
        FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
        if (f == null || f.IsDefined(typeof(NonSerializedAttribute))) info.Properties.RemoveAt(i);
      }
    }

    // A string field takes a number or boolean as its text; a null string is written as "".
    class LooseString : JsonConverter<string>
    {
      public override bool HandleNull { get { return true; } }
      public override string Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
      {
        switch (reader.TokenType) {
          case JsonTokenType.String: return reader.GetString();
          case JsonTokenType.Number: return Encoding.UTF8.GetString(reader.ValueSpan);
          case JsonTokenType.True: return "true";
          case JsonTokenType.False: return "false";
          case JsonTokenType.Null: return null;
          default: throw new JsonException("string expected");
        }
      }
      public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) { writer.WriteStringValue(value ?? string.Empty); }
    }
  }
}
