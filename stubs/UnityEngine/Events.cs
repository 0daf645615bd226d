// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems): UI events and pointer handlers.
using System.Collections.Generic;

namespace UnityEngine.Events
{
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  public class UnityEvent
  {
    readonly List<UnityAction> m_calls = new List<UnityAction>();
    public void AddListener(UnityAction call) { m_calls.Add(call); }
    public void RemoveAllListeners() { m_calls.Clear(); }
    public void Invoke() { foreach (UnityAction call in m_calls.ToArray()) call(); }
  }
}

namespace UnityEngine.EventSystems
{
  public class PointerEventData { }
  public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
  public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
  public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
