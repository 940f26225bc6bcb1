/*
 * Restores a fixed fraction of max health at a fixed interval; both values are read once from
 * design data and cached. Only the instance with authority starts the timer; other instances start
 * it when the opponent disconnects.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// Handles regenerating health over time
/// </summary>
[RequireComponent(typeof(Entity))]
public class RegenerateHealth : MonoBehaviour
{

	[Inject(Id = "FromComponent")]
	private IEntity Entity;
	[Inject(Id = "FromComponent")]
	private IEntityHealth EntityHealth;
	[Inject]
	private IDesignDataManager DesignDataManager;
	[Inject]
	private INetworking Networking;
	[Inject]
	private ITimerManager TimerManager;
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
		_disposable = new CompositeDisposable();
		HealDisabled = false;

		if (Entity.HasAuthority)
		{
			HostAuthoritativeInit();
		} else
		{
			// Lets this instance take over healing once the opponent disconnects.
			BattleGameState.ObserveOpponentDisconnected().Subscribe(_ => HostAuthoritativeInit()).AddTo(_disposable);
		}
	}

	private void HostAuthoritativeInit()
	{
		// The first heal comes after one interval and repeats every interval after. Example: 2
		// seconds and 0.05 with MaxHealth 400 restore 20 every 2 seconds.
		Observable.Timer(TimeSpan.FromSeconds(SecondsPerRegen), TimeSpan.FromSeconds(SecondsPerRegen)).Subscribe(_ => Heal()).AddTo(_disposable);
	}

	private void Despawn()
	{
		if (_disposable != null)
		{
			_disposable.Dispose();
			_disposable = null;
		}
	}

	private void Heal()
	{
		if (EntityHealth.IsDead || HealDisabled)
		{
			return;
		}

		EntityHealth.RestoreHealth(PercentagePerRegen * EntityHealth.MaxHealth);
	}

	private float SecondsPerRegen
	{
		get
		{
			if (!_secondsPerRegen_Cached.HasValue)
			{
				_secondsPerRegen_Cached = DesignDataManager.GetCachedValue<float>("RegenerateHealth.SecondsPerRegen");
			}
			return _secondsPerRegen_Cached.Value;
		}
	}
	/// <summary>
	/// Null until first read, then reused for the component's lifetime.
	/// </summary>
	private float? _secondsPerRegen_Cached;

	private float PercentagePerRegen
	{
		get
		{
			if (!_percentagePerRegen_Cached.HasValue)
			{
				_percentagePerRegen_Cached = DesignDataManager.GetCachedValue<float>("RegenerateHealth.PercentagePerRegen");
			}
			return _percentagePerRegen_Cached.Value;
		}
	}
	private float? _percentagePerRegen_Cached;
	private CompositeDisposable _disposable;

	/// <summary>
	/// Reset to false on each Initialize; while true, timer ticks skip healing.
	/// </summary>
	public bool HealDisabled { get; set; }

}
