/*
 * Schedules a hero's revive after death and then returns the hero to its team's hero spawn point.
 * When the health component reports a death, OnDie stores an absolute revive time taken from an
 * escalating delay table and asks the timer manager to call Revive at that time. Revive resurrects
 * the health component, whose resurrected stream then drives OnRespawn to teleport the hero, reset
 * its facing and move goal, and record a waypoint when the entity has authority. _reviveTime is
 * set only while a revive is pending and is cleared once the hero is resurrected.
 */
using UnityEngine;
using Zenject;
using UniRx;
using System.Linq;
using Pathfinding.RVO;

[RequireComponent(typeof(EntityHeroHealth))]
public class HeroReviveComponent : MonoBehaviour, IHeroReviveComponent
{
	[Inject(Id = "SpawnPoints")] private Transform SpawnPoints;
	[Inject(Id = "FromComponent")] private EntityTeam EntityTeam;
	[Inject(Id = "FromComponent")] private RVOController Controller;
	[Inject(Id = "FromComponent")] private IRVOAgent HeroAgent;
	[Inject(Id = "FromComponent")] private IMover Mover;
	[Inject(Id = "FromComponent")] private IEntityHeroHealth EntityHealth;
	[Inject(Id = "FromComponent")] private IActor Actor;
	[Inject(Id = "FromComponent")] private IEntity Entity;
	[Inject] private IDesignDataManager DesignDataManager;
	[Inject] private IMatchTimer MatchTimer;
	[Inject] private ITimerManager TimerManager;
	[Inject] private IBatchManager BatchManager;
	
	private CompositeDisposable _disposables;
	private Transform _cachedHeroSpawn;
	/// <summary>
	/// Absolute Time.time of the pending revive; null means no revive is pending, which
	/// TimeUntilRespawn reports as null.
	/// </summary>
	private float? _reviveTime = null;
	/// <summary>
	/// Picks a longer delay for each later death; nothing in this class resets it.
	/// </summary>
	private int _deathCount = 0;

	public float? TimeUntilRespawn()
	{
		if (!_reviveTime.HasValue)
		{
			return null;
		}
		// Clamped at zero, so a revive that is due but has not run yet reports 0 instead of a
		// negative value.
		return Mathf.Max(0f, _reviveTime.Value - Time.time);
	}

	[Inject]
	private void OnInject()
	{
		_disposables = new CompositeDisposable();
		EntityHealth.GetDiedAsObservable().Subscribe(OnDie).AddTo(_disposables);
		EntityHealth.GetResurectedAsObservable().Subscribe(OnRespawn).AddTo(_disposables);
	}

	private void OnDie(EntityHealthChangeMessage message)
	{
		// The pending-revive check ignores repeated died notifications, so only one timer is
		// scheduled per death.
		if (!_reviveTime.HasValue && message.EntityHealth.IsDead)
		{
			// The delay is read with the count before the increment, so the first death uses index
			// 0: with the default table, deaths wait 5, 7, 11 and 15 s, and 15 s after that.
			_reviveTime = Time.time + CalculateRespawnDelay(_deathCount);
			_deathCount++;
			
			TimerManager.InvokeAt(_reviveTime.Value, Revive);
        }
	}

	private void Revive()
	{
		// Ignores an early timer call; clearing _reviveTime after Resurect lets the next death
		// schedule a new revive.
		if (_reviveTime.HasValue && _reviveTime <= Time.time)
		{
			EntityHealth.Resurect();
			_reviveTime = null;
		}
	}

	private void OnRespawn()
	{
		Transform spawnLocation = FindSpawnTransform();
		Controller.Teleport(spawnLocation.position);
		(HeroAgent as RVOHeroAgent).SetForcedRotation(spawnLocation.rotation, true);
		Mover.ClearMoveGoal();
		if (this.Entity.HasAuthority)
		{
			BatchManager.RecordWaypoint(this.Actor.BatchIndex, spawnLocation.position, false, true, 0, spawnLocation.rotation);
		}
	}

	private Transform FindSpawnTransform()
	{
		if (_cachedHeroSpawn == null)
			_cachedHeroSpawn = SpawnPoints.Find(this.EntityTeam.Team.ToString()).Find("Hero");
		return _cachedHeroSpawn;
	}

	private float CalculateRespawnDelay(int deathCount)
	{
		// Before the match timer has started, a death revives with no delay.
		if (!MatchTimer.TimeElapsed.HasValue)
		{
			return 0f;
		}
		// Clamps the index to the last entry, so death counts past the end of the table reuse the
		// final delay.
		int escalation = Mathf.Min(deathCount, DeathTimerEscalation.Length - 1);
		return DeathTimerEscalation[escalation];
	}

	private float[] DeathTimerEscalation
	{
		// Uses the inline table when design data has no value.
		get { return DesignDataManager.GetCachedValue<float[]>("Hero.DeathEscalation", new[] { 5f, 7f, 11f, 15f }); }
	}

	private void OnDestroy()
	{
		if (_disposables != null)
		{
			_disposables.Dispose();
		}
	}
}
