/*
 * Shows and colors an entity's health bar from health-change events. Bars for the opponent team
 * stay visible. Any other bar is shown on each change and hidden three seconds after a change
 * leaves the entity alive at full health. The subscription and timer are set up on the entity's
 * initialize event and released on despawn or destroy.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class HealthBarHider : MonoBehaviour
{
    private const float kShowTime = 3f;
    private bool _alwaysVisible;
    private IDisposable _timerDisposable;
    private IDisposable _disposable;

    [Inject(Id = "FromComponent")]
    private IHealthBar HealthBar;

    [Inject(Id = "FromParents")]
    private IEntity Entity;

    [Inject(Id = "FromParents")]
    private IEntityHealth EntityHealth;

    [Inject]
    private ITimerManager TimerManager;

    [Inject]
    private ITeamUtility TeamUtility;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        _disposable = EntityHealth.GetHealthChangedObservable().Subscribe(OnHealthChanged);
        Team team = EntityParametersUtility.GetTeam(parameters);
        HealthBar.FillColor = TeamUtility.ColorForTeam(team);
        // This flag stops StartHideTimer from scheduling a hide.
        _alwaysVisible = (team == BattleGameState.OpponentTeam);
    }

    private void Start()
    {
        // This shows the bar only if Initialize ran before Start; otherwise the flag is still
        // false here.
        if (_alwaysVisible)
        {
            HealthBar.Show();
        }
    }

    private void Despawn()
    {
        CancelHideTimer();
        if (_disposable != null)
        {
            _disposable.Dispose();
        }
    }

    private void OnDestroy()
    {
        Despawn();
    }

    private void OnHealthChanged(EntityHealthChangeMessage message)
    {
        // Each change restarts the hide countdown, so a bar that is hurt again stays visible.
        CancelHideTimer();
        IEntityHealth entityHealth = message.EntityHealth;
        // A bar below full health or dead gets no timer and stays shown until a later change
        // brings it back to full.
        if (!entityHealth.IsDead && entityHealth.CurrentHealth >= entityHealth.MaxHealth)
        {
            StartHideTimer();
        }
        HealthBar.Show();
    }

    private void StartHideTimer()
    {
        if (_alwaysVisible)
        {
            return;
        }
        _timerDisposable = TimerManager.ObserveAfter(kShowTime).Subscribe(HealthBar.Hide);
    }

    private void CancelHideTimer()
    {
        if (_timerDisposable != null)
        {
            _timerDisposable.Dispose();
        }
    }
}
