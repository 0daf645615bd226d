// Stand-in for the Unity engine (UnityEngine): objects and components, no rendering.
using System;
using System.Collections;

namespace UnityEngine
{
  public class Object
  {
    public string name { get; set; }

    public Object() { name = string.Empty; }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }
    public static void Destroy(Object obj, float t) { }
    public static void DestroyImmediate(Object obj) { }
    public static Object Instantiate(Object original) { return null; }
    public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

    public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null); }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
  }

  public class Behaviour : Component
  {
    public bool enabled { get; set; } = true;
  }

  public class MonoBehaviour : Behaviour
  {
    public Coroutine StartCoroutine(IEnumerator routine) { return null; }
    public Coroutine StartCoroutine(string methodName, object value) { return null; }
    public void StopAllCoroutines() { }
  }

  public class Coroutine : YieldInstruction { }

  public class YieldInstruction { }

  public sealed class WaitForEndOfFrame : YieldInstruction { }

  public class AsyncOperation : YieldInstruction
  {
    public virtual bool isDone { get; protected set; }
    public virtual float progress { get; protected set; }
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
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; private set; }
    public bool activeSelf { get; private set; } = true;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) { this.name = name; transform = new Transform(); transform.gameObject = this; }

    public void SetActive(bool value) { activeSelf = value; }
    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type componentType) { return null; }
    public T GetComponent<T>() { return default(T); }
    public Component GetComponent(Type type) { return null; }
    public void SendMessage(string methodName, object value) { }

    public static GameObject Find(string name) { return null; }
    public static GameObject FindWithTag(string tag) { return null; }
    public static GameObject FindGameObjectWithTag(string tag) { return null; }
  }

  public class Transform : Component
  {
    public int childCount { get { return 0; } }
    public Transform parent { get; private set; }
    public Transform GetChild(int index) { return null; }
    public void SetParent(Transform parent) { SetParent(parent, true); }
    public void SetParent(Transform parent, bool worldPositionStays) { this.parent = parent; }
  }
}
