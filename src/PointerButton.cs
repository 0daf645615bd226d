/*
 * A UI component that forwards EventSystem pointer down, up, enter and exit callbacks to four
 * serializable UnityEvents. Listeners can be set in the Inspector or added from code. Each handler
 * checks IsValid at the moment of the event, so turning it off mutes all four events without
 * removing any listener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 按下、抬起、进入、离开四个事件的按钮，IsValid为false时不触发
/// </summary>
public class PointerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Serializable]
    public class ButtonPointerDownEvent : UnityEvent { }
    [Serializable]
    public class ButtonPointerUpEvent : UnityEvent { }
    [Serializable]
    public class ButtonPointerEnterEvent : UnityEvent { }
    [Serializable]
    public class ButtonPointerExitEvent : UnityEvent { }

    public bool IsValid = true;

    public ButtonPointerDownEvent onPointerDown = new ButtonPointerDownEvent();
    public ButtonPointerUpEvent onPointerUp = new ButtonPointerUpEvent();
    public ButtonPointerEnterEvent onPointerEnter = new ButtonPointerEnterEvent();
    public ButtonPointerExitEvent onPointerExit = new ButtonPointerExitEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsValid)
            onPointerDown.Invoke();
    }

    /// <summary>
    /// The EventSystem sends pointer up to the object that took the press, so this fires even when
    /// the pointer is released outside the button.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (IsValid)
            onPointerUp.Invoke();
    }

    /// <summary>
    /// Enter and exit fire on hover alone, with no press needed.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (IsValid)
            onPointerEnter.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (IsValid)
            onPointerExit.Invoke();
    }

    /// <summary>
    /// Listeners added here are not saved with the scene, and they add to the Inspector's listeners
    /// rather than replacing them.
    /// </summary>
    public void AddPointerDownListener(UnityAction call)
    {
        onPointerDown.AddListener(call);
    }

    public void AddPointerUpListener(UnityAction call)
    {
        onPointerUp.AddListener(call);
    }

    public void AddPointerEnterListener(UnityAction call)
    {
        onPointerEnter.AddListener(call);
    }

    public void AddPointerExitListener(UnityAction call)
    {
        onPointerExit.AddListener(call);
    }

    /// <summary>
    /// As with every UnityEvent, this clears only listeners added from code; persistent listeners
    /// set in the Inspector stay.
    /// </summary>
    public void RemovePointerDownAllListeners()
    {
        onPointerDown.RemoveAllListeners();
    }

    public void RemovePointerUpAllListeners()
    {
        onPointerUp.RemoveAllListeners();
    }

    public void RemovePointerEnterAllListeners()
    {
        onPointerEnter.RemoveAllListeners();
    }

    public void RemovePointerExitAllListeners()
    {
        onPointerExit.RemoveAllListeners();
    }
}
