/*
 * Keeps the set of status conditions active on one entity, keyed by condition id, each paired with
 * the subscriptions that will end it. Every add and remove raises an event that other components
 * listen to, and a parent container's conditions are mirrored in through those same paths. A
 * condition ends by its timer, by a count of basic attacks, by explicit removal, or by Clear on
 * death, and revival reapplies the parent's set. Initialize must run before use, and Despawn tears
 * down the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(AbilityController))]
public class StatusConditionContainer : MonoBehaviour, IStatusConditionContainer
{
    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    [Inject(Id = "FromComponent")]
    private IAbilityController AbilityController;

    [InjectOptional(Id = "FromComponent")]
    private IEntityHealth EntityHealth;

    [Inject] private IInstanceProvider InstanceProvider;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IDataTableManager DataTableManager;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IBatchManager BatchManager;
    [Inject] private IAbilityUtility ABUT;

    /// <summary>
    /// Maps condition id to its parameters and the disposables for its automatic end; disposing the
    /// second item cancels any pending removal. There is one entry per id, so re-adding an id
    /// replaces the earlier entry.
    /// </summary>
    private readonly Dictionary<string, Tuple<StatusConditionParameters, CompositeDisposable>> _statusConditions
        = new Dictionary<string, Tuple<StatusConditionParameters, CompositeDisposable>>();

    /// <summary>
    /// Holds the subscriptions to the current parent's added and removed events; it is replaced on
    /// every parent change.
    /// </summary>
    private CompositeDisposable _parentDisposable = new CompositeDisposable();
    private float _initTime;
    /// <summary>
    /// Number of active conditions whose data lists a Shield type; reset to zero in Initialize.
    /// </summary>
    private int _shieldCount;
    private IStatusConditionContainer _parent;
    private CompositeDisposable _disposables;
    private bool _wasDead;

    public int ShieldCount { get { return _shieldCount; } }

    public IStatusConditionContainer Parent
    {
        set
        {
            // Reference comparison, so assigning the same parent again does not strip and reapply
            // its conditions.
            if ((object)_parent == (object)value)
            {
                return;
            }

            if (_parent != null)
            {
                // Conditions inherited from the old parent are removed by id before its
                // subscriptions are dropped; a local condition with the same id is removed as
                // well.
                _parent.StatusConditions.ForEach(RemoveStatusCondition_InternalHost);
                _parentDisposable.Dispose();
            }

            _parent = value;

            if (_parent != null)
            {
                // Existing parent conditions are copied in first, then later adds and removes on
                // the parent are forwarded; neither path records anything in BatchManager.
                ApplyConditionsFromParent();
                _parentDisposable = new CompositeDisposable();
                _parent.OnStatusConditionAdded().Subscribe(AddStatusCondition_Internal).AddTo(_parentDisposable);
                _parent.OnStatusConditionRemoved().Subscribe(RemoveStatusCondition_InternalHost).AddTo(_parentDisposable);
            }
        }

        private get
        {
            return _parent;
        }
    }

    public IObservable<Unit> WhenReady()
    {
        // Wraps the private OnReady event; FromEvent does not replay, so only subscribers present
        // when Initialize fires see the signal.
        return Observable.FromEvent(e => OnReady += e, e => OnReady -= e);
    }

    private event Action OnReady;

    public IEnumerable<StatusConditionParameters> StatusConditions
    {
        get
        {
            // Lazy projection over the live dictionary; a caller that removes while enumerating
            // must snapshot first, as Clear does.
            return _statusConditions.Values.Select(v => v.Item1);
        }
    }

    public IObservable<StatusConditionParameters> OnStatusConditionAdded()
    {
        return Observable.FromEvent<StatusConditionParameters>(e => HandleAdded += e, e => HandleAdded -= e);
    }

    public IObservable<StatusConditionParameters> OnStatusConditionRemoved()
    {
        return Observable.FromEvent<StatusConditionParameters>(e => HandleRemoved += e, e => HandleRemoved -= e);
    }

    private void ApplyConditionsFromParent()
    {
        if (_parent != null)
        {
            _parent.StatusConditions.ForEach(AddStatusCondition_Internal);
        }
    }

    private event Action<StatusConditionParameters> HandleAdded;
    private event Action<StatusConditionParameters> HandleRemoved;

    public void Clear()
    {
        // ToList snapshots the conditions because each removal mutates the dictionary being
        // enumerated.
        foreach (var param in StatusConditions.ToList())
        {
            RemoveStatusCondition_InternalHost(param);
        }
    }

    public bool HasStatusCondition(string statusConditionId)
    {
        return _statusConditions.ContainsKey(statusConditionId);
    }

    public void AddStatusCondition(StatusConditionParameters parameters)
    {
        if (HasStatusCondition(parameters))
        {
            return;
        }

        // The public add records the change in BatchManager and ignores an id already present;
        // forwarded parent conditions go straight to AddStatusCondition_Internal and are not
        // recorded.
        BatchManager.RecordStatusCondition(Entity.Identifier, true, parameters.StatusConditionId,
            parameters.OriginatingLocation);
        AddStatusCondition_Internal(parameters);
    }

    public void RemoveStatusCondition(StatusConditionParameters parameters)
    {
        if (!HasStatusCondition(parameters))
        {
            return;
        }

        BatchManager.RecordStatusCondition(Entity.Identifier, false, parameters.StatusConditionId,
            parameters.OriginatingLocation);
        RemoveStatusCondition_InternalHost(parameters);
    }

    public void AddStatusCondition_Internal(StatusConditionParameters parameters)
    {
        // A dead entity accepts only the deathless tutorial condition; everything else is dropped.
        if (EntityHealth != null && EntityHealth.IsDead && parameters.StatusConditionId != "status_tutorial_deathless")
        {
            return;
        }

        var scid = parameters.StatusConditionId;
        // Any existing entry for the id is removed first, raising HandleRemoved, so a re-add
        // restarts its timers from scratch.
        RemoveStatusCondition_InternalHost(parameters);

        var scd = GetStatusConditionData(scid);
        var duration = scd.duration;
        var numBa = scd.numberOfBasicAttacks;
        var statusConditionDisposables = new CompositeDisposable();
        // Shared by both end paths so that a condition whose timer and attack count both fire is
        // removed only once.
        bool removed = false;

        // Goes through the public RemoveStatusCondition, so automatic expiry is recorded in
        // BatchManager like an explicit removal.
        Action remove = () =>
        {
            if (!removed)
            {
                RemoveStatusCondition(parameters);
                removed = true;
            }
        };

        // Same as remove but waits 0.5 seconds on TimerManager; the wait is tied to this
        // condition's disposables, so removing the condition earlier cancels it.
        Action deferRemove = () =>
        {
            if (!removed)
            {
                TimerManager.ObserveAfter(0.5f).Subscribe(_ => { RemoveStatusCondition(parameters); })
                    .AddTo(statusConditionDisposables);
                removed = true;
            }
        };

        // Durations at or below 0.001 or at or above 1000 set no timer, and such a condition lasts
        // until removed some other way.
        if (duration > 0.001f && duration < 1000.0f)
        {
            TimerManager.ObserveAfter(duration).Subscribe(_ =>
            {
                remove();
            }).AddTo(statusConditionDisposables);
        }
        // The sign picks the mode: positive counts the local hero's basic-ability uses, negative
        // counts basic attacks landing on this entity.
        if (numBa.HasValue)
        {
            if (numBa.HasValue && numBa.Value > 0.0001f)
            {
                // Take completes after that many Basic-type abilities used by the local team's
                // hero; for 2.0 the condition is removed on the second basic use. The int cast
                // truncates fractions.
                GetLocalHero().OnUseAbility().Where(abilityId =>
                {
                    return FortressDataCache.GetTable<AbilityDataTable>().GetValue(abilityId).abilityType ==
                           AbilityType.Basic;
                }).Take((int) numBa.Value).DoOnCompleted(() =>
                {
                    remove();
                }).Subscribe().AddTo(
                    statusConditionDisposables);
            }
            else if (numBa.HasValue && numBa.Value < -0.0001f)
            {
                // For -3 the countdown starts at 3; attacks on other targets pass through, each
                // hit on this entity decrements, and on the third --countdown reaches 0, ending
                // TakeWhile and scheduling the deferred removal.
                var countdown = (int) -numBa.Value;

                ABUT.ObserveBasicAttack()
                    .TakeWhile(targetId => { return Entity.Identifier._Data == targetId ? --countdown > 0 : true; })
                    .DoOnCompleted(() => { deferRemove(); })
                    .Subscribe()
                    .AddTo(statusConditionDisposables);
            }
        }

        _statusConditions.Add(scid, Tuple.Create(parameters, statusConditionDisposables));

        if (GetStatusConditionData(scid).statusConditionTypes.ContainsKey(StatusConditionType.Shield))
        {
            _shieldCount++;
        }

        // HandleAdded fires last, after the entry and shield count are in place, so listeners see
        // consistent state.
        Functional.SafeEvaluate(HandleAdded, parameters);
    }


    private IHero GetLocalHero()
    {
        // Returns null when either battle service is unavailable.
        var battleState = InstanceProvider.Get<IBattleState>();
        var bgs = InstanceProvider.Get<IBattleGameState>();
        if (battleState == null || bgs == null)
        {
            return null;
        }

        return battleState.HeroForTeam(bgs.LocalTeam);
    }

    public void RemoveStatusCondition_Internal(StatusConditionParameters parameters)
    {
        // Entities with authority ignore this path; on the others the condition is removed without
        // recording in BatchManager.
        if (Entity.HasAuthority)
        {
            return;
        }

        RemoveStatusCondition_InternalHost(parameters);
    }

    private void RemoveStatusCondition_InternalHost(StatusConditionParameters parameters)
    {
        var scid = parameters.StatusConditionId;
        Tuple<StatusConditionParameters, CompositeDisposable> scdParam;

        if (_statusConditions.TryGetValue(scid, out scdParam))
        {
            var disposables = scdParam.Item2;
            (disposables)?.Dispose();

            _statusConditions.Remove(scid);

            // The > 0 guard keeps the counter from going negative.
            if (_shieldCount > 0 &&
                GetStatusConditionData(scid).statusConditionTypes.ContainsKey(StatusConditionType.Shield))
            {
                _shieldCount--;
            }

            // Raised with the stored parameters rather than the argument, so listeners get the
            // instance that was added.
            Functional.SafeEvaluate(HandleRemoved, scdParam.Item1);
        }
    }

    private bool HasStatusCondition(StatusConditionParameters parameters)
    {
        return _statusConditions.ContainsKey(parameters.StatusConditionId);
    }

    [Inject]
    private void OnInject()
    {
        // Only lifecycle hooks are wired at injection; setup happens each time the entity
        // initializes.
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void OnHealthChanged(EntityHealthChangeMessage message)
    {
        var isDead = message.EntityHealth.IsDead;
        // A death within 0.2 seconds of Initialize does not clear conditions; after that, the step
        // from alive to dead clears every condition, inherited ones included.
        if (isDead && !_wasDead && Time.time > (0.2f + _initTime))
        {
            Clear();
        }
        else if (!isDead && _wasDead)
        {
            // On revival only the parent's conditions come back; conditions added directly stay
            // gone.
            ApplyConditionsFromParent();
        }

        _wasDead = isDead;
    }

    private void Initialize(object parameters)
    {
        _disposables = new CompositeDisposable();
        if (EntityHealth != null)
        {
            _wasDead = EntityHealth.IsDead;
            EntityHealth.GetHealthChangedObservable().Subscribe(OnHealthChanged)
                .AddTo(_disposables);
        }

        // Registers RemoveStatusCondition_Internal on the entity under this name so messages
        // routed there can end a condition.
        Entity.Subscribe<StatusConditionParameters>("StatusConditionContainer.RemoveStatusCondition_Internal",
            RemoveStatusCondition_Internal);
        _initTime = Time.time;
        _shieldCount = 0;
        Functional.SafeEvaluate(OnReady);
    }

    private void Despawn()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }

        // Detaching the parent removes its inherited conditions with HandleRemoved events; the
        // remaining entries are then disposed and cleared without raising events.
        Parent = null;
        _statusConditions.ForEach(d =>
        {
            var scd = d.Value;
            if (!scd.IsNull() && !scd.Item2.IsNull())
            {
                scd.Item2.Dispose();
            }
        });
        _statusConditions.Clear();
    }

    private StatusConditionData GetStatusConditionData(string statusConditionId)
    {
        var table = DataTableManager.GetCachedTable<StatusConditionDataTable>("DataFiles/statusConditionData.json");
        return table.GetValue(statusConditionId);
    }
}
