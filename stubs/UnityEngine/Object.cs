// Stand-in for the Unity engine (UnityEngine): objects and components, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  public class Object
  {
    string m_name;
    internal bool m_destroyed;

    public string name
    {
      get { Component c = this as Component; return c != null && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : m_name; }
      set { Component c = this as Component; if (c != null && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else m_name = value; }
    }

    public Object() { name = string.Empty; }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    /// Destroyed at the end of the frame in which t seconds have passed.
    public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) EngineHost.ScheduleDestroy(obj, Time.time + t); }
    public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) obj.DestroyNow(); }
    /// No scenes here, so nothing is unloaded with one.
    public static void DontDestroyOnLoad(Object target) { }

    /// A GameObject is copied with its components (fields copied) and children, named "(Clone)".
    public static Object Instantiate(Object original) { return ((GameObject)original).Clone(); }

    internal Object CloneObject() { return (Object)MemberwiseClone(); }
    internal virtual void DestroyNow() { m_destroyed = true; }

    // A destroyed object compares equal to null, as in the engine.
    static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
    public static implicit operator bool(Object exists) { return !IsNull(exists); }
    public static bool operator ==(Object x, Object y) { return IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y); }
    public static bool operator !=(Object x, Object y) { return !(x == y); }
    public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
    public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }

    internal override void DestroyNow()
    {
      if (m_destroyed) return;
      MonoBehaviour mb = this as MonoBehaviour;
      if (mb != null && mb.m_awake) {
        if (mb.enabled && gameObject.activeInHierarchy) EngineHost.Send(mb, "OnDisable");
        EngineHost.Send(mb, "OnDestroy");
      }
      if (!ReferenceEquals(gameObject, null)) gameObject.m_components.Remove(this);
      base.DestroyNow();
    }
  }

  public class Behaviour : Component
  {
    bool m_disabled; // not "enabled = true": AddComponent may build a component without running its constructor
    public bool enabled
    {
      get { return !m_disabled; }
      set {
        if (m_disabled != value) return;
        m_disabled = !value;
        MonoBehaviour mb = this as MonoBehaviour;
        if (mb != null && mb.m_awake && gameObject.activeInHierarchy) EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
      }
    }
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool m_awake, m_started;

    public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
    /// Calls the named method (any visibility) with the value and runs the enumerator it returns.
    public Coroutine StartCoroutine(string methodName, object value)
    {
      MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 1) ?? EngineHost.FindMethod(GetType(), methodName, 0);
      if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
      return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null));
    }
    public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
  }

  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction
  {
    internal MonoBehaviour owner;
    internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal int frame;
    internal bool done;
    internal Coroutine() { }
  }

  public sealed class WaitForEndOfFrame : YieldInstruction { }

  public class AsyncOperation : YieldInstruction
  {
    public virtual bool isDone { get; protected set; }
  }

  /// Yielded by a coroutine: it waits while keepWaiting is true.
  public abstract class CustomYieldInstruction : IEnumerator
  {
    public abstract bool keepWaiting { get; }
    public object Current { get { return null; } }
    public bool MoveNext() { return keepWaiting; }
    public void Reset() { }
  }

  public class GameObject : Object
  {
    internal static readonly List<GameObject> s_all = new List<GameObject>();
    internal readonly List<Component> m_components = new List<Component>();

    public string tag { get; set; } = "Untagged";
    public Transform transform { get; private set; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    public GameObject(string name)
    {
      this.name = name;
      transform = new Transform();
      transform.gameObject = this;
      m_components.Add(transform);
      s_all.Add(this);
    }

    public void SetActive(bool value)
    {
      if (activeSelf == value) return;
      bool before = activeInHierarchy;
      activeSelf = value;
      if (before != activeInHierarchy) Activate(value);
    }

    // Awake and OnEnable, or OnDisable, through this object and its active children.
    internal void Activate(bool on)
    {
      foreach (Component c in m_components.ToArray()) {
        MonoBehaviour mb = c as MonoBehaviour;
        if (mb == null || mb.m_destroyed) continue;
        if (on && !mb.m_awake) { mb.m_awake = true; EngineHost.Send(mb, "Awake"); }
        if (mb.enabled && (on || mb.m_awake)) EngineHost.Send(mb, on ? "OnEnable" : "OnDisable");
      }
      foreach (Transform t in transform.m_children.ToArray())
        if (t.gameObject.activeSelf) t.gameObject.Activate(on);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    /// Built with its parameterless constructor, or without a constructor when it has none.
    public Component AddComponent(Type componentType)
    {
      if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform)) {
        Debug.LogError("AddComponent: cannot add " + componentType);
        return null;
      }
      bool hasCtor = componentType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
      Component c = (Component)(hasCtor ? Activator.CreateInstance(componentType, true) : RuntimeHelpers.GetUninitializedObject(componentType));
      c.gameObject = this;
      m_components.Add(c);
      MonoBehaviour mb = c as MonoBehaviour;
      if (mb != null && activeInHierarchy) {
        mb.m_awake = true;
        EngineHost.Send(mb, "Awake");
        if (mb.enabled && !mb.m_destroyed) EngineHost.Send(mb, "OnEnable");
      }
      return c;
    }

    public T GetComponent<T>()
    {
      foreach (Component c in m_components) if (c is T) return (T)(object)c;
      return default(T);
    }

    /// Calls the method (any visibility) on every MonoBehaviour of this object.
    public void SendMessage(string methodName, object value)
    {
      bool found = false;
      foreach (Component c in m_components.ToArray())
        if (c is MonoBehaviour && !c.m_destroyed) found |= EngineHost.Send((MonoBehaviour)c, methodName, value);
      if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    public static GameObject Find(string name) { return Search(g => g.name == name); }
    public static GameObject FindWithTag(string tag) { return Search(g => g.tag == tag); }
    public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    static GameObject Search(Predicate<GameObject> match)
    {
      foreach (GameObject g in s_all) if (g.activeInHierarchy && match(g)) return g;
      return null;
    }

    internal GameObject Clone()
    {
      GameObject copy = CloneTree(null);
      if (copy.activeInHierarchy) copy.Activate(true);
      return copy;
    }
    GameObject CloneTree(Transform parent)
    {
      GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
      copy.tag = tag;
      copy.activeSelf = activeSelf;
      if (parent != null) { copy.transform.parent = parent; parent.m_children.Add(copy.transform); }
      foreach (Component c in m_components) {
        if (c is Transform) continue;
        Component k = (Component)c.CloneObject();
        k.gameObject = copy;
        MonoBehaviour mb = k as MonoBehaviour;
        if (mb != null) mb.m_awake = mb.m_started = false;
        copy.m_components.Add(k);
      }
      foreach (Transform t in transform.m_children) t.gameObject.CloneTree(copy.transform);
      return copy;
    }

    internal override void DestroyNow()
    {
      if (m_destroyed) return;
      foreach (Transform t in transform.m_children.ToArray()) t.gameObject.DestroyNow();
      for (int i = m_components.Count - 1; i >= 0; i--) if (i < m_components.Count && !(m_components[i] is Transform)) m_components[i].DestroyNow();
      if (transform.parent != null) transform.parent.m_children.Remove(transform);
      transform.parent = null;
      transform.m_destroyed = true;
      s_all.Remove(this);
      base.DestroyNow();
    }
  }

  public class Transform : Component
  {
    internal readonly List<Transform> m_children = new List<Transform>();

    internal Transform() { }
    public int childCount { get { return m_children.Count; } }
    public Transform parent { get; internal set; }
    public Transform GetChild(int index) { return m_children[index]; }
    /// There are no positions here, so worldPositionStays changes nothing.
    public void SetParent(Transform parent, bool worldPositionStays)
    {
      bool before = gameObject.activeInHierarchy;
      if (this.parent != null) this.parent.m_children.Remove(this);
      this.parent = parent;
      if (parent != null) parent.m_children.Add(this);
      if (before != gameObject.activeInHierarchy) gameObject.Activate(!before);
    }
  }
}
