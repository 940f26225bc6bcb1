using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Battle HUD toggle for the camera view of the local core (its button's onClick calls HandleToggle). While it is
/// active the camera follows the core focus, heroes cannot be moved and weapon and raycast cards are hidden;
/// deactivated, the camera follows the local hero again.
/// </summary>
public class CoreCameraLook : MonoBehaviour
{
	[SerializeField]
	Button _button;

	[Inject] IFollowCameraController FollowCameraController;
	[Inject] IBattleState BattleState;
	[Inject] IBattleGameState BattleGameState;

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
		FollowCameraController.FollowTarget = BattleState.CoreFocusForTeam(BattleGameState.LocalTeam);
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
		FollowCameraController.FollowTarget = BattleState.HeroForTeam(BattleGameState.LocalTeam);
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
