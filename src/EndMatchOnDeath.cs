/*
 * Ends the match one second after its entity dies. On each entity initialization it subscribes to
 * health changes. The first death seen while no match end is pending schedules EndMatch, raises
 * the shared MatchWillEnd flag and freezes the match timer.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityHealth))]
public class EndMatchOnDeath : MonoBehaviour
{
    [Inject(Id = "FromComponent")]
    private IEntityHealth EntityHealth;
    [Inject(Id = "FromComponent")]
    private IEntity Entity;
    [Inject]
    private IBattleGameState BattleGameState;
    [Inject]
    private ITimerManager TimerManager;
    [Inject]
    private IMatchTimer MatchTimer;

    IDisposable _disposable;

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        _disposable = EntityHealth.GetHealthChangedObservable()
        .Subscribe(HealthChanged);
    }

    private void Despawn()
    {
        if (_disposable != null)
        {
            _disposable.Dispose();
        }
    }

    private void OnDestroy()
    {
        Despawn();
    }

    private void HealthChanged(EntityHealthChangeMessage message)
    {
        if(false == message.EntityHealth.IsDead)
        {
            return;
        }

        // MatchWillEnd is shared through BattleGameState, so when several such entities die, only
        // the first death schedules EndMatch.
        if(false == BattleGameState.MatchWillEnd)
        {
            TimerManager.InvokeAfterDelay(1f, () => BattleGameState.EndMatch(null));
            BattleGameState.MatchWillEnd = true;
            MatchTimer.FreezeTimer();
        }
    }
}
