using System;
using UniRx;
using Zenject;

/// <summary>
/// Scales a unit's energy tracker seconds-per-point by the value combined in a shared multiplier
/// container. The Target setter caches the tracker and its current value as the base; without a
/// tracker, adding and removing do nothing. The subscription made at injection writes base times
/// each emitted value back to the tracker, and Dispose ends it.
/// </summary>
public class StatusCondition_SecondsPerEnergyMultiplier : IStatusConditionHandler, IDisposable
{
    private CompositeDisposable _disposables = new CompositeDisposable();

    private IGameUnit GameUnit;
    private float _originalValue;
    private IEnergyTracker _energyTracker;

    [Inject]
    private IDataTableManager DataTableManager;
    [Inject]
    private StatusConditionUtils.MultiplierContainer MultiplierContainer;


    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.SecondsPerEnergyMultiplier; }
    }

    public UnityEngine.GameObject Target
    {
        set
        {
            MultiplierContainer.Target = value;

            _energyTracker = value.GetComponent<IEnergyTracker>();
            if (_energyTracker != null)
            {
                // Base captured once per Target assignment; updates multiply this base, not the
                // tracker's current value.
                _originalValue = _energyTracker.SecondsPerPoint;
            }
            GameUnit = value.GetComponent<IGameUnit>();
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (_energyTracker == null)
        {
            return;
        }


        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }

        MultiplierContainer.AddValue(parameters, StatusConditionType);
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (_energyTracker == null)
        {
            return;
        }
        // Removal skips the unit-type check and always passes the value to the container.
        MultiplierContainer.RemoveValue(parameters);
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }


    [Inject]
    private void OnInject()
    {
        MultiplierContainer.MultiplierChanged().Subscribe(UpdateMultiplier).AddTo(_disposables);
    }

    private void UpdateMultiplier(float multiplier)
    {
        // Example: a base of 2 seconds and an emitted value of 0.5 set 1 second per point.
        _energyTracker.SecondsPerPoint = _originalValue * multiplier;
    }
}
