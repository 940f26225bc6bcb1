/*
 * Places a visual effect at the caster's or the target's hotspot once its entity is initialized.
 * Initialize hides the object, then a zero-delay timer shows it and sets the position and
 * rotation. If following is enabled, a per-update subscription keeps it on the hotspot. Every
 * subscription goes into one CompositeDisposable, which despawn or destruction disposes.
 */
using Pathfinding;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary> Simple effect programmed to play at a hotspot. </summary>
[RequireComponent(typeof(Entity))]
public class AbilityEffectAtHotspot : MonoBehaviour {

    /// <summary>
    /// Chooses whose hotspot drives both PositionToPlayAt and RotationToPlayAt.
    /// </summary>
    [SerializeField] CasterOrTarget _playOnCasterOrTarget;
    /// <summary>
    /// When set, the transform is recomputed on every update, not just once when the effect is
    /// shown.
    /// </summary>
    [SerializeField] bool           _followHotspot;
    
    [Inject(Id = "FromComponent")] IEntity      Entity;
    [Inject(Id = "FromComponent")] IAbilityEffect AbilityEffect;

    [Inject]                       ITimerManager  TimerManager;
    [Inject]                       IUpdateManager UpdateManager;
    [Inject]                       IBattleGameState BattleGameState;

    /// <summary>
    /// Created fresh in each Initialize, because a disposed CompositeDisposable would immediately
    /// dispose anything added to it later.
    /// </summary>
    CompositeDisposable            _disposables;

    [Inject]
    void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn     += Despawn;
    }

    public void Initialize(object parameters)
    {
        // The object stays hidden until the timer callback has placed it, so it never appears at
        // its previous pose.
        gameObject.SetActive(false);
        _disposables = new CompositeDisposable();

        if(_followHotspot)
        {
            UpdateManager.UpdateAsObservable().Subscribe(_ => UpdatePosition()).AddTo(_disposables);
        }

        // Both the show step and the follow loop end when the disposables are disposed.
        TimerManager.ObserveAfter(0.0f).Subscribe(_ =>
        {
            gameObject.SetActive(true);
            UpdatePosition();
        }).AddTo(_disposables);
    }

    public void Despawn()
    {
        if (_disposables != null) { _disposables.Dispose(); }
    }

    void OnDestroy()
    {
        if (_disposables != null) { _disposables.Dispose(); }
    }

    void UpdatePosition()
    {
        transform.position = PositionToPlayAt;
        transform.rotation = RotationToPlayAt;
    }

    Vector3 PositionToPlayAt
    {
        get
        {
            if (_playOnCasterOrTarget == CasterOrTarget.Caster)
            {
                return AbilityEffect.GetCasterHotspot();
            }
            else
            {
                // A dead target has no live hotspot, so the location stored in the effect's
                // parameters is used instead.
                if (AbilityEffect.TargetUnit.IsAlive()) //Should always be alive
                {
                    return AbilityEffect.GetTargetHotspot();
                }
                else
                {
                    return AbilityEffect.TargetHotspotLocation;
                }
            }
        }
    }

    Quaternion RotationToPlayAt
    {
        get
        {
            if (_playOnCasterOrTarget == CasterOrTarget.Caster)
            {
                return AbilityEffect.GetCasterHotspotRotation();
            }
            else
            {
                if (AbilityEffect.TargetUnit.IsAlive()) //Should always be alive
                {
                    return AbilityEffect.GetTargetHotspotRotation();
                }
                else
                {
                    // The identity rotation is used as the fallback when the target is not alive.
                    return Quaternion.identity;
                }
            }
        }
    }

    public enum CasterOrTarget
    {
        Caster,
        Target
    }
}
