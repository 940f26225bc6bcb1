using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle HUD toggle for the camera view of the cores. While it is active, heroes cannot be moved
/// and weapon and raycast cards are hidden.
/// </summary>
public class CoreCameraLook : MonoBehaviour
{
	[SerializeField]
	Button _button;

	event Action _onActivated;
	event Action _onDeactivated;

	public bool Activated { get; private set; }

	/// <summary>
	/// Time.time of the last deactivation; Hero ignores presses just after it.
	/// </summary>
	public float LastDeactivateTime { get; private set; }

	/// <summary>
	/// Whether the button can be pressed; the tutorial turns it off and on.
	/// </summary>
	public bool Enabled
	{
		get { return _button.interactable; }
		set { _button.interactable = value; }
	}

	public void HandleToggle()
	{
		if (Activated)
		{
			Deactivate();
			return;
		}

		Activated = true;
		Functional.SafeEvaluate(_onActivated);
	}

	public void Deactivate()
	{
		if (!Activated)
		{
			return;
		}

		Activated = false;
		LastDeactivateTime = Time.time;
		Functional.SafeEvaluate(_onDeactivated);
	}

	public IObservable<Unit> ObserveActivated()
	{
		return Observable.FromEvent(e => _onActivated += e, e => _onActivated -= e);
	}

	public IObservable<Unit> ObserveDeactivated()
	{
		return Observable.FromEvent(e => _onDeactivated += e, e => _onDeactivated -= e);
	}

	public IObservable<Unit> ObserveToggled()
	{
		return ObserveActivated().Merge(ObserveDeactivated());
	}
}
