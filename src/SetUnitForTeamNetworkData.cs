/*
 * Assigns a unit of one of four kinds to a team. The unit type, the id and the team are always
 * sent. A map side is added only for gates, so both methods branch on UnitType.
 */
using System.Collections.Generic;

public class SetUnitForTeamNetworkData : INetworkData
{
    public enum EUnitType
    {
        Core,
        Gate,
        Hero,
        WorldActor
    }

    public EUnitType UnitType;
    public ushort UnitId;
    public Team Team;
    public MapSide.ServerSide ServerSide;

    public override string ToString()
    {
        return "{" +
            "  \"UnitType\": \"" + UnitType + "\"," +
            "  \"Team\": \"" + Team + "\"," +
            "  \"UnitId\": \"" + UnitId + "\"," +
            "  \"ServerSide\": \"" + ServerSide + " }";
    }

    public byte[] ToBytes( INetworkSerializer NetworkSerializer )
    {
        var bytes = new List<byte>();

        NetworkSerializer.AddEnum(bytes, UnitType);
        NetworkSerializer.AddUShort(bytes, UnitId);
        NetworkSerializer.AddEnum(bytes, Team);
        // The reader checks the already decoded UnitType for the same condition, so the two
        // branches must stay identical.
        if ( UnitType == EUnitType.Gate ) 
        {
            NetworkSerializer.AddEnum(bytes, ServerSide);
        }

        return bytes.ToArray();
    }

    // Generic deserialization
    public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes)
    {

        var dataBytes = new List<byte>(bytes);

        var i = 0;

        i = NetworkSerializer.ReadEnum(dataBytes, i, ref UnitType);
        i = NetworkSerializer.ReadUShort(dataBytes, i, ref UnitId);
        i = NetworkSerializer.ReadEnum(dataBytes, i, ref Team);
        // For any non-gate unit, ServerSide is not read and keeps its previous value.
        if ( UnitType == EUnitType.Gate ) 
        {
            NetworkSerializer.ReadEnum(dataBytes, i, ref ServerSide);
        }

        return this;
    }
}
