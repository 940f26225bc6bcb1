using System.Collections.Generic;

/// <summary>
/// Waves by id, from DataFiles/waveData.json.
/// </summary>
public class WaveDataTable : Dictionary<string, WaveData>
{
}
