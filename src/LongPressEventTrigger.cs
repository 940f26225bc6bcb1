/*
 * Turns pointer input into a long-press gesture. Pointer-down records an unscaled start time, and
 * once 0.5 seconds have passed the press event fires, either from Update while the pointer is held
 * or on release. Releasing early or leaving the element cancels the press. The pointer events are
 * also passed up the hierarchy through BubbleUpEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class LongPressEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    [Serializable]
    public class BeginPressEvent : UnityEvent {}

    [Serializable]
    public class PressEvent : UnityEvent {}

    [Serializable]
    public class CancelPressEvent : UnityEvent {}

    private const float _minTime = 0.5f;
    private float? _pressTime = null;

    [SerializeField]private BeginPressEvent _onBeginPress = new BeginPressEvent();
    [SerializeField]private PressEvent _onPress = new PressEvent();
    [SerializeField]private CancelPressEvent _onCancelPress = new CancelPressEvent();

    /// <summary>
    /// Time since press has been initiated, or null if there is no current press event
    /// </summary>
    public float? ElapsedTime
    {
        get
        {
            return _pressTime.HasValue ? (float?)(Time.unscaledTime - _pressTime.Value) : null;
        }
    }

    /// <summary>
    /// Minimum time required to trigger a long-time press event
    /// </summary>
    public float MinTime
    {
        get
        {
            return _minTime;
        }
    }

    void Update()
    {
        // Uses unscaled time, so a press completes even when the time scale is zero. A press
        // started at 10.0 fires on the first frame at or after 10.5, and DoPress clears the start
        // time so it fires only once.
        if (_pressTime != null && Time.unscaledTime >= _pressTime + _minTime)
        {
            DoPress();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressTime = Time.unscaledTime;
        _onBeginPress.Invoke();
        gameObject.BubbleUpEvent<IPointerDownHandler>(eventData);
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        // Once Update has fired the press, the start time is null, so the release is ignored and
        // not bubbled.
        if (!_pressTime.HasValue)
            return;

        if (Time.unscaledTime - _pressTime.Value < _minTime)
        {
            CancelPress();
            return;
        }

        // Handles a release at or past the threshold that arrives before Update has fired the
        // press.
        gameObject.BubbleUpEvent<IPointerUpHandler>(eventData);
        DoPress();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (_pressTime.HasValue)
        {
            CancelPress();
        }
        gameObject.BubbleUpEvent<IPointerExitHandler>(eventData);
    }

    void CancelPress()
    {
        _pressTime = null;
        _onCancelPress.Invoke();
    }
    void DoPress()
    {
        _pressTime = null;
        _onPress.Invoke();
    }
}
