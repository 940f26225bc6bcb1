public partial class WaveManager
{
    /// <summary>
    /// A flying unit pairs with the faction's air creep, any other with its infantry.
    /// </summary>
    private static SpawnType UnitTypeToSpawnType(UnitType unitType)
    {
        return unitType == UnitType.Air ? SpawnType.Air : SpawnType.Infantry;
    }
}
