/*
 * Collects this side's entity changes as BatchRecords and exchanges them with the other side, then
 * rebuilds or updates the sender's entities from what arrives. The Record methods append to one
 * shared blob under a lock, and a throttled update drains it in SendBatch, which writes the local
 * team and the serialized records and sends them as Base64. ReceiveBatchLocaly reads the team and
 * the records back and passes each record to Apply, which dispatches by record type. Injection
 * sets up both directions: spectator mode chooses the receive source, and the send loop starts at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// Each side records the changes of the entities it has authority over and sends them ten times a
/// second as one batch, headed by its team. Empty batches are sent too, since the other side takes
/// them as pings. A received batch is applied only to entities this side does not own, so a
/// single-player batch, which comes straight back, changes nothing.
/// </summary>
public class BatchManager : IBatchManager, IDisposable
{
	/// <summary>
	/// Passed to the throttled update, so SendBatch runs about every 0.1 seconds.
	/// </summary>
	private const float kBatchesPerSecond = 10f;

	[Inject] private IBattleMatchNetworking BattleMatchNetworking;
	[Inject] private IBattleLogManager BattleLogManager;
	[Inject] private IBattleGameState BattleGameState;
	[Inject] private IBattleState BattleState;
	[Inject] private IEntityManager EntityManager;
	[Inject] private INetworkSerializer NetworkSerializer;
	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private IResourceManager ResourceManager;
	[Inject] private IUnityObjectManager UnityObjectManager;
	[Inject] private IPinataTextManager PinataTextManager;
	[Inject] private IThrottledUpdateManager ThrottledUpdateManager;
	[Inject] private IInstanceProvider InstanceProvider;
	[Inject] private CurrentMatchParameters CurrentMatchParameters;

	/// <summary>
	/// Record and SendBatch both hold this lock, so a record added during a send goes either into
	/// the batch being written or into the next one, and none is dropped between serializing and
	/// Clear. BatchLock exposes the lock to other code.
	/// </summary>
	private readonly object _batchLock = new object();
	private readonly BlobNetworkData<BatchRecord> _batch = new BlobNetworkData<BatchRecord>();
	private readonly CompositeDisposable _disposables = new CompositeDisposable();
	/// <summary>
	/// Kept apart from _disposables so that StopBatchTransmission can end sending while received
	/// batches are still applied.
	/// </summary>
	private IDisposable _transmission;

	private event Action _onBatchSent;
	private event Action _onBatchReceived;

	public object BatchLock { get { return _batchLock; } }

	/// <summary>
	/// Set from outside; while it is null, capture state records are dropped.
	/// </summary>
	public CapturePointController CPC { get; set; }

	public void StopBatchTransmission()
	{
		if (_transmission != null)
		{
			_transmission.Dispose();
			_transmission = null;
		}
	}

	public IObservable<Unit> ObserveBatchSent()
	{
		return Observable.FromEvent(e => _onBatchSent += e, e => _onBatchSent -= e);
	}

	public IObservable<Unit> ObserveBatchReceived()
	{
		return Observable.FromEvent(e => _onBatchReceived += e, e => _onBatchReceived -= e);
	}

	public void ReportMatchExtension()
	{
		// Carries only its type; the receiver marks the match timer as extended.
		Record(new BatchRecord { Type = BatchRecord.RecordType.MatchExtension });
	}

	/// <summary>
	/// Both sides know every entity by the same identifier, so that is the batch index on either
	/// side.
	/// </summary>
	public int CreateLocalBatchIndex(UniqueIdentifier id)
	{
		return id._Data;
	}

	public int CreateOpponentBatchIndex(UniqueIdentifier id)
	{
		return id._Data;
	}

	public void RecordUnitSpawn(UniqueIdentifier id, string unitId, Vector3 position, Quaternion rotation)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.UnitSpawn, Id = id._Data, Text = unitId, Position = position, Rotation = rotation });
	}

	public void RecordProjectileSpawn(UniqueIdentifier id, string prefabId, Vector3 position, Quaternion rotation, string abilityId, ushort casterId, ushort targetId, Vector3 targetPosition)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.ProjectileSpawn, Id = id._Data, Text = prefabId, Position = position, Rotation = rotation,
			AbilityId = abilityId, CasterId = casterId, TargetId = targetId, TargetPosition = targetPosition });
	}

	public void RecordEffectSpawn(UniqueIdentifier id, string prefabId, Vector3 position, Quaternion rotation, string abilityId, int effectIndex, ushort casterId, ushort targetId, Vector3 targetPosition)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.EffectSpawn, Id = id._Data, Text = prefabId, Position = position, Rotation = rotation,
			AbilityId = abilityId, Number = effectIndex, CasterId = casterId, TargetId = targetId, TargetPosition = targetPosition });
	}

	public void RecordHealth(UniqueIdentifier id, float health, bool sendPinata, bool isByDamage)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.Health, Id = id._Data, Health = health, Flag = sendPinata, Flag2 = isByDamage });
	}

	public void RecordAbility(UniqueIdentifier id, string abilityId, ushort targetId)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.Ability, Id = id._Data, AbilityId = abilityId, TargetId = targetId });
	}

	public void RecordWaypoint(int batchIndex, Vector3? waypoint, bool knockbackOn, bool rotationInstant, int rotationTargetActorIndex, Quaternion? forcedRotation)
	{
		// The batch index is the entity's raw id, as CreateLocalBatchIndex returns it, and the
		// receiver casts it back to ushort to find the agent; the rotation target index is
		// narrowed to ushort in the same way.
		Record(new BatchRecord { Type = BatchRecord.RecordType.Waypoint, Number = batchIndex, Waypoint = waypoint, Flag = knockbackOn, Flag2 = rotationInstant,
			TargetId = (ushort)rotationTargetActorIndex, ForcedRotation = forcedRotation });
	}

	public void RecordTurretRotation(UniqueIdentifier id, UniqueIdentifier targetId)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.TurretRotation, Id = id._Data, TargetId = targetId._Data });
	}

	public void RecordStatusCondition(UniqueIdentifier id, bool addOrRemove, string scId, Vector3 position)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.StatusCondition, Id = id._Data, Flag = addOrRemove, Text = scId, Position = position });
	}

	public void RecordDespawn(UniqueIdentifier id)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.Despawn, Id = id._Data });
	}

	public void RecordCaptureState(int captureState)
	{
		Record(new BatchRecord { Type = BatchRecord.RecordType.CaptureState, Number = captureState });
	}

	public void RecordDeckStatus(IList<int> indices, int energy)
	{
		// The list is copied, so later changes by the caller do not alter the queued record.
		Record(new BatchRecord { Type = BatchRecord.RecordType.DeckStatus, Indices = indices.ToArray(), Number = energy });
	}

	public void ReceiveBatchLocaly(byte[] batch)
	{
		var team = Team.None;
		// The team comes from the first byte and the records from the rest, so the enum that
		// SendBatch writes first must take exactly one byte.
		NetworkSerializer.ReadEnum(new List<byte>(batch), 0, ref team);
		var records = new BlobNetworkData<BatchRecord>();
		records.FromBytes(NetworkSerializer, batch.Skip(1).ToArray());
		// Each record is applied under the sender's team, and ObserveBatchReceived fires once for
		// the whole batch.
		foreach (var record in records.DataBlobs)
		{
			Apply(team, record);
		}
		Functional.SafeEvaluate(_onBatchReceived);
	}

	public void Dispose()
	{
		StopBatchTransmission();
		_disposables.Dispose();
	}

	private void Record(BatchRecord record)
	{
		lock (_batchLock)
		{
			_batch.Add(record);
		}
	}

	private void SendBatch()
	{
		var bytes = new List<byte>();
		// Serializing and Clear run inside one lock, so the bytes sent match exactly the records
		// removed; the network send runs outside the lock.
		lock (_batchLock)
		{
			NetworkSerializer.AddEnum(bytes, BattleGameState.LocalTeam);
			bytes.AddRange(_batch.ToBytes(NetworkSerializer));
			_batch.Clear();
		}
		// An empty batch still carries the team byte, which is what lets it serve as a ping.
		BattleMatchNetworking.SendBatch(Convert.ToBase64String(bytes.ToArray()));
		Functional.SafeEvaluate(_onBatchSent);
	}

	/// <summary>
	/// The component of an entity the other side owns; null for an unknown or own entity.
	/// </summary>
	private T FindRemote<T>(ushort id) where T : class
	{
		var entity = EntityManager.FindEntity(id);
		return entity == null || entity.HasAuthority ? null : entity.GetComponent<T>();
	}

	/// <summary>
	/// Builds the entity the sender made locally, with the same id and under the sender's
	/// authority. A record for an entity that is already here is skipped.
	/// </summary>
	private Entity Spawn(string prefabPath, BatchRecord record, Team team, object parameters)
	{
		// The prefab is loaded before the duplicate check, so an unusable prefab and an entity
		// that already exists both return null, and callers must handle that.
		var prefab = ResourceManager.LoadAsset(prefabPath) as GameObject;
		if (EntityManager.FindEntity(record.Id) != null || prefab.IsNull() || prefab.GetComponent<Entity>().IsNull())
		{
			return null;
		}
		var entity = UnityObjectManager.Instantiate(prefab, record.Position, record.Rotation).GetComponent<Entity>();
		// Identifier and AuthorityId are set before Initialize, so the entity's setup already sees
		// the sender's id and owner.
		entity.Identifier = new UniqueIdentifier(record.Id);
		entity.AuthorityId = BattleState.AuthorityIdForTeam(team);
		entity.Initialize(parameters);
		return entity;
	}

	/// <summary>
	/// Health, ability, waypoint, turret, status condition and despawn records go through
	/// FindRemote and are ignored for unknown or own entities. Spawn records are skipped if the id
	/// already exists. Capture, deck and match extension records are applied whatever side sent
	/// them.
	/// </summary>
	private void Apply(Team team, BatchRecord record)
	{
		switch (record.Type)
		{
			case BatchRecord.RecordType.UnitSpawn:
				// The unit id in Text picks the prefab from the unit table and is also passed on
				// as the unit's id.
				Spawn(FortressDataCache.GetTable<UnitDataTable>().GetValue(record.Text).prefab, record, team, new Dictionary<string, object>
				{
					{"unitId", record.Text},
					{"team", team},
					{"deployTime", 0f},
				});
				break;
			// The target hotspot comes from the ability table, both target positions take the one
			// sent position, and damage passes with multiplier 1 and adder 0.
			case BatchRecord.RecordType.ProjectileSpawn:
				// An empty unit id makes the projectile use its prefab's own projectile id.
				Spawn(record.Text, record, team, new Dictionary<string, object>
				{
					{"unitId", string.Empty},
					{"team", team},
					{"AbilityId", record.AbilityId},
					{"CasterId", record.CasterId},
					{"TargetId", record.TargetId},
					{"TargetHotspot", FortressDataCache.GetTable<AbilityDataTable>().GetValue(record.AbilityId).targetHotspot},
					{"OutgoingDamageMultiplier", 1f},
					{"OutgoingDamageAdder", 0f},
					{"TargetHotspotLocation", record.TargetPosition},
					{"TargetLocation", record.TargetPosition},
				});
				break;
			case BatchRecord.RecordType.EffectSpawn:
				// The effect is activated right after spawning, and its subscription joins
				// _disposables so disposing the manager ends it; a skipped spawn returns null and
				// nothing is activated.
				var effect = Spawn(record.Text, record, team, new AbilityEffectParameters(record.AbilityId, record.Number)
				{
					Team = team,
					CasterId = new UniqueIdentifier(record.CasterId),
					TargetId = new UniqueIdentifier(record.TargetId),
					TargetLocation = record.TargetPosition
				});
				if (effect != null)
				{
					effect.GetComponent<IAbilityEffect>().Activate().Subscribe().AddTo(_disposables);
				}
				break;
			case BatchRecord.RecordType.Health:
				var health = FindRemote<IEntityHealth>(record.Id);
				if (health == null)
				{
					break;
				}
				// The change is taken before the new value is set. Example: current 100 and record
				// 80 give a change of -20, so a damage pinata shows 20; current 50 and record 70
				// show a heal of 20.
				var change = record.Health - health.CurrentHealth;
				health.SetCurrentHealth(record.Health);
				// Flag asks for a pinata and Flag2 picks damage over heal; with Flag false the
				// health changes without any text.
				if (record.Flag && record.Flag2)
				{
					PinataTextManager.ShowDamageAt(-change, health.GetPosition());
				}
				else if (record.Flag)
				{
					PinataTextManager.ShowHealAt(change, health.GetPosition());
				}
				break;
			case BatchRecord.RecordType.Ability:
				var abilityController = FindRemote<AbilityController>(record.Id);
				if (abilityController != null)
				{
					abilityController.AbilityActivated_ReceivingSide(record.AbilityId, record.TargetId);
				}
				break;
			case BatchRecord.RecordType.Waypoint:
				// Number holds the batch index, which is the raw id, so the cast back to ushort
				// finds the entity.
				var agent = FindRemote<RVOHeroAgent>((ushort)record.Number);
				if (agent != null)
				{
					agent.ReceiveWaypoint(record.Waypoint, record.Flag, record.Flag2, EntityManager.FindEntity<IGameUnit>(record.TargetId), record.ForcedRotation);
				}
				break;
			case BatchRecord.RecordType.TurretRotation:
				var turret = FindRemote<ITurret>(record.Id);
				if (turret != null)
				{
					turret.SetRotationTarget(EntityManager.FindEntity<IGameUnit>(record.TargetId));
				}
				break;
			case BatchRecord.RecordType.StatusCondition:
				var container = FindRemote<IStatusConditionContainer>(record.Id);
				var parameters = new StatusConditionParameters(record.Text, record.Position);
				// Flag true adds the condition and false removes it; both use the id and position
				// that were sent.
				if (container != null && record.Flag)
				{
					container.AddStatusCondition_Internal(parameters);
				}
				else if (container != null)
				{
					container.RemoveStatusCondition_Internal(parameters);
				}
				break;
			case BatchRecord.RecordType.Despawn:
				var entity = FindRemote<Entity>(record.Id);
				if (entity != null)
				{
					EntityManager.Destroy(entity, false);
				}
				break;
			case BatchRecord.RecordType.CaptureState:
				if (CPC != null)
				{
					CPC.OnCapturePointBatch(record.Number);
				}
				break;
			case BatchRecord.RecordType.DeckStatus:
				// The first five indices are read, so a deck status record needs at least five;
				// the hero is the one of the sender's team.
				var hero = BattleState.HeroForTeam(team);
				if (hero != null)
				{
					hero.SetAvailableCards(team, record.Indices[0], record.Indices[1], record.Indices[2], record.Indices[3], record.Indices[4]);
					hero.SetAvailableEnergy(record.Number);
				}
				break;
			case BatchRecord.RecordType.MatchExtension:
				// The timer is looked up when the record is applied; if none is registered, the
				// record is dropped.
				var matchTimer = InstanceProvider.Get<IMatchTimer>();
				if (matchTimer != null)
				{
					matchTimer.ExtensionReported = true;
				}
				break;
		}
	}

	/// <summary>
	/// Zenject calls this after the injected fields are set, so every dependency is available here.
	/// </summary>
	[Inject]
	private void OnInject()
	{
		InstanceProvider.Register<IBatchManager>(this).AddTo(_disposables);
		// A spectator takes the batches as the battle log paces them.
		(CurrentMatchParameters.SpectatorMode ? BattleLogManager.ObserveBatchReceived() : BattleMatchNetworking.ObserveReceiveBatch())
			.Subscribe(ReceiveBatchLocaly)
			.AddTo(_disposables);
		// Sending starts as soon as injection completes and runs until StopBatchTransmission or
		// Dispose.
		_transmission = ThrottledUpdateManager.UpdateAsObservable(kBatchesPerSecond).Subscribe(_ => SendBatch());
	}
}
