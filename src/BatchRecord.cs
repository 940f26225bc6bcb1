/*
 * Serializes one batch change as its type, a flags byte, and then only the fields that type uses.
 * WriteBytes and ReadBytes follow the same field order for each type, and ReadBytes returns the
 * position after the record so the next record can be read from there. A change to the order on
 * one side must be made on the other as well. The flags byte packs the two shared booleans and
 * whether the optional waypoint and forced rotation follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One change in a batch. Which fields are written depends on the record type; ids are the raw
/// ushort form of a UniqueIdentifier, and 0 stands for no entity.
/// </summary>
public class BatchRecord : IDataBlob
{
	/// <summary>
	/// MatchExtension carries nothing after the flags byte, so neither switch has a case for it.
	/// </summary>
	public enum RecordType
	{
		UnitSpawn,
		ProjectileSpawn,
		EffectSpawn,
		Health,
		Ability,
		Waypoint,
		TurretRotation,
		StatusCondition,
		Despawn,
		CaptureState,
		DeckStatus,
		MatchExtension
	}

	// Bits of the flags byte that follows the type.
	private const int kFlag = 1;
	private const int kFlag2 = 2;
	/// <summary>
	/// These bits are set for any record whose Waypoint or ForcedRotation has a value, but only the
	/// Waypoint case reads them to learn whether those values follow.
	/// </summary>
	private const int kHasWaypoint = 4;
	private const int kHasForcedRotation = 8;

	public RecordType Type;
	public ushort Id;
	public ushort CasterId;
	public ushort TargetId;
	/// <summary>
	/// The unit id, prefab path or status condition id.
	/// </summary>
	public string Text;
	public string AbilityId;
	public Vector3 Position;
	public Quaternion Rotation;
	public Vector3 TargetPosition;
	/// <summary>
	/// The effect index, batch index, capture state or energy.
	/// </summary>
	public int Number;
	/// <summary>
	/// Sent as a whole number, as EntityHealth rounds health down.
	/// </summary>
	public float Health;
	/// <summary>
	/// sendPinata, knockbackOn or addOrRemove.
	/// </summary>
	public bool Flag;
	/// <summary>
	/// isByDamage or rotationInstant.
	/// </summary>
	public bool Flag2;
	/// <summary>
	/// Left null on read unless the kHasWaypoint bit is set.
	/// </summary>
	public Vector3? Waypoint;
	public Quaternion? ForcedRotation;
	public int[] Indices;

	public int ReadBytes(INetworkSerializer NetworkSerializer, List<Byte> bytes, int counter)
	{
		byte flags = 0;
		// The flags are decoded before the switch, so Flag and Flag2 are set for every type,
		// including types that use neither.
		var i = NetworkSerializer.ReadEnum(bytes, counter, ref Type);
		i = NetworkSerializer.ReadByte(bytes, i, ref flags);
		Flag = (flags & kFlag) != 0;
		Flag2 = (flags & kFlag2) != 0;
		switch (Type)
		{
			case RecordType.UnitSpawn:
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadString(bytes, i, ref Text);
				i = NetworkSerializer.ReadVector3(bytes, i, ref Position);
				return NetworkSerializer.ReadQuaternion(bytes, i, ref Rotation);
			case RecordType.ProjectileSpawn:
			case RecordType.EffectSpawn:
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadString(bytes, i, ref Text);
				i = NetworkSerializer.ReadVector3(bytes, i, ref Position);
				i = NetworkSerializer.ReadQuaternion(bytes, i, ref Rotation);
				i = NetworkSerializer.ReadString(bytes, i, ref AbilityId);
				i = NetworkSerializer.ReadInt(bytes, i, ref Number);
				i = NetworkSerializer.ReadUShort(bytes, i, ref CasterId);
				i = NetworkSerializer.ReadUShort(bytes, i, ref TargetId);
				return NetworkSerializer.ReadVector3(bytes, i, ref TargetPosition);
			case RecordType.Health:
				// Read into an int and widened back, so the received value is always a whole
				// number.
				var health = 0;
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadInt(bytes, i, ref health);
				Health = health;
				return i;
			case RecordType.Ability:
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadString(bytes, i, ref AbilityId);
				return NetworkSerializer.ReadUShort(bytes, i, ref TargetId);
			case RecordType.Waypoint:
				i = NetworkSerializer.ReadInt(bytes, i, ref Number);
				i = NetworkSerializer.ReadUShort(bytes, i, ref TargetId);
				// Position and Rotation serve as read buffers for the optional values. Example:
				// knockback on, a waypoint set and no forced rotation give flags 1|4 = 5, so one
				// Vector3 follows TargetId and no Quaternion follows.
				if ((flags & kHasWaypoint) != 0)
				{
					i = NetworkSerializer.ReadVector3(bytes, i, ref Position);
					Waypoint = Position;
				}
				if ((flags & kHasForcedRotation) != 0)
				{
					i = NetworkSerializer.ReadQuaternion(bytes, i, ref Rotation);
					ForcedRotation = Rotation;
				}
				return i;
			case RecordType.TurretRotation:
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				return NetworkSerializer.ReadUShort(bytes, i, ref TargetId);
			case RecordType.StatusCondition:
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadString(bytes, i, ref Text);
				return NetworkSerializer.ReadVector3(bytes, i, ref Position);
			case RecordType.Despawn:
				return NetworkSerializer.ReadUShort(bytes, i, ref Id);
			case RecordType.CaptureState:
				return NetworkSerializer.ReadInt(bytes, i, ref Number);
			case RecordType.DeckStatus:
				// The count is a single byte, so a record holds at most 255 indices.
				byte count = 0;
				i = NetworkSerializer.ReadByte(bytes, i, ref count);
				Indices = new int[count];
				for (var n = 0; n < count; n++)
				{
					i = NetworkSerializer.ReadInt(bytes, i, ref Indices[n]);
				}
				return NetworkSerializer.ReadInt(bytes, i, ref Number);
			// MatchExtension and any other type without a case end after the flags byte.
			default:
				return i;
		}
	}

	public void WriteBytes(INetworkSerializer NetworkSerializer, List<Byte> bytes)
	{
		NetworkSerializer.AddEnum(bytes, Type);
		// Example: Flag2 true with ForcedRotation set gives 2|8 = 10.
		NetworkSerializer.AddByte(bytes, (byte)((Flag ? kFlag : 0) | (Flag2 ? kFlag2 : 0)
			| (Waypoint.HasValue ? kHasWaypoint : 0) | (ForcedRotation.HasValue ? kHasForcedRotation : 0)));
		switch (Type)
		{
			case RecordType.UnitSpawn:
				NetworkSerializer.AddUShort(bytes, Id);
				NetworkSerializer.AddString(bytes, Text);
				NetworkSerializer.AddVector3(bytes, Position);
				NetworkSerializer.AddQuaternion(bytes, Rotation);
				break;
			case RecordType.ProjectileSpawn:
			case RecordType.EffectSpawn:
				NetworkSerializer.AddUShort(bytes, Id);
				NetworkSerializer.AddString(bytes, Text);
				NetworkSerializer.AddVector3(bytes, Position);
				NetworkSerializer.AddQuaternion(bytes, Rotation);
				NetworkSerializer.AddString(bytes, AbilityId);
				NetworkSerializer.AddInt(bytes, Number);
				NetworkSerializer.AddUShort(bytes, CasterId);
				NetworkSerializer.AddUShort(bytes, TargetId);
				NetworkSerializer.AddVector3(bytes, TargetPosition);
				break;
			case RecordType.Health:
				NetworkSerializer.AddUShort(bytes, Id);
				// The cast drops the fraction toward zero, so a health of 57.9 is sent and
				// received as 57.
				NetworkSerializer.AddInt(bytes, (int)Health);
				break;
			case RecordType.Ability:
				NetworkSerializer.AddUShort(bytes, Id);
				NetworkSerializer.AddString(bytes, AbilityId);
				NetworkSerializer.AddUShort(bytes, TargetId);
				break;
			case RecordType.Waypoint:
				NetworkSerializer.AddInt(bytes, Number);
				NetworkSerializer.AddUShort(bytes, TargetId);
				// Written only when present, matching the flag bits that ReadBytes checks.
				if (Waypoint.HasValue)
				{
					NetworkSerializer.AddVector3(bytes, Waypoint.Value);
				}
				if (ForcedRotation.HasValue)
				{
					NetworkSerializer.AddQuaternion(bytes, ForcedRotation.Value);
				}
				break;
			case RecordType.TurretRotation:
				NetworkSerializer.AddUShort(bytes, Id);
				NetworkSerializer.AddUShort(bytes, TargetId);
				break;
			case RecordType.StatusCondition:
				NetworkSerializer.AddUShort(bytes, Id);
				NetworkSerializer.AddString(bytes, Text);
				NetworkSerializer.AddVector3(bytes, Position);
				break;
			case RecordType.Despawn:
				NetworkSerializer.AddUShort(bytes, Id);
				break;
			case RecordType.CaptureState:
				NetworkSerializer.AddInt(bytes, Number);
				break;
			case RecordType.DeckStatus:
				// The length must stay within 255 for ReadBytes to read the same count back.
				NetworkSerializer.AddByte(bytes, (byte)Indices.Length);
				foreach (var index in Indices)
				{
					NetworkSerializer.AddInt(bytes, index);
				}
				NetworkSerializer.AddInt(bytes, Number);
				break;
		}
	}
}
