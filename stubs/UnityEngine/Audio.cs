// Stand-in for the Unity engine (UnityEngine): audio clips as sample buffers, no sound device.
using System;
using System.Diagnostics;

namespace UnityEngine
{
  public enum AudioType { MPEG = 13 }

  public class AudioClip : Object
  {
    float[] data;

    public int samples { get; private set; }
    public int channels { get; private set; }
    public int frequency { get; private set; }
    public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

    AudioClip() { }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
    {
      AudioClip clip = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency };
      clip.name = name;
      clip.data = new float[lengthSamples * channels];
      return clip;
    }

    /// Copies samples from offsetSamples on into data, as far as both reach.
    public bool GetData(float[] data, int offsetSamples)
    {
      int from = offsetSamples * channels;
      if (from < 0 || from > this.data.Length) return false;
      Array.Copy(this.data, from, data, 0, Math.Min(data.Length, this.data.Length - from));
      return true;
    }

    public bool SetData(float[] data, int offsetSamples)
    {
      int to = offsetSamples * channels;
      if (to < 0 || to > this.data.Length) return false;
      Array.Copy(data, 0, this.data, to, Math.Min(data.Length, this.data.Length - to));
      return true;
    }
  }

  /// Plays nothing: there is no audio device.
  public class AudioSource : Behaviour
  {
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public float panStereo { get; set; }
    public float spatialBlend { get; set; }

    public void Play() { }
  }

  /// The default microphone: records silence, its position following real time.
  public static class Microphone
  {
    static AudioClip clip;
    static bool loop;
    static readonly Stopwatch clock = new Stopwatch();

    public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
    {
      clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
      Microphone.loop = loop;
      clock.Restart();
      return clip;
    }

    public static bool IsRecording(string deviceName)
    {
      if (clip != null && !loop && Elapsed() >= clip.samples) End(deviceName);
      return clip != null;
    }

    public static int GetPosition(string deviceName)
    {
      if (!IsRecording(deviceName) || clip.samples == 0) return 0;
      return (int)(Elapsed() % clip.samples);
    }

    public static void End(string deviceName)
    {
      clip = null;
      clock.Reset();
    }

    static long Elapsed() { return clock.ElapsedTicks * clip.frequency / Stopwatch.Frequency; }
  }
}
