/*
 * Spawns floating numbers for an entity's health changes, colored for damage or healing from
 * design data. An entity with authority shows each change at once. A non-authoritative entity in a
 * multiplayer match adds changes into _pendingChange and shows the sum when a batch arrives.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
public class HealthNumber : MonoBehaviour
{
    private static readonly string kDamageColorKey = "DamageNumber.DamageColor";
    private static readonly string kHealColorKey = "DamageNumber.HealColor";

    private Color? _damageColor_cached;
    /// <summary>
    /// Net change accumulated since the last received batch.
    /// </summary>
    private int _pendingChange;

    private Color? _healColor_cached;
    private IDisposable _disposable;
    private IDisposable _batchDisposable;

    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    [Inject(Id = "FromChildren")]
    private IHealthBar HealthBar;

    [InjectOptional(Id = "FromComponent")]
    private IGameUnit GameUnit;

    [Inject]
    private IPinataTextManager PinataTextManager;

    [Inject]
    private IDesignDataManager DesignDataManager;

    [Inject]
    private IBatchManager BatchManager;

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        _pendingChange = 0;
        // GameUnit is injected as optional but is dereferenced here without a check.
        _disposable = GameUnit.GetHealthChangedObservable().Subscribe(HealthChanged);
        if (!Entity.HasAuthority && !CurrentMatchParameters.SinglePlayer)
        {
            _batchDisposable = BatchManager.ObserveBatchReceived().Subscribe(delegate (Unit _)
            {
                ShowPendingPinata();
            });
        }
    }

    private void Despawn()
    {
        if (_disposable != null)
        {
            _disposable.Dispose();
        }
        if (_batchDisposable != null)
        {
            _batchDisposable.Dispose();
        }
    }

    private void HealthChanged(GameUnitHealthChangedMessage message)
    {
        // The attempted change is cast to int, so any fractional part is dropped.
        int healthChange = (int)message.AttemptedChange;
        if (Entity.HasAuthority)
        {
            ShowPinata(healthChange);
        }
        else
        {
            _pendingChange += healthChange;
        }
    }

    /// <summary>
    /// A zero total shows nothing. A negative amount uses the damage color and a positive one the
    /// heal color, and the magnitude is shown. For example, pending changes of −5 and +2 give −3,
    /// shown as 3 in the damage color.
    /// </summary>
    private void ShowPinata(int amount)
    {
        if (amount == 0)
        {
            return;
        }
        var color = amount < 0 ? DamageColor : HealColor;
        // The number appears at the health bar when one was injected, otherwise at the entity's
        // own position.
        var position = HealthBar != null ? HealthBar.GetPosition() : transform.position;
        PinataTextManager.ShowNumberAt(Mathf.Abs(amount), position, color);
    }

    private void ShowPendingPinata()
    {
        ShowPinata(_pendingChange);
        // The total is reset after showing, so each batch shows only the changes since the
        // previous one.
        _pendingChange = 0;
    }

    private Color DamageColor
    {
        get
        {
            if (_damageColor_cached == null)
            {
                // The color is looked up once and then served from the nullable field.
                _damageColor_cached = DesignDataManager.GetCachedValue<Color>(kDamageColorKey);
            }
            return _damageColor_cached.Value;
        }
    }

    private Color HealColor
    {
        get
        {
            if (_healColor_cached == null)
            {
                _healColor_cached = DesignDataManager.GetCachedValue<Color>(kHealColorKey);
            }
            return _healColor_cached.Value;
        }
    }
}
