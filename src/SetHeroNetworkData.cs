/*
 * Sends which hero a team picked. The team enum is written first, then the hero id string, and
 * they are read back in that same order.
 */
using System.Collections.Generic;

public class SetHeroNetworkData : INetworkData
{
    public Team Team;
    public string HeroId;

    public override string ToString()
    {
        return "{" +
            "  \"Team\": \"" + Team + "\"," +
            "  \"HeroId\": \"" + HeroId + " }";
    }

    public byte[] ToBytes(INetworkSerializer NetworkSerializer)
    {
        var bytes = new List<byte>();

        NetworkSerializer.AddEnum(bytes, Team);
        NetworkSerializer.AddString(bytes, HeroId);

        return bytes.ToArray();
    }

    // Generic deserialization
    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {

        var dataBytes = new List<byte>(bytes);

        var i = 0;

        // Decoding fills this instance in place and returns it.
        i = NetworkSerializer.ReadEnum(dataBytes, i, ref Team);
        i = NetworkSerializer.ReadString(dataBytes, i, ref HeroId);

        return this;
    }
}
