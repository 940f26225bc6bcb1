/*
 * Sends a single unit id as a ushort. This is the smallest payload among these records.
 */
using UnityEngine;
using System.Collections.Generic;

public class StructureNetworkData : INetworkData
{
    // The UniqueIdentifier of the Actor whose States is being requested
    public ushort UnitId;

    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();

        NetworkSerializer.AddUShort(bytes, UnitId);

        return bytes.ToArray();
    }

    // Generic deserialization
    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {
        var dataBytes = new List<byte>(bytes);

        var i = 0;

        // The id is the only value, read from the start of the bytes.
        i = NetworkSerializer.ReadUShort(dataBytes, i, ref UnitId);

        return this;
    }
}
