/*
 * Splits entity management into a public contract for spawning, destroying and finding entities
 * and an internal one for registration and message routing. InstantiateNetwork takes INetworkData
 * items while Instantiate takes a plain parameters object, and both return an Entity stream.
 * Lookups take a full UniqueIdentifier or a ushort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UniRx;

public interface IEntityManager
{
	/// <summary>
	/// Defaults give a zero vector and an all-zero Quaternion, which is not Quaternion.identity;
	/// authorityId defaults to null.
	/// </summary>
	IObservable<Entity> InstantiateNetwork(string prefabPath, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion(), bool allowOverlap = false, string authorityId = null, params INetworkData[] networkDataArray);
	IObservable<Entity> Instantiate(string prefabPath, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion(), bool allowOverlap = false, string authorityId = null, object parameters = null);

	/// <summary>
	/// send defaults to true.
	/// </summary>
	void Destroy(IEntity entity, bool send = true);

	bool HasAuthority { get; }

	Entity FindEntity(UniqueIdentifier identifier);
	Entity FindEntity(ushort identifier);
	IEnumerable<Entity> Entities { get; }
}

/// <summary>
/// Adds registration and publishing by sender; Publish mirrors IEntity's string and op-code forms
/// with the sending Entity first.
/// </summary>
public interface IEntityManager_Internal : IEntityManager
{
	void Register(Entity entity);
	void Unregister(Entity entity);
	void Publish(Entity sender, string message, object[] args);
	void Publish(Entity sender, int opCode, byte[] args);
}
