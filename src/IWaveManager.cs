using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns units for a team, a list of them round a list of spawn points or one at a place.
/// </summary>
public interface IWaveManager
{
	void SpawnUnits(IGameUnit caster, Team team, IEnumerable<string> unitIds, List<UniRx.Tuple<Vector3, Quaternion>> spawnPointList, float deployTime);
	void SpawnUnit(string unitId, Team team, Vector3 position, Quaternion rotation, float deployTimeOverride, float statMultiplierOverride = 1f);
}
