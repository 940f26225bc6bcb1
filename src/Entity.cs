/*
 * A pooled or scene entity that registers with the entity manager when initialized and routes
 * messages to per-entity handlers. Named messages go to delegate sets keyed by string, and byte
 * payloads go to fixed lists keyed by opcode. Initialize stores the parameters, registers,
 * notifies OnInitialized listeners and, for ability effects marked DestroyOnCasterMove, locks the
 * caster's movement until the effect ends. Despawn reverses this: it raises OnDespawn,
 * unregisters, clears every subscription and disposes timers. Despawn runs on pool return and on
 * destroy, so it can run twice; OnDespawn fires only the first time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UniRx;
using Zenject;
using IDisposable = System.IDisposable;

public sealed class Entity : MonoBehaviour, IEntity
{
	public event Action OnDespawn = () => { };

	public bool Registered { get; private set; }

	public UniqueIdentifier Identifier
	{
		get
		{
			if (_identifier.IsNull())
				Debug.LogError("Entity identifier not initialized yet!");

			return _identifier;
		}
		set => _identifier = value;
	}

    public string AuthorityId { get; set; }


	[SerializeField]
	public GameObject[] ModelsByIndex;

	private readonly Dictionary<string, HashSet<Delegate>> _MessageSubscriptions = new Dictionary<string, HashSet<Delegate>>();

	private readonly List<Action<byte[]>> _DataSubscriptions_EntityHealth = new List<Action<byte[]>>();

	private readonly List<Action<byte[]>> _DataSubscriptions_UnitAnimator = new List<Action<byte[]>>();
	public const int UnitAnimator = 0;

	private readonly List<Action<byte[]>> _DataSubscriptions_AbilityActivated = new List<Action<byte[]>>();
	public const int AbilityActivated = 1;

	private readonly List<Action<byte[]>> _DataSubscriptions_TransformSync = new List<Action<byte[]>>();
	public const int TransformSync = 2;

	private readonly List<Action<byte[]>> _DataSubscriptions_AddStatusCondition = new List<Action<byte[]>>();

	private readonly List<Action<byte[]>> _DataSubscriptions_BattleSetupComplete = new List<Action<byte[]>>();

	private readonly List<Action<byte[]>> _DataSubscriptions_StructureMessage = new List<Action<byte[]>>();

	private object _parameters;

	public bool Initialized { get => _initialized; }

	private IDisposable _disposable;
	private CompositeDisposable _disposables;

	/// <summary>
	/// Single player always has authority and spectators never do. With no AuthorityId the host
	/// owns the entity; otherwise only the user whose id matches does.
	/// </summary>
	public bool HasAuthority
	{
		get
		{
			if (CurrentMatchParameters.SinglePlayer) return true;
			if (CurrentMatchParameters.SpectatorMode) return false;
			if (AuthorityId == null || string.IsNullOrEmpty(AuthorityId)) return Networking.IsHost;
			return Authentication.UserId == AuthorityId;
		}
	}

	[Inject]
	private IFortressDataCache FortressDataCache;

	[Inject]
	private IEntityManager_Internal EntityManager { get; set; }

	[Inject]
	private IResourceManager ResourceManager { get; set; }

	[Inject]
	private CurrentMatchParameters CurrentMatchParameters;

	[Inject]
	private IUpdateManager UpdateManager;

	[Inject]
	private ITimerManager TimerManager { get; set; }

	[Inject]
	private INetworkMessageManager NetworkMessageManager;

	[Inject]
	private INetworking Networking;

	[Inject]
	private IAuthentication Authentication;

	[InjectOptional(Id = "FromComponent")]
	private Poolable Poolable;

	public void Publish(string message, params object[] args)
	{
		EntityManager.Publish(this, message, args);
	}

	public void Publish(int opCode, byte[] data)
	{
		EntityManager.Publish(this, opCode, data);
	}
	public void PublishHost(string message, params object[] args)
	{
		EntityManager.Publish(this, message, args); ;
	}

	public void PublishHost(int opCode, byte[] data)
	{
		EntityManager.Publish(this, opCode, data);
	}

	/// <summary>
	/// Handlers are grouped per message name in a set, so adding the same delegate twice for one
	/// name keeps a single entry.
	/// </summary>
	public void Subscribe(string message, Delegate handler)
	{
		HashSet<Delegate> subscription;
		if (!_MessageSubscriptions.TryGetValue(message, out subscription)) {
			subscription = new HashSet<Delegate>();
			_MessageSubscriptions.Add(message, subscription);
		}

		subscription.Add(handler);
	}

	/// <summary>
	/// Only opcodes -1 through 5 map to a list; any other opcode gets null from
	/// GetDataSubscription, and Add then throws.
	/// </summary>
	public void Subscribe(int opCode, Action<byte[]> handler)
	{
		GetDataSubscription(opCode).Add(handler);
	}

	public object Parameters
	{
		get { return _parameters; }
	}

	private event Action<object> _onInitialized;

	/// <summary>
	/// A listener added after initialization is called at once with the stored parameters and is
	/// also kept for later initializations, so it cannot miss the event.
	/// </summary>
	public event Action<object> OnInitialized
	{
		add
		{
			if (Initialized) {
				value(_parameters);
			}
			_onInitialized += value;
		}

		remove
		{
			_onInitialized -= value;
		}
	}

	private void Start()
	{
		// Automatically initialize entities on Start.
		if (!_initialized)
			Initialize(null);
	}

	private void OnDestroy()
	{
		Despawn();
	}

	private bool _abilityEffectParameters_initialized = false;
	private AbilityEffectParameters _abilityEffectParameters_internal;

	[SerializeField]
	private UniqueIdentifier _identifier;

	bool _initialized;
	/// <summary>
	/// Built from _parameters on first read and cached from then on.
	/// </summary>
	private AbilityEffectParameters AbilityEffectParameters
	{
		get
		{
			if (!_abilityEffectParameters_initialized)
			{
				_abilityEffectParameters_initialized = true;
				_abilityEffectParameters_internal = EntityParametersUtility.CreateAbilityEffectParameters(_parameters);
			}
			return _abilityEffectParameters_internal;
		}
	}

	/// <summary>
	/// Disposes the previous run's timers and subscriptions before making a new set, so
	/// re-initializing a reused entity does not keep old caster locks alive.
	/// </summary>
	public void Initialize(object parameters)
	{
		_parameters = parameters;
		_disposables?.Dispose();
		_disposables = new CompositeDisposable();

		EntityManager.Register(this);
		Registered = true;

		_initialized = true;
		_onInitialized.SafeEvaluate(_parameters);

		// A pooled entity despawns just before returning to the pool, so its subscriptions are
		// cleared even though OnDestroy does not run.
		if (Poolable != null)
		{
			_disposable = Poolable.ObserveBeforeReturn().Subscribe(_ =>
			{
				Despawn();
			});
		}

		if ((AbilityEffectParameters).IsAlive())
        {
			AbilityEffectParameters effectParameters = AbilityEffectParameters;

			if (effectParameters.DestroyOnCasterMove)
			{
				// If the caster is not found or not alive yet, the lock is skipped entirely for
				// this initialization.
				Mover casterMover = EntityManager.FindEntity<Mover>(effectParameters.CasterId);
				// if our caster didnt spawn yet
				if (!casterMover.IsAlive())
				{
					return;
				}

				casterMover.Stop();
				casterMover.AllowMovement = false;

				// Registered in _disposables so that despawning this effect restores the caster's
				// movement.
				Disposable.Create(() =>
				{
					if (casterMover.IsAlive())
						casterMover.AllowMovement = true;
				}).AddTo(_disposables);

				// Movement is given back when the caster dies, when the effect duration runs
				// out or when this effect is despawned, whichever comes first.
				casterMover.gameObject.GetComponent<IGameUnit>().GetOnDiedObservable().Subscribe(_ =>
				{
					casterMover.AllowMovement = true;
				}).AddTo(_disposables);

				TimerManager.ObserveAfter(effectParameters.EffectDuration).Subscribe(_ =>
				{
					casterMover.AllowMovement = true;
				}).AddTo(_disposables);

				// The move watch starts only after 0.2 seconds, so moves within that first window
				// do not destroy the effect.
				TimerManager.ObserveAfter(0.2f).Subscribe(__ =>
				{
					casterMover.ObserveMove().Subscribe(___ =>
					{
						EntityManager.Destroy(this, false);
					}).AddTo(_disposables);
				}).AddTo(_disposables);
			}
		}
	}


	/// <summary>
	/// OnDespawn is raised only while initialized; the later steps still run, so a second call
	/// unregisters and clears again without raising the event.
	/// </summary>
	public void Despawn()
	{
		if (_initialized)
			OnDespawn.SafeEvaluate();

		if (EntityManager != null) {
			EntityManager.Unregister(this);
			Registered = false;
		}

		_initialized = false;
		_parameters = null;

		_MessageSubscriptions.Clear();
		ClearDataSubscriptions();

        if (_disposable != null)
        {
            _disposable.Dispose();
            _disposable = null;
        }
        _disposables?.Dispose();
        _disposables = null;
    }
	/// <summary>
	/// Converts long arguments to int and double arguments to float before dispatch; for example,
	/// [5L, 2.5d] becomes [5, 2.5f]. DynamicInvoke then needs the converted arguments to match each
	/// handler's parameter list.
	/// </summary>
	public void HandleEntityMessage(string msg, object[] args)
	{
		args = args.Select((a) => {
			if (a is long) {
				return Convert.ToInt32(a);
			} else if (a is double) {
				return Convert.ToSingle(a);
			} else {
				return a;
			}
		}).ToArray();

		HashSet<Delegate> subscription;
		// A message with no subscribers is dropped silently.
		if (!_MessageSubscriptions.TryGetValue(msg, out subscription))
			return;

		foreach(Delegate d in subscription) {
			d.DynamicInvoke(args);
		}
	}

	/// <summary>
	/// Opcode -1 maps to health data, and 0 to 2 use the public constants; 3 to 5 map to status
	/// conditions, battle setup and structure messages.
	/// </summary>
	private List<Action<byte[]>> GetDataSubscription(int opCode)
	{
		switch(opCode) {
			case -1: return _DataSubscriptions_EntityHealth;
			case UnitAnimator: return _DataSubscriptions_UnitAnimator;
			case AbilityActivated: return _DataSubscriptions_AbilityActivated;
			case TransformSync: return _DataSubscriptions_TransformSync;
			case 3: return _DataSubscriptions_AddStatusCondition;
			case 4: return _DataSubscriptions_BattleSetupComplete;
			case 5: return _DataSubscriptions_StructureMessage;
			default: return null;
		}
	}

	private void ClearDataSubscriptions()
	{
		_DataSubscriptions_EntityHealth.Clear();
		_DataSubscriptions_UnitAnimator.Clear();
		_DataSubscriptions_AbilityActivated.Clear();
		_DataSubscriptions_TransformSync.Clear();
		_DataSubscriptions_AddStatusCondition.Clear();
		_DataSubscriptions_BattleSetupComplete.Clear();
		_DataSubscriptions_StructureMessage.Clear();
	}
	/// <summary>
	/// The count is read once, so handlers added during dispatch are not invoked until the next
	/// message.
	/// </summary>
	public void HandleEntityData(int opCode, byte[] data)
	{
		List<Action<byte[]>> subscription = GetDataSubscription(opCode);
		int num = subscription.Count;
		for (int i = 0; i < num; i++) {
			subscription[i].Invoke(data);
		}
	}
}
