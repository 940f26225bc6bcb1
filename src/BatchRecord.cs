using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One change in a batch. Which fields are written depends on the record type; ids are the raw
/// ushort form of a UniqueIdentifier, and 0 stands for no entity.
/// </summary>
public class BatchRecord : IDataBlob
{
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
	public float Health;
	/// <summary>
	/// sendPinata, knockbackOn or addOrRemove.
	/// </summary>
	public bool Flag;
	/// <summary>
	/// isByDamage or rotationInstant.
	/// </summary>
	public bool Flag2;
	public Vector3? Waypoint;
	public Quaternion? ForcedRotation;
	public int[] Indices;

	public int ReadBytes(INetworkSerializer NetworkSerializer, List<Byte> bytes, int counter)
	{
		var i = NetworkSerializer.ReadEnum(bytes, counter, ref Type);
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
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadFloat32(bytes, i, ref Health);
				i = NetworkSerializer.ReadBool(bytes, i, ref Flag);
				return NetworkSerializer.ReadBool(bytes, i, ref Flag2);
			case RecordType.Ability:
				i = NetworkSerializer.ReadUShort(bytes, i, ref Id);
				i = NetworkSerializer.ReadString(bytes, i, ref AbilityId);
				return NetworkSerializer.ReadUShort(bytes, i, ref TargetId);
			case RecordType.Waypoint:
				var hasWaypoint = false;
				var hasForcedRotation = false;
				i = NetworkSerializer.ReadInt(bytes, i, ref Number);
				i = NetworkSerializer.ReadBool(bytes, i, ref hasWaypoint);
				if (hasWaypoint)
				{
					i = NetworkSerializer.ReadVector3(bytes, i, ref Waypoint);
				}
				i = NetworkSerializer.ReadBool(bytes, i, ref Flag);
				i = NetworkSerializer.ReadBool(bytes, i, ref Flag2);
				i = NetworkSerializer.ReadUShort(bytes, i, ref TargetId);
				i = NetworkSerializer.ReadBool(bytes, i, ref hasForcedRotation);
				if (hasForcedRotation)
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
				i = NetworkSerializer.ReadBool(bytes, i, ref Flag);
				i = NetworkSerializer.ReadString(bytes, i, ref Text);
				return NetworkSerializer.ReadVector3(bytes, i, ref Position);
			case RecordType.Despawn:
				return NetworkSerializer.ReadUShort(bytes, i, ref Id);
			case RecordType.CaptureState:
				return NetworkSerializer.ReadInt(bytes, i, ref Number);
			case RecordType.DeckStatus:
				byte count = 0;
				i = NetworkSerializer.ReadByte(bytes, i, ref count);
				Indices = new int[count];
				for (var n = 0; n < count; n++)
				{
					i = NetworkSerializer.ReadInt(bytes, i, ref Indices[n]);
				}
				return NetworkSerializer.ReadInt(bytes, i, ref Number);
			default:
				return i;
		}
	}

	public void WriteBytes(INetworkSerializer NetworkSerializer, List<Byte> bytes)
	{
		NetworkSerializer.AddEnum(bytes, Type);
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
				NetworkSerializer.AddFloat32(bytes, Health);
				NetworkSerializer.AddBool(bytes, Flag);
				NetworkSerializer.AddBool(bytes, Flag2);
				break;
			case RecordType.Ability:
				NetworkSerializer.AddUShort(bytes, Id);
				NetworkSerializer.AddString(bytes, AbilityId);
				NetworkSerializer.AddUShort(bytes, TargetId);
				break;
			case RecordType.Waypoint:
				NetworkSerializer.AddInt(bytes, Number);
				NetworkSerializer.AddBool(bytes, Waypoint.HasValue);
				if (Waypoint.HasValue)
				{
					NetworkSerializer.AddVector3(bytes, Waypoint.Value);
				}
				NetworkSerializer.AddBool(bytes, Flag);
				NetworkSerializer.AddBool(bytes, Flag2);
				NetworkSerializer.AddUShort(bytes, TargetId);
				NetworkSerializer.AddBool(bytes, ForcedRotation.HasValue);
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
				NetworkSerializer.AddBool(bytes, Flag);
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
