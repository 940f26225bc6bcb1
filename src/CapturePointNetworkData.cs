/*
 * Carries one of three capture point messages. The MessageType is written first and picks which
 * payload follows: a progress int, a capture state with a buff type, or a team. Reading uses the
 * same switch, so writer and reader must agree on the message type before any payload bytes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CapturePointNetworkData : INetworkData
{
    public enum EMessageType
    {
        SetProgress,
        SetCaptureState,
        EnableMoveEffects
    }

    public EMessageType MessageType;

    // The progress being set
    public int Progress;

    // The state of the cp being set
    public CapturePointController.CaptureType CaptureState;
    public CapturePointController.BuffType BuffType;

    public Team Team;

    // The CP we're working with
    public static CapturePointController CPC { get; set; }

    // Generic serialization
    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();
        NetworkSerializer.AddEnum(bytes, MessageType);
        // Only the fields that belong to the chosen message type are written. Any other
        // MessageType value produces the type byte alone.
        if (MessageType == EMessageType.SetProgress)
        {
            NetworkSerializer.AddInt(bytes, Progress);
        }
        else if (MessageType == EMessageType.SetCaptureState)
        {
            NetworkSerializer.AddEnum(bytes, CaptureState);
            NetworkSerializer.AddEnum(bytes, BuffType);
        }
        else if (MessageType == EMessageType.EnableMoveEffects)
        {
            NetworkSerializer.AddEnum(bytes, Team);
        }

        return bytes.ToArray();
    }

    // Generic deserialization
    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {
        var dataBytes = new List<byte>(bytes);

        var i = 0;

        // FromBytes fills this instance in place. Fields that do not belong to the decoded message
        // type keep whatever value they held before.
        i = NetworkSerializer.ReadEnum(dataBytes, i, ref MessageType);
        if (MessageType == EMessageType.SetProgress)
        {
            i = NetworkSerializer.ReadInt(dataBytes, i, ref Progress);
        }
        else if (MessageType == EMessageType.SetCaptureState)
        {
            i = NetworkSerializer.ReadEnum(dataBytes, i, ref CaptureState);
            i = NetworkSerializer.ReadEnum(dataBytes, i, ref BuffType);
        }
        else if (MessageType == EMessageType.EnableMoveEffects)
        {
            i = NetworkSerializer.ReadEnum(dataBytes, i, ref Team);
        }
        return this;
    }
}
