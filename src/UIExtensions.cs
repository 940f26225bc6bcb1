/*
 * Queries the current EventSystem for the UI object under a pointer and tests whether the first
 * touch or the mouse is over canvas content. It also offers a way to pass an event to the nearest
 * ancestor handler. The pointer lookup calls PointerInputModule's non-public
 * GetLastPointerEventData through reflection. The touch checks pass the first touch's finger id,
 * while the mouse checks use pointer id -1. BubbleUpEvent finds the ancestor that handles the
 * event type and calls each matching component through a table keyed by handler interface.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Reflection;

public static class UIExtensions
{
	public static GameObject GetGameObjectUnderPointer (this EventSystem obj)
	{
		// -1 is Unity's pointer id for the left mouse button.
		return GetGameObjectUnderPointer (obj, -1);
	}

	public static GameObject GetGameObjectUnderPointer (this EventSystem obj, int pointerId)
	{
		// The method is looked up by reflection on every call, since it is not public.
		MethodInfo inf = typeof(PointerInputModule).GetMethod ("GetLastPointerEventData", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

		PointerInputModule pointer = EventSystem.current.currentInputModule as PointerInputModule;
		var eventData = (PointerEventData)inf.Invoke (pointer, new object[]{ pointerId });
		// The module returns no data for a pointer id it has not tracked, and this method then
		// returns null.
		if (eventData != null)
			return eventData.pointerEnter;
		return null;
	}

	public static bool IsPointerOverCanvasedObject (this EventSystem eventSystem)
	{
		return IsPointerOverCanvasedObject (eventSystem, -1);
	}

	public static bool IsPointerOverCanvasedObject (this EventSystem eventSystem, int touchId)
	{
		GameObject hoverObj = eventSystem.GetGameObjectUnderPointer (touchId);
		// Returns true both when nothing is under the pointer and when the hovered object has a
		// Canvas ancestor; it returns false only for a hovered object outside any canvas.
		if (hoverObj != null && hoverObj.GetComponentInParent<Canvas> () == null)
			return false;
		else
			return true;
	}

	public static bool IsTouchBeganOverUI ()
	{
		// Only the first frame of the first touch counts here.
		if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began) {
			if (IsPointerOverCanvasedObject (EventSystem.current, Input.GetTouch (0).fingerId))
				return true;
		}
		return false;
	}

	public static bool IsTouchOverUI ()
	{
		// Any phase except Ended or Canceled counts, so this stays true for the whole of a contact
		// over UI.
		if (Input.touchCount > 0 && Input.GetTouch (0).phase != TouchPhase.Ended && Input.GetTouch (0).phase != TouchPhase.Canceled) {
			if (IsPointerOverCanvasedObject (EventSystem.current, Input.GetTouch (0).fingerId))
				return true;
		}
		return false;
	}

	public static bool IsMouseOverUI ()
	{
		// The mouse checks apply only when no touches are active.
		if (Input.touchCount == 0 && Input.GetMouseButton (0)) {
			if (IsPointerOverCanvasedObject (EventSystem.current))
				return true;
		}
		return false;
	}

	public static bool IsMouseUpOverUI ()
	{
		if (Input.touchCount == 0 && Input.GetMouseButtonUp(0)) {
			if (IsPointerOverCanvasedObject (EventSystem.current))
				return true;
		}
		return false;
	}

	public static bool IsMouseDownOverUI ()
	{
		if (Input.touchCount == 0 && Input.GetMouseButtonDown(0)) {
			if (IsPointerOverCanvasedObject (EventSystem.current))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Bubbles the up event.
	/// </summary>
	/// <param name="obj">Object where we need to raise the event</param>
	/// <param name="eventData">Event data.</param>
	public static void BubbleUpEvent<T> (this GameObject obj, BaseEventData eventData) where T : class, IEventSystemHandler
	{
		if (obj.transform.parent != null) {
			// GetEventHandler searches upward from the parent for the first object with a T
			// handler, so the event skips this object itself.
			GameObject parentGO = ExecuteEvents.GetEventHandler<T> (obj.transform.parent.gameObject);
			if (parentGO != null) {
				// Every component on that object that implements T receives the event, not just
				// the first one.
				foreach (var pComp in parentGO.GetComponents<Component>()) {
					var handler = pComp as T;
					if (handler != null)
						ExecuteEvent (handler, eventData);
				}
			}
		}
	}

	/// <summary>
	/// This is a simplified EventExecution, which tries to execute a event on a handler.
	/// </summary>
	/// <param name="handler">The handler to execute the event on</param>
	/// <param name="eventData">The data for the event</param>
	/// <typeparam name="T">Type derived from IEventSystemHandler</typeparam>
	private static void ExecuteEvent<T> (T handler, BaseEventData eventData) where T : class, IEventSystemHandler
	{
		// Maps each standard handler interface to a call that casts the event data to the type
		// that handler expects.
		var dictionary = new Dictionary<Type, Action<object,BaseEventData>> () {
			{ typeof(IPointerEnterHandler), (h, e) => ((IPointerEnterHandler)h).OnPointerEnter ((PointerEventData)e) },
			{ typeof(IPointerExitHandler), (h, e) => ((IPointerExitHandler)h).OnPointerExit ((PointerEventData)e) },
			{ typeof(IPointerDownHandler), (h, e) => ((IPointerDownHandler)h).OnPointerDown ((PointerEventData)e) },
			{ typeof(IPointerUpHandler), (h, e) => ((IPointerUpHandler)h).OnPointerUp ((PointerEventData)e) },
			{ typeof(IPointerClickHandler), (h, e) => ((IPointerClickHandler)h).OnPointerClick ((PointerEventData)e) },
			{ typeof(IInitializePotentialDragHandler), (h, e) => ((IInitializePotentialDragHandler)h).OnInitializePotentialDrag ((PointerEventData)e) },
			{ typeof(IBeginDragHandler), (h, e) => ((IBeginDragHandler)h).OnBeginDrag ((PointerEventData)e) },
			{ typeof(IDragHandler), (h, e) => ((IDragHandler)h).OnDrag ((PointerEventData)e) },
			{ typeof(IEndDragHandler), (h, e) => ((IEndDragHandler)h).OnEndDrag ((PointerEventData)e) },
			{ typeof(IDropHandler), (h, e) => ((IDropHandler)h).OnDrop ((PointerEventData)e) },
			{ typeof(IScrollHandler), (h, e) => ((IScrollHandler)h).OnScroll ((PointerEventData)e) },
			{ typeof(IUpdateSelectedHandler), (h, e) => ((IUpdateSelectedHandler)h).OnUpdateSelected ((BaseEventData)e) },
			{ typeof(ISelectHandler), (h, e) => ((ISelectHandler)h).OnSelect ((BaseEventData)e) },
			{ typeof(IDeselectHandler), (h, e) => ((IDeselectHandler)h).OnDeselect ((BaseEventData)e) },
			{ typeof(IMoveHandler), (h, e) => ((IMoveHandler)h).OnMove ((AxisEventData)e) },
			{ typeof(ISubmitHandler), (h, e) => ((ISubmitHandler)h).OnSubmit ((BaseEventData)e) },
			{ typeof(ICancelHandler), (h, e) => ((ICancelHandler)h).OnCancel ((BaseEventData)e) }
		};
		// The lookup uses T exactly, so T must be one of the listed interfaces; any other type
		// makes the indexer throw KeyNotFoundException.
		dictionary[typeof(T)] (handler, eventData);
	}
}
