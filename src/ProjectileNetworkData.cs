/*
 * Carries a projectile's data across the network in a fixed layout. Every field is always written,
 * in declaration order, with no flags or optional parts. FromBytes reads the same sequence back
 * into this instance, so adding or reordering a field means changing both methods in the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileNetworkData : INetworkData
{
    public Team Team;
    // The Ability identifier
    public string AbilityId;
    // The unit identifier
    public string UnitId;

    // The ActorIds
    public ushort CasterId;
    public ushort TargetId;
    public Hotspot TargetHotspot;

    public float OutgoingDamageMultiplier;
    public float OutgoingDamageAdder = 0;

    // locations
    public Vector3 TargetHotspotLocation;
    public Vector3 TargetLocation;

    /// <summary>
    /// Builds a JSON-like text of every field for logging.
    /// </summary>
    public override string ToString()
    {
        return "{" +
            "  \"Team\": \"" + Team + "\"," +
            "  \"AbilityID\": \"" + AbilityId + "\"," +
            "  \"UnitId\": \"" + UnitId + "\"," +
            "  \"CasterId\": " + CasterId + "," +
            "  \"TargetId\": " + TargetId + "," +
            "  \"Hotspot\": \"" + TargetHotspot + "\"," +
            "  \"OutgoingDamageMultiplier\": " + OutgoingDamageMultiplier + "," +
            "  \"OutgoingDamageAdder\": " + OutgoingDamageAdder + "," +
            "  \"TargetHotspotLocation\": " + VectorString(TargetHotspotLocation) + "," +
            "  \"TargetLocation\": " + VectorString(TargetLocation) + " }";
    }
    string VectorString(Vector3 v)
    {
        return string.Format("{{ \"x\": {0}, \"y\": {1}, \"z\": {2} }}", v.x, v.y, v.z);
    }

    /// <summary>
    /// The order here is the wire format: team, ability and unit ids, caster and target ids,
    /// hotspot, multiplier, adder, then the two locations.
    /// </summary>
    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();

        NetworkSerializer.AddEnum(bytes, Team);
        NetworkSerializer.AddString(bytes, AbilityId);
        NetworkSerializer.AddString(bytes, UnitId);
        NetworkSerializer.AddUShort(bytes, CasterId);
        NetworkSerializer.AddUShort(bytes, TargetId);
        NetworkSerializer.AddEnum(bytes, TargetHotspot);
        NetworkSerializer.AddFloat(bytes, OutgoingDamageMultiplier);
        NetworkSerializer.AddFloat(bytes, OutgoingDamageAdder);
        NetworkSerializer.AddVector3(bytes, TargetHotspotLocation);
        NetworkSerializer.AddVector3(bytes, TargetLocation);

        return bytes.ToArray();
    }

    /// <summary>
    /// Overwrites every field of this instance in the same order ToBytes wrote them, then returns
    /// this instance.
    /// </summary>
    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {
        var dataBytes = new List<byte>(bytes);

        var i = 0;

        i = NetworkSerializer.ReadEnum(dataBytes, i, ref Team);
        i = NetworkSerializer.ReadString(dataBytes, i, ref AbilityId);
        i = NetworkSerializer.ReadString(dataBytes, i, ref UnitId);
        i = NetworkSerializer.ReadUShort(dataBytes, i, ref CasterId);
        i = NetworkSerializer.ReadUShort(dataBytes, i, ref TargetId);
        i = NetworkSerializer.ReadEnum(dataBytes, i, ref TargetHotspot);
        i = NetworkSerializer.ReadFloat(dataBytes, i, ref OutgoingDamageMultiplier);
        i = NetworkSerializer.ReadFloat(dataBytes, i, ref OutgoingDamageAdder);
        i = NetworkSerializer.ReadVector3(dataBytes, i, ref TargetHotspotLocation);
        i = NetworkSerializer.ReadVector3(dataBytes, i, ref TargetLocation);

        return this;
    }
}
