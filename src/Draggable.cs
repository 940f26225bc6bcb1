/*
 * Lets a UI element be picked up by a drag or a click and then moved with the mouse until it is
 * dropped or cancelled. StartFollowing saves the element's parent and sibling index, lifts it to
 * the root of its canvas and subscribes FollowMouse to the injected update manager.
 * FinishFollowing undoes all three and shows the cursor again. An end of drag or a non-right click
 * raises OnDrop, while a right click, Escape, disable or application pause raises OnCancel. Other
 * code listens through the Observe methods, and Blocked makes every handler return at once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using UniRx;

public class Draggable : MonoBehaviour,  IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDraggable
{
    public bool Blocked {get; set;}

    [Inject]
    private IUpdateManager UpdateManager {get; set;}

    private Slot CurrentSlot
    {
        get { return GetComponentInParent<Slot>(); }
    }

    /// <summary>
    /// Each subscription adds a handler to the private OnClick event and removes it on disposal,
    /// and the other three Observe methods follow the same pattern.
    /// </summary>
    public IObservable<Unit> ObserveClick()
    {
        return Observable.FromEvent(e => OnClick += e,
                                    e => OnClick -= e);
    }

    public IObservable<Unit> ObserveStartFollow()
    {
        return Observable.FromEvent(e => OnStartFollow += e,
                                    e => OnStartFollow -= e);
    }

    public IObservable<Unit> ObserveDrop()
    {
        return Observable.FromEvent(e => OnDrop += e,
                                    e => OnDrop -= e);
    }
    
    public IObservable<Unit> ObserveCancel()
    {
        return Observable.FromEvent(e => OnCancel += e,
                                    e => OnCancel -= e);
    }

    public void StartFollowing()
    {
        if (Blocked || IsFollowing)
        {
            return;
        }
        
        // Raised before reparenting, so listeners still see the element in its original slot.
        OnStartFollow.SafeEvaluate();

        PreBeginDragParent = transform.parent;
        PreBeginDragSiblingIndex = transform.GetSiblingIndex();

        var canvas = GetComponentInParent<Canvas>();
        // Moving it to the canvas root as the last sibling draws the element above every other
        // child of the canvas while it follows.
        transform.SetParent(canvas.transform);
        transform.SetAsLastSibling();

        Cursor.visible = false;
        IsFollowing = true;
        UpdateManager.Subscribe(FollowMouse);
    }
    
    private bool IsFollowing { get; set; }
    private Transform PreBeginDragParent { get; set; }
    private int PreBeginDragSiblingIndex { get; set; }

    /// <summary>
    /// Cancels following when disabled and stops per-frame following.
    /// </summary>
    private void OnDisable()
    {
        if (IsFollowing)
        {
            CancelFollowing();
        }
        // Runs unconditionally, so the per-frame callback is removed even when Blocked made
        // CancelFollowing return early.
        UpdateManager.Unsubscribe(FollowMouse);
    }

    private void OnApplicationPause()
    {
        if (IsFollowing)
        {
            CancelFollowing();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Blocked)
        {
            return;
        }
        
        if (IsFollowing)
        {
            // While following, a right click cancels and any other button drops the element where
            // it is.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                CancelFollowing();
                return;
            }
            StopFollowing();
        }
        else
        {
            OnClick.SafeEvaluate();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Blocked)
        {
            return;
        }
        
        StartFollowing();
    }

    /// <summary>
    /// Empty, but Unity's event system only sends begin and end drag events to an object that also
    /// handles drag, so this interface must stay.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Blocked)
        {
            return;
        }
        
        StopFollowing();
    }

    private event Action OnClick, OnStartFollow, OnDrop, OnCancel;

    private void StopFollowing()
    {
        if (Blocked)
        {
            return;
        }
        
        // Restored before OnDrop fires, so listeners see the element back under its saved parent
        // and index.
        FinishFollowing();
        OnDrop.SafeEvaluate();
    }

    private void CancelFollowing()
    {
        if (Blocked)
        {
            return;
        }
        
        FinishFollowing();
        OnCancel.SafeEvaluate();
    }

    private void FinishFollowing()
    {
        if (Blocked)
        {
            return;
        }
        
        Cursor.visible = true;
        IsFollowing = false;
        UpdateManager.Unsubscribe(FollowMouse);
        transform.SetParent(PreBeginDragParent);
        transform.SetSiblingIndex(PreBeginDragSiblingIndex);
    }

    private void FollowMouse()
    {
        if (Blocked)
        {
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CancelFollowing();
            return;
        }
        
        var canvas = GetComponentInParent<Canvas>();
        // If the mouse point cannot be mapped onto the canvas, the element keeps its current
        // position.
        transform.position = Functional.Evaluate(() => ScreenPointToCanvasPoint(canvas, Input.mousePosition) ?? transform.position);
    }

    private static Vector2? ScreenPointToCanvasPoint(Canvas canvas, Vector2 screenPosition)
    {
        Vector2 out_pos;
        // A null camera maps the screen point as for a screen-space overlay canvas, and the local
        // point is then turned back into a world position.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPosition, null, out out_pos))
        {
            return canvas.transform.TransformPoint(out_pos);
        }

        return null;
    }

    private void Awake()
    {
        Blocked = false;
    }
}
