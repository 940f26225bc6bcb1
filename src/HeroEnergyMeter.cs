/*
 * Drives a hero's energy bar image from the battle state each frame, showing energy in whole
 * tenths of the bar. Injection subscribes to the start-battle signal, and only when that fires
 * does it hook per-frame updates, status-condition add and remove events, and match end; all of
 * these share _disposables, which Cleanup releases at match end or on destroy. Each update picks a
 * fill, optionally animating one-tenth steps, swaps to the full-meter material while full or
 * briefly after a rise, and pulses the colour while any energy-multiplier condition is active. The
 * _isOpponent flag chooses whose hero is read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using UniRx;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using TMPro;

public class HeroEnergyMeter : MonoBehaviour
{
	[Inject (Id = "FromComponent")] Image _spawnMeter;
	[SerializeField] Material _fullMeterMaterial;
	[SerializeField] bool _isOpponent;

	[Inject] IBattleState BattleState;
	[Inject] IBattleGameState BattleGameState;
	[Inject] IDataTableManager DataTableManager;

	[Inject] CurrentMatchParameters CurrentMatchParameters;

	IDisposable _smoothFillDisposable;
	bool _isFilling;
	Color _originalColor;
	/// <summary>
	/// Length in seconds of one half of the brightness pulse; Mathf.PingPong runs from 0 to 0.5 and
	/// back, and dividing by this gives 0 to 1.
	/// </summary>
	float _cycleTime = 0.5f;

	/// <summary>
	/// Number of active status conditions carrying SecondsPerEnergyMultiplier, raised and lowered
	/// by the add and remove handlers, so each removal must match an earlier addition for the pulse
	/// to stop.
	/// </summary>
	int _energyMultiplierCount;

	public bool SmoothFillEnabled { get; set; }

	/// <summary>
	/// Time.time until which the full-meter material stays on after the fill rose.
	/// </summary>
	float _flashExpiration;

	readonly UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable ();

	[Inject]
	void OnInject (IUpdateManager UpdateManager, StartBattleSignal startBattleSignal)
	{
		// Without an enemy hero nothing is subscribed, SmoothFillEnabled stays false and the
		// original colour is never captured.
		if (!CurrentMatchParameters.SpawnEnemyHero) {
			return;
		}

		SmoothFillEnabled = true;

		startBattleSignal.AsObservable
			.Subscribe (_ => {
				Hero.StatusConditionContainer.OnStatusConditionAdded ()
					.Subscribe (StatusConditionAdded)
					.AddTo (_disposables);
				Hero.StatusConditionContainer.OnStatusConditionRemoved ()
					.Subscribe (StatusConditionRemoved)
					.AddTo (_disposables);
				UpdateManager.UpdateAsObservable ()
					.Subscribe (UpdateSpawnMeter)
					.AddTo (_disposables);
				BattleGameState.ObserveMatchEnded ()
					.Subscribe (Cleanup)
					.AddTo (_disposables);
			}).AddTo (_disposables);
		// Captured at injection, before any pulse tints the image, so the pulse can return to this
		// colour.
		_originalColor = _spawnMeter.color;
	}
	void Cleanup()
	{
		if (_disposables != null) {
			_disposables.Dispose ();
		}
		if (_smoothFillDisposable != null) {
			_smoothFillDisposable.Dispose ();
			_smoothFillDisposable = null;
		}
	}
	void OnDestroy ()
	{
		Cleanup ();
	}

	/// <summary>
	/// Animates the fill in ten steps from oldFillAmount to newFillAmount, one about every 33 ms;
	/// count runs from 1 to 10, so the first step already moves a tenth of the way and the tenth
	/// lands on newFillAmount. _isFilling blocks overlapping animations and is cleared on the last
	/// step.
	/// </summary>
	void SmoothlyFill(float oldFillAmount, float newFillAmount) 
	{
		if (_isFilling)
			return;

		_spawnMeter.fillAmount = oldFillAmount;

		int count = 1;
		_isFilling = true;
		_smoothFillDisposable = Observable.Timer (TimeSpan.FromSeconds (0), TimeSpan.FromSeconds (0.033f))
			.Take (10)
			.Subscribe (_ => {
				_spawnMeter.fillAmount = oldFillAmount + ((float)count / 10) * (newFillAmount - oldFillAmount);
				if (count >= 10)
					_isFilling = false;
				count++;
			});
	}

	public void EmptyEnergy ()
	{
		_spawnMeter.fillAmount = 0;
	}

	void UpdateSpawnMeter ()
	{
		if (Hero.EnergyMax == 0) {
			_spawnMeter.fillAmount = 0;
			return;
		}

		// Energy is floored to a whole number, e.g. 6.7 available of 10 gives currentFill 6 and
		// updatedFillAmount 0.6.
		int currentFill = (int)Mathf.Floor ((float)Hero.EnergyAvailable);
		int maxFill = Hero.EnergyMax;

		float oldFillAmount = _spawnMeter.fillAmount;
		//We're only going to fill in complete numbers
		int previousComplete = (int)(Mathf.Floor(oldFillAmount * 10f));
		// The current fill rounded down to a tenth, e.g. 0.57 becomes 0.5, so a partly animated
		// bar compares as its last whole step.
		float oldAmount = previousComplete / 10.0f;

		// Clamped at 1 so energy above the maximum shows a full bar.
		float updatedFillAmount = Mathf.Min (1, (float)currentFill / maxFill);
		//Update with complete amounts only
		int updatedComplete = (int)(Mathf.Floor (updatedFillAmount * 10f));
		float newAmount = updatedComplete / 10.0f;

		if (SmoothFillEnabled) {
			// Nothing is written while an animation runs or when the tenths are unchanged.
			if (Mathf.Abs (newAmount - oldAmount) > 0.0001f && !_isFilling) {

				float diff = newAmount - oldAmount;

				// Only a rise of one tenth animates, e.g. 0.5 to 0.6; larger jumps and any drop
				// are written at once using the unrounded ratio, so 6 of 8 sets 0.75.
				if (diff > 0.099f && diff < 0.2f) {
					SmoothlyFill (oldAmount, newAmount);
				} else {
					_spawnMeter.fillAmount = updatedFillAmount;
				}
			}

		} else {
			_spawnMeter.fillAmount = updatedFillAmount;
		}
		// Gets the unrounded ratio, so the full material turns on exactly when energy reaches
		// EnergyMax.
		UpdateMeterVisuals (oldFillAmount, updatedFillAmount);

		if (_energyMultiplierCount > 0) {
			// t rises from 0 to 1 over _cycleTime and falls back, adding up to 1 to each colour
			// channel while keeping the current alpha.
			float t = Mathf.PingPong (Time.time, _cycleTime) / _cycleTime;
			_spawnMeter.color = new Color (_originalColor.r + t, _originalColor.g + t, _originalColor.b + t, _spawnMeter.color.a);
		} else {
			_spawnMeter.color = _originalColor;
		}
	}


	void StatusConditionAdded(StatusConditionParameters parameters)
	{
		var statusConditionData = GetStatusConditionData (parameters.StatusConditionId);
		if (statusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.SecondsPerEnergyMultiplier)) {
			++_energyMultiplierCount;
		}
	}

	void StatusConditionRemoved(StatusConditionParameters parameters)
	{
		var statusConditionData = GetStatusConditionData (parameters.StatusConditionId);
		if (statusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.SecondsPerEnergyMultiplier)) {
			--_energyMultiplierCount;
		}
	}

	/// <summary>
	/// Resolved on each access from the current battle state, choosing the opponent or local team
	/// by _isOpponent.
	/// </summary>
	IHero Hero {
		get {
			if (_isOpponent) {
				return BattleState.HeroForTeam (BattleGameState.OpponentTeam);
			} else {
				return BattleState.HeroForTeam (BattleGameState.LocalTeam);
			}
		}
	}

	StatusConditionData GetStatusConditionData(string statusConditionId)
	{
		StatusConditionDataTable statusConditionDataTable = DataTableManager.GetCachedTable<StatusConditionDataTable> ("DataFiles/statusConditionData.json");
		return statusConditionDataTable.GetValue (statusConditionId);
	}

	void UpdateMeterVisuals(float oldValue, float newValue)
	{
		// The material choice reads _flashExpiration before it is extended below, so a new flash
		// takes effect from the next update.
		if (newValue >= 1 || Time.time < _flashExpiration) {
			UpdateMeterMaterial (_fullMeterMaterial);
		} else {
			UpdateMeterMaterial (null);
		}

		if (newValue > oldValue && newValue < 1) {
			_flashExpiration = Time.time + 0.5f;
		}
	}

	void UpdateMeterMaterial(Material mat)
	{
		if (_spawnMeter.material != mat) {
			_spawnMeter.material = mat;
		}
	}

	/// <summary>
	/// Calls are removed at compile time unless the DEBUG_LOG symbol is defined.
	/// </summary>
	[Conditional("DEBUG_LOG")]
	void DebugLog(object msg) 
	{
		DebugEx.Log (msg);
	}
}
