/*
 * Runs heal-over-time and damage-over-time on a unit from a shared min/max container. The Target
 * setter binds the unit only when the entity and the entity manager's record for its identifier
 * are both alive; otherwise GameUnit is null and adding or removing does nothing. The container's
 * max stream drives a periodic heal and its min stream a periodic damage, each a throttled-update
 * subscription created when its value appears and disposed when it becomes null. While damage
 * runs, the unit's RegenerateHealth healing is disabled. Dispose ends both timers and the
 * container subscriptions.
 */
using System;
using UniRx;
using Zenject;

public class StatusCondition_Regeneration : IStatusConditionHandler, IDisposable
{
    private CompositeDisposable _disposables = new CompositeDisposable();

    private IGameUnit GameUnit;
    /// <summary>
    /// Heal per tick, from the container's max; null means no heal timer.
    /// </summary>
    private float? _healAmount;
    /// <summary>
    /// Damage per tick, from the container's min, stored negative; ApplyDamage negates it, so -5
    /// deals 5 damage each tick.
    /// </summary>
    private float? _damageAmount;
    private IDisposable _healDisposable;
    private IDisposable _damageDisposable;

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;
    [Inject]
    private StatusConditionUtils.MinMaxContainer MinMaxContainer;
    [Inject]
    private IThrottledUpdateManager ThrottledUpdateManager;
    [Inject]
    private INetworking Networking;
    [Inject]
    private IPinataTextManager PinataTextManager;
    [Inject]
    private IHotspotLocator HotspotLocator;
    [Inject]
    private ITutorialStepManager TutorialStepManager;
    [Inject]
    private IDataTableManager DataTableManager;
    [Inject]
    private IBattleGameState BattleGameState;
    [Inject]
    private IEntityManager EntityManager;

    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.Regeneration; }
    }

    public UnityEngine.GameObject Target
    {
        set
        {
            var entity = value.transform.GetComponent<Entity>();
            // Both the component and the manager's entry must be alive; a unit that has already
            // died gets no regeneration at all.
            if (entity.IsAlive() && EntityManager.FindEntity(entity.Identifier).IsAlive())
            {
                MinMaxContainer.Target = value;
                GameUnit = value.GetComponent<IGameUnit>();
            }
            else
            {
                GameUnit = null;
            }
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (GameUnit == null)
        {
            return;
        }

        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }

        MinMaxContainer.AddValue(parameters, StatusConditionType);
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (GameUnit == null)
        {
            return;
        }
        // Unlike adding, removal skips the unit-type check and always passes the value to the
        // container.
        MinMaxContainer.RemoveValue(parameters);
    }

    public void Dispose()
    {
        if (_healDisposable != null)
        {
            _healDisposable.Dispose();
            _healDisposable = null;
        }
        if (_damageDisposable != null)
        {
            _damageDisposable.Dispose();
            _damageDisposable = null;
        }
        // Each field is nulled after disposal, so a second Dispose call does nothing.
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }
    }

    [Inject]
    private void OnInject()
    {
        MinMaxContainer.MinChanged().Subscribe(UpdateMinValue).AddTo(_disposables);
        MinMaxContainer.MaxChanged().Subscribe(UpdateMaxValue).AddTo(_disposables);
    }

    private void UpdateMinValue(float? minValue)
    {
        _damageAmount = minValue;
        var hasValue = _damageAmount.HasValue;
        // The timer is created only when the value goes from null to set; later changes just
        // replace _damageAmount, which the running timer reads on every tick.
        if (hasValue && _damageDisposable == null)
        {
            if (GameUnit.IsAlive())
            {
                RegenerateHealth regenerateHealth = ((Actor)GameUnit).transform.GetComponent<RegenerateHealth>();
                if (regenerateHealth != null)
                {
                    // The unit's own regeneration is switched off while damage over time runs, and
                    // switched back on when it stops.
                    regenerateHealth.HealDisabled = true;
                }
            }
            // Kept in a field so it can be disposed when the min becomes null or when Dispose
            // runs.
            _damageDisposable = ThrottledUpdateManager.UpdateAsObservable(1).Subscribe(_ => ApplyDamage());
        }
        else if (!hasValue && _damageDisposable != null)
        {
            if (GameUnit.IsAlive())
            {
                RegenerateHealth regenerateHealth = ((Actor)GameUnit).transform.GetComponent<RegenerateHealth>();
                if (regenerateHealth != null)
                {
                    regenerateHealth.HealDisabled = false;
                }
            }
            _damageDisposable.Dispose();
            _damageDisposable = null;
        }
    }

    private void UpdateMaxValue(float? maxValue)
    {
        _healAmount = maxValue;

        var hasValue = _healAmount.HasValue;
        if (hasValue && _healDisposable == null)
        {
            // Created only on the change from null to set; the running subscription reads
            // _healAmount on every tick.
            _healDisposable = ThrottledUpdateManager.UpdateAsObservable(1).Subscribe(_ => ApplyHeal());
        }
        else if (!hasValue && _healDisposable != null)
        {
            _healDisposable.Dispose();
            _healDisposable = null;
        }
    }

    private void ApplyHeal()
    {
        GameUnit.RestoreHealth(_healAmount.Value);
    }

    private void ApplyDamage()
    {
        // Both paths apply the same negated amount; the multiplayer path also shows floating
        // damage text for units this client has no authority over.
        if (!CurrentMatchParameters.SinglePlayer)
        {
            float damage = -_damageAmount.Value;
            GameUnit.ApplyDamage(damage, true);
            if (GameUnit.HasAuthority == false)
            {
                // We only want to show indicators for remote players
                EntityHealth entityHealth = ((Actor)GameUnit).transform.GetComponent<EntityHealth>();
                if (entityHealth != null)
                {
                    PinataTextManager.ShowDamageAt(damage, entityHealth.transform.position);
                }
            }
        }
        else
        {
            GameUnit.ApplyDamage(-_damageAmount.Value, true); //invert because we are negative
        }
    }
}
