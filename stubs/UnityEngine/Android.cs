// Stand-in for the Unity engine (UnityEngine): the Android Java bridge, with no Java behind it.
using System.Collections.Generic;

namespace UnityEngine
{
  /// Every call is kept in calls and answers the default value (a new object where one is asked
  /// for). UnityPlayer.UnitySendMessage(objectName, method, message) is how native code answers:
  /// it reaches GameObject.Find(objectName).SendMessage(method, message).
  public class AndroidJavaObject
  {
    /// Every call, constructor and static field read, in order: Java class name, method or field, arguments.
    public static readonly List<(string className, string method, object[] args)> calls = new List<(string, string, object[])>();

    public string className { get; private set; }

    /// A new Java object: the constructor is kept in calls too, as "<init>".
    public AndroidJavaObject(string className, params object[] args) { this.className = className; Record("<init>", args); }
    // A class, or an object handed back from Java: no constructor runs.
    internal AndroidJavaObject(string className, bool noConstructor) { this.className = className; }

    public void Call(string methodName, params object[] args) { Record(methodName, args); }
    public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Default<T>(); }
    public T GetStatic<T>(string fieldName) { Record(fieldName, new object[0]); return Default<T>(); }
    public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Default<T>(); }
    public void CallStatic(string methodName, params object[] args)
    {
      Record(methodName, args);
      if (className == "com.unity3d.player.UnityPlayer" && methodName == "UnitySendMessage" && args.Length == 3) {
        GameObject target = GameObject.Find((string)args[0]);
        if (target == null) Debug.LogWarning("UnitySendMessage: object " + args[0] + " not found");
        else target.SendMessage((string)args[1], args[2]);
      }
    }

    void Record(string method, object[] args) { lock (calls) calls.Add((className, method, args ?? new object[0])); }
    static T Default<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object", true) : default(T); }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) : base(className, true) { }
  }
}
