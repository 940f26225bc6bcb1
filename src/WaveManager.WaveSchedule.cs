using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public partial class WaveManager : IInitializable
{
    [Inject]
    private StartBattleSignal StartBattleSignal;

    private int _waveIndex;

    /// <summary>
    /// From the start of the battle until the match ends, a wave every SpawnInterval seconds while fewer than kUnitCap
    /// spawned units live: the wave rows in turn, for each team this peer spawns for (both in single player, else its
    /// own), round the team's wave spawn points.
    /// </summary>
    public void Initialize()
    {
        StartBattleSignal.AsObservable
            .SelectMany(_ => TimerManager.ObserveAfter(SpawnInterval).Repeat())
            .TakeUntil(BattleGameState.ObserveMatchEnded())
            .Where(_ => WaveDataTable.Count > 0 && _spawnedUnitCount < kUnitCap)
            .Subscribe(_ => SpawnWave(WaveDataTable.OrderBy(kvp => kvp.Key).ElementAt(_waveIndex++ % WaveDataTable.Count).Value))
            .AddTo(SpawnPoints);
    }

    private void SpawnWave(WaveData wave)
    {
        var teams = CurrentMatchParameters.SinglePlayer ? new[] { Team.TeamA, Team.TeamB } : new[] { BattleGameState.LocalTeam };
        foreach (var team in teams)
        {
            var factionId = BattleGameState.FactionForTeam(team);
            var spawnPoints = SpawnPoints.Find(team + "/Waves").Cast<Transform>().Select(point => new UniRx.Tuple<Vector3, Quaternion>(point.position, point.rotation)).ToList();
            SpawnUnits(null, team, wave.spawnTypes.Select(spawnType => UnitIdForFactionAndSpawnType(factionId, spawnType)), spawnPoints, 0f);
        }
    }

    /// <summary>
    /// A flying unit pairs with the faction's air creep, any other with its infantry.
    /// </summary>
    private static SpawnType UnitTypeToSpawnType(UnitType unitType)
    {
        return unitType == UnitType.Air ? SpawnType.Air : SpawnType.Infantry;
    }
}
