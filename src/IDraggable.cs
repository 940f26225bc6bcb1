/*
 * A draggable element raising click, start of following, drop and cancel as Unit streams; Blocked
 * is settable and StartFollowing starts following from code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public interface IDraggable
{
	bool Blocked { get; set; }
	IObservable<Unit> ObserveClick();
	IObservable<Unit> ObserveStartFollow();
	IObservable<Unit> ObserveDrop();
	IObservable<Unit> ObserveCancel();

	void StartFollowing();
}
