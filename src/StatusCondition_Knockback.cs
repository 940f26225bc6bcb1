/*
 * Pushes a unit away for the condition's duration by giving a destination to its RVO agent.
 * AddCondition rate-limits knockbacks, interrupts heroes and picks a direction: away from the
 * source, or along the team's forward. It scales the distance by duration, lets the ability
 * utility pull the point out of no-knockback areas, then starts a removal timer and shows a dust
 * effect for 1.5 seconds. RemoveCondition, called by that timer or from outside, stops the
 * knockback on the agent.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class StatusCondition_Knockback : IStatusConditionHandler, IDisposable
{
	private GameObject _dustPrefab;
	private GameObject _dustObject;

	private float _lastKnockbackTime;

	private IGameUnit GameUnit;
	private RVOHeroAgent GameUnitAgent;

	private IDisposable _updateDisposable;

	private Vector3 _destination;
	private Vector3 _originToUnitNorm;

	private Vector3? _adjusted;

	private StatusConditionParameters _parameters;

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.Knockback;
		}
	}

	#region DI

	[Inject]
	IAbilityUtility AbilityUtility;

	[Inject]
	private IDataTableManager DataTableManager;

	[Inject]
	private IFortressDataCache FortressDataCache;

	[Inject]
	private ITeamUtility TeamUtility;

	[Inject]
	private IUpdateManager UpdateManager;

	[Inject]
	private ITimerManager TimerManager;

	[Inject]
	private IQuadCollisionManager QuadCollisionManager;

	[Inject]
	private IBattleGameState BattleGameState;

	[Inject]
	private IDesignDataManager DesignDataManager;

	[Inject]
	private IResourceManager ResourceManager;

	[Inject]
	private IUnityObjectManager UnityObjectManager;

	#endregion

	public GameObject Target
	{
		set
		{
			GameUnit = value.GetComponent<IGameUnit>();
			if(!GameUnit.IsNull())
			{
				GameUnitAgent = ((Actor)GameUnit).transform.GetComponent<RVOHeroAgent>();

				_dustObject = UnityObjectManager.Instantiate(_dustPrefab, GameUnit.GetPosition(), GameUnit.GetRotation());
				_dustObject.SetActive(false);
				_dustObject.transform.ClearLocalPositionAndRotation();
			}
		}
	}

	public void AddCondition(StatusConditionParameters parameters)
	{
		// Knockbacks within 2 seconds of the last accepted one are dropped. Since
		// _lastKnockbackTime starts at 0, so are any that come before Time.time reaches 2.
		if (Time.time < _lastKnockbackTime + 2.0f)
		{
			return;
		}

		if (GameUnit == null || GameUnit.UnitType == UnitType.Structure)
		{
			return;
		}

		// Heroes are interrupted before the applyTo and liveness checks, so the interrupt happens
		// even when the push itself is skipped.
		if (GameUnit.UnitType == UnitType.Hero)
		{
			var ac = ((Actor)GameUnit).transform.GetComponent<AbilityController>();
			if (ac != null)
			{
				ac.ForceInterrupt();
			}
		}		

		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
		if (!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		if (!GameUnitAgent.IsAlive())
		{
			return;
		}

		StatusConditionData statusConditionData = StatusConditionUtils.GetStatusConditionData(DataTableManager, parameters.StatusConditionId);
		if(statusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.Knockback))
		{
			// Normalized (NormApprox).
			_originToUnitNorm = (GameUnit.GetPosition() - parameters.OriginatingLocation).WithY(0).NormApprox_XZ();
			
			// Distance is 20 per second of duration, and ApplyKnockback moves at 20, so the push
			// lasts about the duration. For example, 0.5 seconds gives 10 units from the unit's
			// flattened position.
			_destination = GameUnit.GetPosition().WithY(0) + _originToUnitNorm * (20.0f * statusConditionData.duration);
			_adjusted = AbilityUtility.PullOutOfNoKnockbackArea(GameUnit.Team, parameters.OriginatingLocation, _destination, GameUnit.GetPosition());
			
			if (_adjusted.HasValue)
			{
				_destination = _adjusted.Value;
			}
		}
		else
		{
			// If the condition data has no Knockback entry, the unit is pushed along its team's
			// forward direction instead of away from the source.
			_destination = GameUnit.GetPosition().WithY(0) + TeamUtility.TeamForward(GameUnit.Team).WithY(0) * (20.0f * statusConditionData.duration);
			_adjusted = AbilityUtility.PullOutOfNoKnockbackArea(GameUnit.Team, parameters.OriginatingLocation, _destination, GameUnit.GetPosition());
			
			if (_adjusted.HasValue)
			{
				_destination = _adjusted.Value;
			}
		}

		_parameters = parameters;
		GameUnitAgent.ApplyKnockback(_destination, 20.0f);

		// The removal timer starts only when none is pending, so a new knockback during an active
		// one does not extend it. The pending callback removes with the latest stored parameters.
		if (_updateDisposable == null)
		{
			_updateDisposable = TimerManager.ObserveAfter(statusConditionData.duration).Subscribe(_ =>
			{
				RemoveCondition(_parameters);
			});
		}

		// The dust effect is flattened, faces from the unit toward the destination, sits at height
		// 0.5, and is hidden 1.5 seconds later.
		_dustObject.transform.rotation = Quaternion.LookRotation((_destination - GameUnit.GetPosition()).WithY(0));
		_dustObject.transform.position = GameUnit.GetPosition().WithY(0.5f);
		_dustObject.SetActive(true);

		TimerManager.ObserveAfter(1.5f).Subscribe(_ =>
		{
			_dustObject.SetActive(false);

		}).AddTo(_disposables);

		_lastKnockbackTime = Time.time;
	}

	public void RemoveCondition (StatusConditionParameters parameters)
	{
		if (GameUnit == null)
		{
			return;		
		}

		// Only a removal that matches the stored condition id cancels the timer and forgets the
		// parameters. Either way, the agent's knockback is stopped if the agent is alive.
		if(_parameters != null && _parameters.StatusConditionId == parameters.StatusConditionId)
		{
			if(_updateDisposable != null)
			{
				_updateDisposable.Dispose();
				_updateDisposable = null;
			}
			_parameters = null;
		}

		if(!GameUnitAgent.IsAlive())
		{
			return;
		}

		GameUnitAgent.RemoveKnockback();
	}

	public void Dispose ()
	{
		_disposables.Dispose();

		if(_updateDisposable != null)
		{
			_updateDisposable.Dispose();
			_updateDisposable = null;
		}
	}

	#endregion

	CompositeDisposable _disposables = new CompositeDisposable();

	#region DI

	[Inject]
	void OnInject()
	{
		_lastKnockbackTime = 0.0f;

		var flashPrefabPath = DesignDataManager.GetCachedValue<string>("Knockback.EffectPrefabPath");
		if (!string.IsNullOrEmpty (flashPrefabPath)) {
			_dustPrefab = ResourceManager.LoadAsset<GameObject> (flashPrefabPath);
		}
	}

	#endregion

}
