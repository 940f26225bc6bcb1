/*
 * Sends a status condition id together with the location it came from. The string is written first
 * and the vector second, and they are read back in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatusConditionNetworkData : INetworkData
{
    // The state's identifier
    public string StatusConditionId;

    // The locations the state is originating from
    public Vector3 OriginatingLocation;

    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();

        NetworkSerializer.AddString(bytes, StatusConditionId);
        NetworkSerializer.AddVector3(bytes, OriginatingLocation);

        return bytes.ToArray();
    }

    // Generic deserialization
    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {

        var dataBytes = new List<byte>(bytes);

        var i = 0;

        // Decoding fills this instance in place and returns it.
        i = NetworkSerializer.ReadString(dataBytes, i, ref StatusConditionId);
        i = NetworkSerializer.ReadVector3(dataBytes, i, ref OriginatingLocation);

        return this;
    }
}
