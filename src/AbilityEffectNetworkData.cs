/*
 * Carries one ability effect across the network and packs it compactly. ToBytes writes a single
 * flag byte first, then the fixed fields, then up to four optional floats. The flag byte holds the
 * two boolean options, one presence bit per optional float, and the Team in its top two bits.
 * FromBytes reads the flag byte first, uses it to decide which floats follow, and fills this
 * instance in place. The read order must match the write order exactly.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityEffectNetworkData : INetworkData
{
    public Team Team;
    public string AbilityID;
    public byte EffectIndex;

    public ushort CasterId;
    public ushort TargetId;

    /// <summary>
    /// The default of 1 matters. ToBytes omits a multiplier that is close to 1, and FromBytes then
    /// restores exactly 1.0, so an unsent multiplier always means "no scaling".
    /// </summary>
    public float OutgoingDamageMultiplier = 1.0f;
    public float OutgoingDamageAdder = 0;
    public float DeployTime = 0;
    public float EffectDuration = 0;

    public bool IgnoreSpawnBlock;
    public bool DestroyOnCasterMove;

    // locations
    public Vector3 CasterHotspotLocation;
    public Vector3 TargetHotspotLocation;
    public Vector3 TargetLocation;

    /// <summary>
    /// Bits 0 to 5 of the flag byte are the flags below. Bits 6 and 7 are left free for the Team
    /// value.
    /// </summary>
    const int kFlag_IgnoreSpawnBlock = (1 << 0);
    const int KFlag_DestroyOnCasterMove = (1 << 1);
    const int kFlag_HasOutgoingDamageMultiplier = (1 << 2);
    const int kFlag_HasOutgoingDamageAdder = (1 << 3);
    const int kFlag_HasDeployTime = (1 << 4);
    const int kFlag_HasEffectDuration = (1 << 5);

    const int kShift_Team = 6;

    /// <summary>
    /// Equals 0xC0, so it isolates the two Team bits of the flag byte.
    /// </summary>
    const int kMask_Team = (0x3 << kShift_Team);

    /// <summary>
    /// Builds a JSON-like text of every field for logging. Number formatting follows the default
    /// float ToString.
    /// </summary>
    public override string ToString()
    {
        return "{" +
            "  \"Team\": \"" + Team + "\"," +
            "  \"AbilityID\": \"" + AbilityID + "\"," +
            "  \"EffectIndex\": " + EffectIndex + "," +
            "  \"CasterId\": " + CasterId + "," +
            "  \"TargetId\": " + TargetId + "," +
            "  \"OutgoingDamageMultiplier\": " + OutgoingDamageMultiplier + "," +
            "  \"OutgoingDamageAdder\": " + OutgoingDamageAdder + "," +
            "  \"DeployTime\": " + DeployTime + "," +
            "  \"EffectDuration\": " + EffectDuration + "," +
            "  \"IgnoreSpawnBlock\": " + BoolString(IgnoreSpawnBlock) + "," +
            "  \"DestroyOnCasterMove\": " + BoolString(DestroyOnCasterMove) + "," +
            "  \"CasterHotspotLocation\": " + VectorString(CasterHotspotLocation) + "," +
            "  \"TargetHotspotLocation\": " + VectorString(TargetHotspotLocation) + "," +
            "  \"TargetLocation\": " + VectorString(TargetLocation) + " }";
    }
    /// <summary>
    /// Formats a vector as a small JSON-like object with x, y and z keys.
    /// </summary>
    string VectorString(Vector3 v)
    {
        return string.Format("{{ \"x\": {0}, \"y\": {1}, \"z\": {2} }}", v.x, v.y, v.z);
    }
    string BoolString(bool b)
    {
        return b ? "true" : "false";
    }

    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();

        byte flags = 0;
        // A value within 0.001 of its default counts as unset and costs no bytes. For example, a
        // multiplier of 1.0005 is not sent and arrives as 1.0, while 1.5 is sent as a float.
        var hasOutGoingDamageMultiplier = OutgoingDamageMultiplier < 0.999f || OutgoingDamageMultiplier > 1.001f;
        var hasOutGoingDamageAdder = OutgoingDamageAdder < -0.001f || OutgoingDamageAdder > 0.001f;
        var hasDeployTime = DeployTime < -0.001f || DeployTime > 0.001;
        var hasEffectDuration = EffectDuration < -0.001f || EffectDuration > 0.001;

        flags |= (byte)(IgnoreSpawnBlock ? kFlag_IgnoreSpawnBlock : 0);
        flags |= (byte)(DestroyOnCasterMove ? KFlag_DestroyOnCasterMove : 0);
        flags |= (byte)(hasOutGoingDamageMultiplier ? kFlag_HasOutgoingDamageMultiplier : 0);
        flags |= (byte)(hasOutGoingDamageAdder ? kFlag_HasOutgoingDamageAdder : 0);
        flags |= (byte)(hasDeployTime ? kFlag_HasDeployTime : 0);
        flags |= (byte)(hasEffectDuration ? kFlag_HasEffectDuration : 0);
        // Team is shifted into bits 6 and 7. The int result is cast to byte, so only Team values 0
        // to 3 survive the round trip. For example, Team value 2 with IgnoreSpawnBlock set and a
        // multiplier of 1.5 gives 0x80 | 0x01 | 0x04 = 0x85.
        flags |= (byte)((byte)Team << kShift_Team);

        // The flag byte must come first because the reader needs it before it knows which optional
        // floats are present.
        NetworkSerializer.AddByte(bytes, flags);
        NetworkSerializer.AddString(bytes, AbilityID);
        NetworkSerializer.AddByte(bytes, EffectIndex);
        NetworkSerializer.AddUShort(bytes, CasterId);
        NetworkSerializer.AddUShort(bytes, TargetId);
        NetworkSerializer.AddVector3(bytes, CasterHotspotLocation);
        NetworkSerializer.AddVector3(bytes, TargetHotspotLocation);
        NetworkSerializer.AddVector3(bytes, TargetLocation);
        // The optional floats follow the vectors in a fixed order: multiplier, adder, deploy time,
        // duration. Each is written only when its presence bit was set above.
        if (hasOutGoingDamageMultiplier)
        {
            NetworkSerializer.AddFloat(bytes, OutgoingDamageMultiplier);
        }
        if (hasOutGoingDamageAdder)
        {
            NetworkSerializer.AddFloat(bytes, OutgoingDamageAdder);
        }
        if (hasDeployTime)
        {
            NetworkSerializer.AddFloat(bytes, DeployTime);
        }
        if (hasEffectDuration)
        {
            NetworkSerializer.AddFloat(bytes, EffectDuration);
        }

        return bytes.ToArray();
    }

    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {
        var dataBytes = new List<byte>(bytes);

        var i = 0;

        byte flags = 0;
        i = NetworkSerializer.ReadByte(dataBytes, i, ref flags);
        IgnoreSpawnBlock = (flags & kFlag_IgnoreSpawnBlock) != 0;
        DestroyOnCasterMove = (flags & KFlag_DestroyOnCasterMove) != 0;

        var hasOutGoingDamageMultiplier = (flags & kFlag_HasOutgoingDamageMultiplier) != 0;
        var hasOutGoingDamageAdder = (flags & kFlag_HasOutgoingDamageAdder) != 0;
        var hasDeployTime = (flags & kFlag_HasDeployTime) != 0;
        var hasEffectDuration = (flags & kFlag_HasEffectDuration) != 0;

        // Reverses the packing. For 0x85, masking with 0xC0 gives 0x80, and shifting right by 6
        // gives Team value 2.
        Team = (Team)((flags & kMask_Team) >> kShift_Team);

        i = NetworkSerializer.ReadString(dataBytes, i, ref AbilityID);
        i = NetworkSerializer.ReadByte(dataBytes, i, ref EffectIndex);
        i = NetworkSerializer.ReadUShort(dataBytes, i, ref CasterId);
        i = NetworkSerializer.ReadUShort(dataBytes, i, ref TargetId);
        i = NetworkSerializer.ReadVector3(dataBytes, i, ref CasterHotspotLocation);
        i = NetworkSerializer.ReadVector3(dataBytes, i, ref TargetHotspotLocation);
        i = NetworkSerializer.ReadVector3(dataBytes, i, ref TargetLocation);
        // When a value is absent, its field is reset to the default. An instance reused for
        // decoding therefore never keeps a value from an earlier message.
        if (hasOutGoingDamageMultiplier)
        {
            i = NetworkSerializer.ReadFloat(dataBytes, i, ref OutgoingDamageMultiplier);
        }
        else
        {
            OutgoingDamageMultiplier = 1.0F;
        }
        if (hasOutGoingDamageAdder)
        {
            i = NetworkSerializer.ReadFloat(dataBytes, i, ref OutgoingDamageAdder);
        }
        else
        {
            OutgoingDamageAdder = 0.0F;
        }
        if (hasDeployTime)
        {
            i = NetworkSerializer.ReadFloat(dataBytes, i, ref DeployTime);
        }
        else
        {
            DeployTime = 0.0F;
        }
        if (hasEffectDuration)
        {
            i = NetworkSerializer.ReadFloat(dataBytes, i, ref EffectDuration);
        }
        else
        {
            EffectDuration = 0.0F;
        }

        // Returns this same instance, now overwritten with the decoded values.
        return this;
    }
}
