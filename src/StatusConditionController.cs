/*
 * Turns the container's add and remove events into calls on per-type handlers: a condition's data
 * lists its types, and each type's handler receives the condition. Handlers are injected as a list
 * and indexed by type once at injection, with Wind sharing the Knockback handler. Initialize
 * subscribes, points handlers at this GameObject and links the container to its team's world actor
 * container; Despawn removes everything still tracked.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(StatusConditionContainer))]
public class StatusConditionController : MonoBehaviour, IStatusConditionController
{
    [Inject(Id = "FromComponent")]
    private IStatusConditionContainer StatusConditionContainer;

    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    [Inject] private IDataTableManager DataTableManager;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private List<IStatusConditionHandler> StatusConditionHandlers;
    [Inject] private IBattleState BattleState;

    /// <summary>
    /// Scratch list for Despawn, so removals do not mutate the set being enumerated.
    /// </summary>
    private readonly List<StatusConditionParameters> _pendingSCs = new List<StatusConditionParameters>();
    /// <summary>
    /// Parameters currently applied to handlers, kept so Despawn can remove them.
    /// </summary>
    private readonly HashSet<StatusConditionParameters> _addedStatusConditionParams = new HashSet<StatusConditionParameters>();
    private readonly Dictionary<StatusConditionType, IStatusConditionHandler> _statusConditionHandlersByType = new Dictionary<StatusConditionType, IStatusConditionHandler>();
    private readonly List<IDamageModifier> _damageModifiers = new List<IDamageModifier>();
    
    private CompositeDisposable _disposables;

    public IObservable<Unit> WhenReady()
    {
        return Observable.FromEvent(e => OnReady += e, e => OnReady -= e);
    }

    private event Action OnReady;

    /// <summary>
    /// Applies modifiers in ascending Priority order, each taking the previous result; if priority
    /// 1 halved and priority 2 subtracted 10, 100 would become 50 then 40. With no modifiers the
    /// damage is returned unchanged.
    /// </summary>
    public float ModifyIncomingDamage(float damage)
    {
        var rval = damage;
        foreach (var dm in _damageModifiers)
        {
            rval = dm.ModifyIncomingDamage(rval);
        }
        return rval;
    }

    public IEnumerable<string> GetBasicAttackStatusConditionsToApply()
    {
        // Throws if no handler is registered for BasicAttackStatusCondition or if it is not a
        // StatusCondition_BasicAttackStatusCondition.
        var bh = (StatusCondition_BasicAttackStatusCondition) _statusConditionHandlersByType
            [StatusConditionType.BasicAttackStatusCondition];
        return bh.StatusConditionsToApply;
    }

    [Inject]
    private void OnInject()
    {
        foreach (var sc in StatusConditionHandlers)
        {
            // Dictionary.Add throws if two handlers report the same type.
            _statusConditionHandlersByType.Add(sc.StatusConditionType, sc);
            var dm = sc as IDamageModifier;
            if (dm != null)
            {
                _damageModifiers.Add(dm);
            }
        }

        // Wind conditions are routed to the Knockback handler; this throws if no Knockback handler
        // was injected or a handler already claimed Wind.
        _statusConditionHandlersByType.Add(StatusConditionType.Wind,
            _statusConditionHandlersByType[StatusConditionType.Knockback]);
        _damageModifiers.Sort((a, b) => Comparer<float>.Default.Compare(a.Priority, b.Priority));
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        _disposables = new CompositeDisposable();
        StatusConditionContainer.OnStatusConditionAdded().Subscribe(AddStatusCondition).AddTo(_disposables);
        StatusConditionContainer.OnStatusConditionRemoved().Subscribe(RemoveStatusCondition).AddTo(_disposables);

        foreach (var handler in StatusConditionHandlers)
        {
            handler.Target = gameObject;
        }

        var team = EntityParametersUtility.GetTeam(parameters);
        // The team's world actor container becomes the parent, so its conditions are mirrored into
        // this entity and reach the handlers through the subscriptions above.
        StatusConditionContainer.Parent = BattleState.WorldActorForTeam(team).StatusConditionContainer;
        Functional.SafeEvaluate(OnReady);
    }

    private void Despawn()
    {
        _pendingSCs.Clear();
        foreach (var sc in _addedStatusConditionParams)
        {
            _pendingSCs.Add(sc);
        }
        _addedStatusConditionParams.Clear();
        // The set is already empty, so RemoveStatusCondition's own set bookkeeping does nothing
        // here, while handlers still receive RemoveCondition for each parameter.
        foreach (var param in _pendingSCs)
        {
            RemoveStatusCondition(param);
        }
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }

    private void AddStatusCondition(StatusConditionParameters parameters)
    {
        var scd = StatusConditionUtils.GetStatusConditionData(DataTableManager, parameters.StatusConditionId);
        foreach (var sc in scd.statusConditionTypes)
        {
            var scType = sc.Key;
            var haveScType = _statusConditionHandlersByType.TryGetValue(scType, null);
            if (haveScType == null)
            {
                // Types earlier in the same condition have already been applied when this throws.
                throw new NotSupportedException(sc.Key + " is not supported by any IStatusConditionHandler");
            }
            haveScType.AddCondition(parameters);
        }
        if (!_addedStatusConditionParams.Contains(parameters))
        {
            _addedStatusConditionParams.Add(parameters);
        }
    }

    private void RemoveStatusCondition(StatusConditionParameters parameters)
    {
        var scd = StatusConditionUtils.GetStatusConditionData(DataTableManager, parameters.StatusConditionId);
        foreach (var sc in scd.statusConditionTypes)
        {
            var scType = sc.Key;
            var haveScType = _statusConditionHandlersByType.GetValue(scType);
            haveScType.RemoveCondition(parameters);
        }
        if (_addedStatusConditionParams.Contains(parameters))
        {
            _addedStatusConditionParams.Remove(parameters);
        }
    }
}
