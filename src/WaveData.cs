using System.Collections.Generic;

/// <summary>
/// Creep wave row: the kinds of creep a team sends in one wave, each the team's faction's creep of that kind.
/// </summary>
public class WaveData
{
    public List<SpawnType> spawnTypes;
}
