/// <summary>
/// Entity op codes named by their users; SpawnTurret is Entity's structure message.
/// </summary>
public static class UnitNetworkMessageTypes
{
	public const int SpawnTurret = 5;
}
