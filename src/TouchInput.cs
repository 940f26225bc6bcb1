/*
 * Turns single-pointer input (the first touch, or the left mouse button when enabled) into press,
 * hold, drag, tap, swipe and release events. OnInject subscribes OnUpdate to the injected update
 * manager, and OnUpdate polls the pointer once per tick. GetTouch samples the pointer and
 * UpdateTouchData accumulates the samples into one TouchData per gesture. On the tick the pointer
 * lifts, the gesture is tested as a swipe and then as a tap, release fires and the data is
 * cleared. Thresholds are in inches and are converted through the injected screen's dpi.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenject;
using UniRx;

public class TouchInput : ITouchInput, IDisposable
{
	[Header("Editor")]
	[SerializeField]
	private bool _allowMouseAsTouch = true;
	[Header("Drag")]
	[SerializeField]
	private float _dragThreshold_Inches = 0.125f;
	[Header("Swipe")]
	[SerializeField]
	private float _swipeVelocityThreshold_InchesPerSecond = 1.5f;
	[SerializeField]
	private float _swipeTimeThreshold_Seconds = 0.25f;
	[Header("Tap")]
	[SerializeField]
	private float _tapDistanceThreshold_Inches = 0.1f;

	/// <summary>
	/// A contact held this many seconds or longer is never reported as a tap.
	/// </summary>
	private const float longPressTime = 0.5f;
	private TouchData _touchData;
	private Vector2? _previousMousePosition;
	/// <summary>
	/// Counts ticks until IsSwiping is cleared; it is set to 2 after a swipe and decremented every
	/// tick.
	/// </summary>
	private int swipeCountDown;
	private CompositeDisposable _disposables;

	[Inject] IScreen Screen;

	/// <summary>
	/// FromEvent attaches the observer's handler to the event on subscribe and removes it on
	/// dispose.
	/// </summary>
	public IObservable<Vector2> ObserveTap ()
	{
		return Observable.FromEvent<Vector2> (
			e => OnTap += e,
			e => OnTap -= e);
	}

	public IObservable<Vector2> ObservePress ()
	{
		return Observable.FromEvent<Vector2> (
			 e => OnPress += e,
			 e => OnPress -= e);
	}

	public IObservable<Vector2> ObserveDrag ()
	{
		return Observable.FromEvent<Vector2> (
			 e => OnDrag += e,
			 e => OnDrag -= e);
	}

	public IObservable<Unit> ObserveRelease ()
	{
		return Observable.FromEvent (
			 e => OnRelease += e,
			 e => OnRelease -= e);
	}

	public bool IsSwiping{ get; private set; }

	public bool disabled{ get; set; }

	public bool TouchUpdateDisabled{ get; set; }

	/// <summary>
	/// Reads live Input state rather than the sampled touch data, so OnUpdate uses it to detect the
	/// lift.
	/// </summary>
	public bool IsTouching {
		get {
			if (Input.touchCount > 0)
				return true;
			if (_allowMouseAsTouch && Input.GetMouseButton (0))
				return true;
			return false;
		}
	}

	public float DragThreshold_ScreenPixels {
		get {
			// For example, 0.125 in at 320 dpi gives 40 screen pixels.
			return _dragThreshold_Inches * Screen.dpi;
		}
	}


	/// <summary>
	/// Empty default delegates let OnUpdate raise events without null checks.
	/// </summary>
	public event System.Action<Vector2> OnPress = delegate { };
	public event System.Action<Vector2> OnDrag = delegate { };
	public event System.Action<Vector2> OnTap = delegate { };
	public event System.Action<Vector2> OnHold = delegate { };
	public event System.Action OnRelease = delegate { };
	public event System.Action<Vector2> OnSwipe = delegate { };

	/// <summary>
	/// Checks if over point ignoring the selected objects
	/// </summary>
	/// <returns><c>true</c>, if the point is over UI, <c>false</c> otherwise.</returns>
	public bool IsPointOverUI (Vector2 point, GameObject ignore = null)
	{
		return IsPointOverUI (point, new[]{ ignore });
	}

	public bool IsPointOverUI (Vector2 point, IEnumerable<GameObject> ignore)
	{

		var pointer = new UnityEngine.EventSystems.PointerEventData (UnityEngine.EventSystems.EventSystem.current);
		pointer.position = point;
		var raycastResults = new List<UnityEngine.EventSystems.RaycastResult> ();
		// Raycasts through every raycaster of the current EventSystem, then drops hits for which
		// ContainsInParents matches any ignored object. The point counts as over UI if any hit
		// remains.
		UnityEngine.EventSystems.EventSystem.current.RaycastAll (pointer, raycastResults);
		if (ignore != null)
			raycastResults = raycastResults.Where (r => 
				!ignore.Any (i => r.gameObject.ContainsInParents (i))).ToList ();
		return raycastResults.Count > 0;
	}

	[Inject]
	void OnInject (IUpdateManager UpdateManager)
	{
		TouchUpdateDisabled = false;
		// Gives Unity UI drags the same start distance as this class's drags. The check is needed
		// because an EventSystem may not exist at injection time.
		if (UnityEngine.EventSystems.EventSystem.current != null)
			UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = (int)(_dragThreshold_Inches * Screen.dpi);
		_disposables = new CompositeDisposable ();
		// Adding the subscription to _disposables is what lets Dispose stop the polling.
		UpdateManager.UpdateAsObservable ().Subscribe (_ => OnUpdate ()).AddTo (_disposables);
	}

	public void Dispose ()
	{
		_disposables.Dispose ();
	}

	private void OnUpdate ()
	{
		if (TouchUpdateDisabled)
			return;
		var touch = GetTouch ();
		if (touch != null) {
			// A null _touchData means no gesture is in progress, so press fires only on a
			// gesture's first sampled tick.
			if (_touchData == null) {
				OnPress (touch.Value.position);
			}
			UpdateTouchData (touch.Value);
			OnHold (_touchData.position);
		}
		// After a swipe sets the countdown to 2, the next two ticks decrement it to 1 and then 0,
		// and the third tick clears IsSwiping.
		if (swipeCountDown <= 0) {
			IsSwiping = false;
		}
		swipeCountDown--;
		if (_touchData != null) {
			// Classification waits until IsTouching turns false, so a gesture is judged once, on
			// the tick after the last sample.
			if (IsTouching) {
				if (IsDrag (_touchData)) {
					OnDrag (_touchData.lastPosition);
				}
			} else {
				Vector2 swipeDirection;
				// The swipe is tested before the tap, so a flick counts only as a swipe even if it
				// was short and quick.
				if (IsSwipe (_touchData, out swipeDirection)) {
					OnSwipe (swipeDirection);
					IsSwiping = true;
					swipeCountDown = 2;
				} else if (IsTap (_touchData)) {
					OnTap (_touchData.lastPosition);
				}
				OnRelease ();
				// Clearing the data makes the next contact start a new gesture and fire OnPress
				// again.
				_touchData = null;
			}
		}
		if (_allowMouseAsTouch) {
			// The mouse position is stored every tick, even when the button is up, so the first
			// pressed tick already has a delta.
			_previousMousePosition = Input.mousePosition;
		}
	}

	void UpdateTouchData (SingleTouch touch)
	{
		if (_touchData == null) {
			_touchData = new TouchData ();
			_touchData.position = touch.position;
			// Subtracting the first delta places the start where the pointer was before this
			// tick's movement.
			_touchData.startPosition = touch.position - touch.deltaPosition;
			_touchData.lastPosition = touch.position;
			_touchData.deltaPosition = touch.deltaPosition;
			_touchData.currentTime = Time.time;
			_touchData.elapsedTime = touch.deltaTime;
			_touchData.deltaTime = touch.deltaTime;
			_touchData.positions.Add (touch);
		} else {
			// lastPosition ends up holding the previous tick's position, so it lags position by
			// one tick. deltaPosition is taken against lastPosition before that update.
			var lastPosition = _touchData.position;
			_touchData.position = touch.position;
			_touchData.deltaPosition = touch.position - _touchData.lastPosition;
			_touchData.lastPosition = lastPosition;
			// currentTime starts at Time.time and then advances by the summed sample deltas.
			_touchData.currentTime += touch.deltaTime;
			_touchData.elapsedTime += touch.deltaTime;
			_touchData.deltaTime = touch.deltaTime;
			_touchData.positions.Add (touch);
		}
		_touchData.pollCount++;
	}

	SingleTouch? GetTouch ()
	{
		if (Input.touchCount > 0) {
			// Only the first touch is read; any other fingers are ignored.
			Touch touch = Input.touches [0];
			return new SingleTouch{
				position = touch.position,
				deltaTime = touch.deltaTime,
				deltaPosition = touch.deltaPosition
			};
		}
		if (_allowMouseAsTouch && Input.mousePresent && Input.GetMouseButton (0)) {
			var dat = new SingleTouch ();
			dat.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			// The previous position is null only before the first tick has stored one; in that
			// case delta and deltaTime stay zero.
			if (_previousMousePosition != null) {
				dat.deltaTime = Time.deltaTime;
				dat.deltaPosition = dat.position - _previousMousePosition.Value;
			}
			return dat;
		}

		return null;
	}

	private bool IsTap (TouchData touchData)
	{
		// Distances are converted to inches and compared as squares. For example, a 10 px move at
		// 160 dpi is 0.0625 in, which is under 0.1 in, so it is a tap if held less than 0.5 s.
		var distance = (touchData.lastPosition - touchData.startPosition) / Screen.dpi;
		if (disabled) {
			return false;
		}
		if (distance.sqrMagnitude >= _tapDistanceThreshold_Inches * _tapDistanceThreshold_Inches) {
			return false;
		}
		if (touchData.elapsedTime >= longPressTime) {
			return false;
		}
		return true;
	}

	private bool IsDrag (TouchData touchData)
	{
		// The start position stays fixed, so once moved past the threshold a gesture keeps
		// reporting a drag every tick until it comes back within range.
		var distance = (touchData.lastPosition - touchData.startPosition) / Screen.dpi;
		if (disabled) {
			return false;
		}
		if (distance.sqrMagnitude >= _dragThreshold_Inches * _dragThreshold_Inches) {
			return true;
		}
		return false;
	}

	private bool IsSwipe (TouchData touchData, out Vector2 direction)
	{
		direction = Vector3.zero;
		if (disabled) {
			return false;
		}

		Vector2 lastSwipePosition = touchData.lastPosition;
		float swipeTime = 0;
		// Walks the samples from newest to oldest, summing deltaTime until the next one would
		// exceed the window. For example, with samples of 0.1 s and a 0.25 s window, two samples
		// fit (0.2 s), and the anchor becomes the older sample's position. If the window reaches
		// the first sample, the anchor is the start position.
		for (int i = touchData.positions.Count - 1; i >= 0; i--) {
			var currentStretch = touchData.positions [i];
			if (swipeTime + currentStretch.deltaTime > _swipeTimeThreshold_Seconds) {
				break;
			}
			swipeTime += currentStretch.deltaTime;
			if (i == 0) {
				lastSwipePosition = touchData.startPosition;
			} else {
				lastSwipePosition = currentStretch.position;
			}
		}
		var distance = (touchData.lastPosition - lastSwipePosition) / Screen.dpi;
		// If not even the newest sample fits in the window, swipeTime stays 0 and the velocity is
		// zero, so no swipe is reported. For example, 0.6 in over 0.2 s is 3 in/s, above 1.5 in/s,
		// which gives a swipe along the normalized distance.
		var velocity = swipeTime > 0 ? (Vector2)distance / swipeTime : Vector2.zero;
		if (velocity.sqrMagnitude > _swipeVelocityThreshold_InchesPerSecond * _swipeVelocityThreshold_InchesPerSecond) {
			direction = distance.normalized;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Holds one gesture's accumulated state; positions keeps every raw sample for the swipe window
	/// scan.
	/// </summary>
	class TouchData
	{
		public Vector2 startPosition, lastPosition, position, deltaPosition;
		public float currentTime;
		public float elapsedTime;
		public float deltaTime;
		public int pollCount;
		public List<SingleTouch> positions = new List<SingleTouch> ();
	}

	struct SingleTouch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
	}
}
