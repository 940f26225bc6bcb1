/*
 * Reports touch input as observables for tap, press, release and drag, and as events for hold,
 * release and swipe. It also tells whether a point lies over UI, skipping the given objects, and
 * can be disabled.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public interface ITouchInput
{
	IObservable<Vector2> ObserveTap();

	IObservable<Vector2> ObservePress();

	IObservable<Unit> ObserveRelease();

	IObservable<Vector2> ObserveDrag();
    
	event Action<Vector2> OnHold;

	event Action OnRelease;

	event Action<Vector2> OnSwipe;
    
	bool IsSwiping { get; }

	bool disabled { get; set; }

	bool TouchUpdateDisabled { get; set; }

	bool IsTouching { get; }

	float DragThreshold_ScreenPixels { get; }

	bool IsPointOverUI(Vector2 point, GameObject ignore = null);

	bool IsPointOverUI(Vector2 point, IEnumerable<GameObject> ignore);
}
