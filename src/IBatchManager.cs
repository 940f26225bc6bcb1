/*
 * Declares the recording of battle events for batch transmission. Spawns, health, abilities,
 * waypoints, turret aim, status conditions, despawns, capture state and deck status are each
 * recorded through their own method. Batches that are sent and received are reported through
 * observable streams.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public interface IBatchManager {
void StopBatchTransmission();
/// <summary>
/// Exposed as a plain object, which is the form a lock statement's target takes.
/// </summary>
object BatchLock { get; }
CapturePointController CPC { get; set; }
IObservable<Unit> ObserveBatchSent ();
IObservable<Unit> ObserveBatchReceived ();
void ReportMatchExtension();
int CreateLocalBatchIndex(UniqueIdentifier id);
int CreateOpponentBatchIndex(UniqueIdentifier id);
void RecordUnitSpawn(UniqueIdentifier id, string unitId, Vector3 position, Quaternion rotation);
/// <summary>
/// The caster and target ids are ushort, so they range from 0 to 65535.
/// </summary>
void RecordProjectileSpawn(UniqueIdentifier id, string prefabId, Vector3 position, Quaternion rotation, string abilityId, ushort casterId, ushort targetId, Vector3 targetPosition);
void RecordEffectSpawn(UniqueIdentifier id, string prefabId, Vector3 position, Quaternion rotation, string abilityId, int effectIndex, ushort casterId, ushort targetId, Vector3 targetPosition);
void RecordHealth(UniqueIdentifier id, float health, bool sendPinata, bool isByDamage);
void RecordAbility(UniqueIdentifier id, string abilityId, ushort targetId);
/// <summary>
/// Takes an int batch index, such as one returned by CreateLocalBatchIndex or
/// CreateOpponentBatchIndex, rather than a UniqueIdentifier; waypoint and forcedRotation may be
/// null.
/// </summary>
void RecordWaypoint(int batchIndex, Vector3? waypoint, bool knockbackOn, bool rotationInstant, int rotationTargetActorIndex, Quaternion? forcedRotation);
void RecordTurretRotation(UniqueIdentifier id, UniqueIdentifier targetId);
void RecordStatusCondition(UniqueIdentifier id, bool addOrRemove, string scId, Vector3 position);
void RecordDespawn(UniqueIdentifier id);
void RecordCaptureState(int captureState);
void RecordDeckStatus(IList<int> indices, int energy);
void ReceiveBatchLocaly( byte[] batch);
}
