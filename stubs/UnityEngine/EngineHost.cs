// Stand-in for the Unity engine (UnityEngine): the frame loop, run by the host (the stand-in's own entry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
  /// Runs the engine's frames: Start, Update, coroutines, LateUpdate, end of frame, then destroys.
  public static class EngineHost
  {
    internal static Thread mainThread;
    static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
    static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
    static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
    static readonly Stopwatch s_clock = Stopwatch.StartNew();
    static bool s_quitDone;

    /// Runs frames until Application.Quit() or until the seconds have passed, paced by
    /// Application.targetFrameRate (30 when unset, as on Android).
    public static void Run(float seconds)
    {
      Stopwatch sw = Stopwatch.StartNew();
      double next = 0;
      while (!Application.s_quit && sw.Elapsed.TotalSeconds < seconds) {
        Step();
        next += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
        double wait = next - sw.Elapsed.TotalSeconds;
        if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        else if (wait < -0.25) next = sw.Elapsed.TotalSeconds;
      }
    }

    /// One frame.
    public static void Step()
    {
      if (mainThread == null) mainThread = Thread.CurrentThread;
      float now = (float)s_clock.Elapsed.TotalSeconds;
      Time.deltaTime = Time.frameCount == 0 ? 0f : now - Time.time;
      Time.time = now;
      Time.frameCount++;

      List<MonoBehaviour> started = new List<MonoBehaviour>();
      foreach (MonoBehaviour mb in Behaviours())
        if (!mb.m_started && Live(mb)) {
          mb.m_started = true;
          started.Add(mb);
          IEnumerator routine = Call(mb, "Start") as IEnumerator;
          if (routine != null) StartCoroutine(mb, routine);
        }
      if (Time.frameCount == 1) {
        // The engine tells the scene's components at launch that the app has focus and runs.
        foreach (MonoBehaviour mb in started) if (Live(mb)) Send(mb, "OnApplicationFocus", true);
        foreach (MonoBehaviour mb in started) if (Live(mb)) Send(mb, "OnApplicationPause", false);
      }
      foreach (MonoBehaviour mb in Behaviours()) if (mb.m_started && Live(mb)) Send(mb, "Update");
      Resume(false);
      foreach (MonoBehaviour mb in Behaviours()) if (mb.m_started && Live(mb)) Send(mb, "LateUpdate");
      Resume(true);

      foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
        if (d.Value <= Time.time) { s_destroys.Remove(d); d.Key.DestroyNow(); }
      if (Application.s_quit && !s_quitDone) { s_quitDone = true; DestroyAll(); }
    }

    /// Destroys every object and clears the quit flag, coroutines, time, log listeners and the
    /// Android call list: a fresh engine for the next test.
    public static void Reset()
    {
      mainThread = Thread.CurrentThread;
      DestroyAll();
      s_coroutines.Clear();
      Application.s_quit = false;
      s_quitDone = false;
      Application.ClearLogListeners();
      Time.time = Time.deltaTime = 0f;
      Time.frameCount = 0;
      s_clock.Restart();
      lock (AndroidJavaObject.calls) AndroidJavaObject.calls.Clear();
    }

    static void DestroyAll()
    {
      foreach (GameObject g in GameObject.s_all.ToArray()) if (g.transform.parent == null) g.DestroyNow();
      foreach (KeyValuePair<Object, float> d in s_destroys) d.Key.DestroyNow();
      s_destroys.Clear();
    }

    internal static void ScheduleDestroy(Object obj, float when) { s_destroys.Add(new KeyValuePair<Object, float>(obj, when)); }

    static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.m_awake && mb.gameObject.activeInHierarchy; }

    static List<MonoBehaviour> Behaviours()
    {
      List<MonoBehaviour> list = new List<MonoBehaviour>();
      foreach (GameObject g in GameObject.s_all.ToArray())
        foreach (Component c in g.m_components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
      return list;
    }

    /// An instance method of the type or its bases, any visibility, with that many parameters.
    internal static MethodInfo FindMethod(Type type, string name, int argc)
    {
      string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
      MethodInfo found;
      lock (s_methods) {
        if (s_methods.TryGetValue(key, out found)) return found;
        for (Type t = type; t != null && found == null; t = t.BaseType)
          foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (m.Name == name && m.GetParameters().Length == argc && !m.ContainsGenericParameters) { found = m; break; }
        s_methods[key] = found;
      }
      return found;
    }

    /// Sends a message: calls the method if the component has it. Exceptions are logged.
    internal static bool Send(MonoBehaviour mb, string method, params object[] args)
    {
      MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
      if (m == null && args.Length == 1) { m = FindMethod(mb.GetType(), method, 0); args = new object[0]; }
      if (m == null) return false;
      try { m.Invoke(mb, args); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
      catch (ArgumentException e) { Debug.LogException(e); }
      return true;
    }

    static object Call(MonoBehaviour mb, string method)
    {
      MethodInfo m = FindMethod(mb.GetType(), method, 0);
      if (m == null) return null;
      try { return m.Invoke(mb, null); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
      return null;
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
      if (routine == null) throw new NullReferenceException("routine is null");
      Coroutine co = new Coroutine();
      co.owner = owner;
      co.stack.Push(routine);
      s_coroutines.Add(co);
      Advance(co);
      return co;
    }

    internal static void StopCoroutines(MonoBehaviour owner)
    {
      foreach (Coroutine co in s_coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
    }

    // Resumes the coroutines whose wait is over: once a frame after Update, and at the end of the frame.
    static void Resume(bool endOfFrame)
    {
      foreach (Coroutine co in s_coroutines.ToArray()) {
        if (co.done) continue;
        if (co.owner.m_destroyed) { co.done = true; continue; }
        bool ready;
        try { ready = Ready(co, endOfFrame); }
        catch (Exception e) { Debug.LogException(e); co.done = true; continue; }
        if (ready) Advance(co);
      }
      s_coroutines.RemoveAll(c => c.done);
    }

    static bool Ready(Coroutine co, bool endOfFrame)
    {
      object w = co.wait;
      if (w is WaitForEndOfFrame) return endOfFrame;
      if (endOfFrame || co.frame >= Time.frameCount) return false;
      if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
      if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
      if (w is Coroutine) return ((Coroutine)w).done;
      return true;
    }

    // Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends. When
    // it ends, the coroutines that wait for it go on at once.
    static void Advance(Coroutine co)
    {
      co.frame = Time.frameCount;
      co.wait = null;
      while (!co.done) {
        if (co.stack.Count == 0 || co.owner.m_destroyed) { co.done = true; break; }
        IEnumerator e = co.stack.Peek();
        bool more;
        try { more = e.MoveNext(); }
        catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
        if (!more) { co.stack.Pop(); continue; }
        object y = e.Current;
        if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.stack.Push((IEnumerator)y); continue; }
        co.wait = y;
        return;
      }
      foreach (Coroutine other in s_coroutines.ToArray())
        if (other.wait == co && !other.done && !other.owner.m_destroyed) Advance(other);
    }
  }
}
