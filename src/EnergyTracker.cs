/*
 * Models a refilling energy meter as the single time at which it will be full, and derives the
 * current energy from how far away that time is. Spending moves the full time later. Changing
 * SecondsPerPoint recomputes the full time so the current energy is kept, and freezing, thawing
 * and the fill helpers all work by swapping that rate. The total and the initial rate are read
 * lazily from design data, and the hero energy meter is reached through the battle game state.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class EnergyTracker : MonoBehaviour, IEnergyTracker
{
    [Inject]
    private IInstanceProvider InstanceProvider;
    [Inject]
    private IDesignDataManager DesignDataManager;
    [Inject]
    private IUpdateManager UpdateManager;
	[Inject]
	private ITimerManager TimerManager;

    /// <summary>
    /// Read from design data on first access; the setter later replaces the rate.
    /// </summary>
    private float? _totalPoints_cached;
    private float? _secondsPerPoint_cached;

    /// <summary>
    /// Rate saved by FreezeEnergy; a negative value means the meter has never been frozen.
    /// </summary>
    private float _secondsPerPointBeforeFreeze = -1f; 
    /// <summary>
    /// Negative infinity puts the full time in the past, so the meter starts full.
    /// </summary>
    private float _energyMeterFullTime = float.NegativeInfinity;

    private IDisposable _fillObservable;
    private IDisposable _instantFillObservable;

    public float TotalPoints
    {
        get
        {
            if (_totalPoints_cached == null)
            {
                _totalPoints_cached = DesignDataManager.GetCachedValue<float>("EnergyMeter.TotalPoints");
            }
            return _totalPoints_cached.Value;
        }
    }

    public float SecondsPerPoint
    {
        get
        {
            if (_secondsPerPoint_cached == null)
            {
                _secondsPerPoint_cached = DesignDataManager.GetCachedValue<float>("EnergyMeter.SecondsPerPoint");
            }
            return _secondsPerPoint_cached.Value;
        }
        set
        {
            // Approximately equal rates are ignored, so redundant sets leave the full time
            // untouched.
            if (_secondsPerPoint_cached != null && Mathf.Approximately(_secondsPerPoint_cached.Value, value))
            {
                return;
            }
            var oldEnergy = EnergyAvailable;
            _secondsPerPoint_cached = value;
            var pointsDeficiency = TotalPoints - oldEnergy;
            // Rebuilds the full time under the new rate from the energy read before the switch.
            // For example, with a total of 10, energy at 7 and a new rate of 0.5, the meter is
            // full 1.5 s from now.
            _energyMeterFullTime = Time.time + pointsDeficiency * _secondsPerPoint_cached.Value;
        }
    }

    public float EnergyAvailable
    {
        get
        {
            // For example, with a total of 10, 2 s per point and the full time 6 s away, energy is
            // 10 − 3 = 7. After the full time passes, energy stays at the total.
            var timeUntilFull = Mathf.Max(0f, _energyMeterFullTime - Time.time);
            return TotalPoints - timeUntilFull / SecondsPerPoint;
        }
    }

    public float EnergyAvailableNormalized
    {
        get
        {
            return EnergyAvailable / TotalPoints;
        }
    }

    public void UseEnergy(float cost)
    {
        if (cost > EnergyAvailable)
        {
            throw new ArgumentException("cost [" + cost + "] is greater than EnergyAvailable [" + EnergyAvailable + "]", "cost");
        }
        var energyMeterMoat = cost * SecondsPerPoint;
        // Counting from the later of now and the full time means a full meter starts its refill
        // now rather than in the past. For example, a full meter with a cost of 3 at 2 s per point
        // is full again in 6 s.
        _energyMeterFullTime = Mathf.Max(_energyMeterFullTime, Time.time) + energyMeterMoat;
    }

    public void EmptyEnergy()
    {
        UseEnergy(EnergyAvailable);
        var hem = HeroEnergyMeter;
        hem.EmptyEnergy();
    }

    public void FreezeEnergy()
    {
        // A frozen rate is 1,000,000 s per point, so any rate above 1000 is taken to mean the
        // meter is already frozen.
        if (SecondsPerPoint > 1000f)
        {
            Debug.LogError("EnergyTracker - Already has been frozen!");
            return;
        }
        var hem = HeroEnergyMeter;
        hem.SmoothFillEnabled = false;
        _secondsPerPointBeforeFreeze = SecondsPerPoint;
        // The setter keeps the current energy, so the meter holds its level and its refill becomes
        // negligible.
        SecondsPerPoint = 1000000f;
    }

    public void ThawEnergy()
    {
        // Only a rate saved by an earlier freeze can be restored.
        if (_secondsPerPointBeforeFreeze < 0f)
        {
            Debug.LogError("EnergyTracker - Has not been frozen!");
            return;
        }
        var hem = HeroEnergyMeter;
        if (!hem.SmoothFillEnabled)
        {
            hem.SmoothFillEnabled = true;
        }
        SecondsPerPoint = _secondsPerPointBeforeFreeze;
    }

    public void FillEnergyWithCustomSpeed(float secondsPerPoint)
    {
        var hem = HeroEnergyMeter;
        hem.SmoothFillEnabled = false;
        var originalSecondsPerPoint = SecondsPerPoint;
        SecondsPerPoint = secondsPerPoint;
        _fillObservable = Observable.Concat(
            UpdateManager.WhenAsObservable(() => EnergyAvailable >= TotalPoints),
            Observable.Just(() => { SecondsPerPoint = originalSecondsPerPoint; }), 
            TimerManager.ObserveAfter(1f),
            Observable.Just(() => { hem.SmoothFillEnabled = true; })
        ).Subscribe();
    }

    public void FillEnergyInstantly(float targetEnergyLevel)
    {
        // Does nothing when the level is already reached.
        if (EnergyAvailable >= targetEnergyLevel)
        {
            return;
        }
        var originalSecondsPerPoint = SecondsPerPoint;
        // Refills at 0.01 s per point until the target level is reached, then restores the
        // original rate; each rate switch keeps the energy at that moment.
        SecondsPerPoint = 0.01f;
        _instantFillObservable = UpdateManager.WhenAsObservable(() => EnergyAvailable >= targetEnergyLevel)
        .Subscribe(_ =>
        {
            SecondsPerPoint = originalSecondsPerPoint;
        });
    }

    public void SetEnergy(float energy)
    {
        // For example, setting 4 with a total of 10 at 2 s per point makes the meter full 12 s
        // from now.
        _energyMeterFullTime = Time.time + (TotalPoints - energy) * SecondsPerPoint;
    }

    public void OnDestroy()
    {
        if (_fillObservable != null)
        {
            _fillObservable.Dispose();
        }
        if (_instantFillObservable != null)
        {
            _instantFillObservable.Dispose();
        }
    }

    private HeroEnergyMeter HeroEnergyMeter
    {
        get
        {
            // Resolved again on every access rather than stored.
            var battleGameState = InstanceProvider.Get<IBattleGameState>();
            return battleGameState.GetHeroEnergyMeter();
        }
    }
}
