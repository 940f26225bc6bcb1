/*
 * Spawns battle units and tracks how many are alive. SpawnUnits deals unit ids round-robin over
 * the spawn points and hands each one to SpawnUnit. SpawnUnit takes one of two paths. For
 * non-structure units in a multiplayer match, it records the spawn with the batch manager,
 * instantiates the prefab locally and initializes the entity for the local team. Otherwise it
 * requests an instantiation from the entity manager. Both paths may rescale stats, then increment
 * the live count and keep a despawn subscription keyed by unit identifier that decrements the
 * count and removes its own entry. Dispose zeroes the count and drops every such subscription.
 */
using UnityEngine;
using UniRx;
using Zenject;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class WaveManager: IWaveManager, IDisposable
{
    #region Zenject injection
    
    [Inject]
    private ITimerManager          TimerManager;
    [Inject]
    private IUnityObjectManager    UnityObjectManager;
    [Inject]
    private IDataTableManager      DataTableManager;
    [Inject]
    private IEntityManager EntityManager;
    [Inject]
    private IDesignDataManager     DesignDataManager;
    [Inject]
    private IBattleGameState       BattleGameState;
    [Inject]
    private IBattleNavigation      BattleNavigation;
    [Inject]
    private IQuadCollisionManager  QuadCollisionManager;
    [Inject]
    private IBattleState BattleState;
    [Inject]
    private IBatchManager BatchManager;  
    [Inject]
    private IResourceManager ResourceManager;
    [Inject]
    private CurrentMatchParameters  CurrentMatchParameters;
    [Inject(Id="SpawnPoints")]
    private Transform               SpawnPoints;
    #endregion
    
    private int _spawnedUnitCount;
    private int? _spawnInterval;
    const int kUnitCap = 100;

    /// <summary>
    /// Holds one subscription per living spawned unit, keyed by its identifier. Entries are added
    /// on spawn and removed when that unit despawns.
    /// </summary>
    private readonly Dictionary<UniqueIdentifier, IDisposable> _despawnDisposables = new Dictionary<UniqueIdentifier, IDisposable>();

    /// <summary>
    /// Spawns a wave of units around a ring based on the individual global position markers for each spawning point and the number of units to be spawned.
    /// This now also handles the instantiation of the unit.
    /// </summary>
    /// <param name="caster">The unit that is spawning this wave, typically the temple.</param>
    /// <param name="unitIds">The IDs of the units used for lookup in the UnitDataTable.</param>
    /// <param name="spawnPointList">The list of wave spawning position markers.</param>
    public void SpawnUnits(IGameUnit caster, Team team, IEnumerable<string> unitIds, List<UniRx.Tuple<Vector3, Quaternion>> spawnPointList, float deployTime)
    {
        // An empty list would make the index lookup below fail, so the whole wave is skipped with
        // an error.
        if (spawnPointList.Count == 0)
        {
            Debug.LogError("No valid spawn points");
            return;
        }

        int spawnIndex = 0;
        
        foreach (var unitId in unitIds)
        {
            var tuple = spawnPointList[spawnIndex];
            
            SpawnUnit(unitId, team, tuple.Item1, tuple.Item2, deployTime);
            
            // Mathf.Repeat wraps the incremented index, so with 3 points the ids use points 0, 1,
            // 2, 0, 1 and so on.
            spawnIndex = (int)Mathf.Repeat(++spawnIndex, spawnPointList.Count);
        }
    }

    public void SpawnUnit(string unitId, Team team, Vector3 position, Quaternion rotation, float deployTime, float statMultiplier = 1f)
    {
        UnitData unitData = UnitDataTable.GetValue(unitId);
        var unitPrefab = unitData.prefab;

        // Structures and every single-player spawn take the InstantiateNetwork branch; only
        // non-structure units in a multiplayer match take the local branch.
        bool networked = !CurrentMatchParameters.SinglePlayer && unitData.unitType != UnitType.Structure;

        if (networked)
        {
            // A fresh identifier is recorded with the batch manager and then assigned to the
            // entity, so the record and the instance share it.
            UniqueIdentifier identifier = new UniqueIdentifier();
            BatchManager.RecordUnitSpawn(identifier, unitId, position, rotation);
            var gameObject = ResourceManager.LoadAsset(unitPrefab) as GameObject;
            // The prefab must load and carry an Entity component; otherwise nothing is
            // instantiated.
            if(gameObject.IsNull() || gameObject.GetComponent<Entity>().IsNull())
            {
                Debug.LogError("Prefab not found!");
                return;
            }

            var go = UnityObjectManager.Instantiate(gameObject, position, rotation);
            Entity entity = go.GetComponent<Entity>();
            entity.Identifier = identifier;
            // This branch uses the local team for authority and in the initialization data; the
            // team argument is not read here.
            entity.AuthorityId = BattleState.AuthorityIdForTeam(BattleGameState.LocalTeam);
            
            entity.Initialize(new Dictionary<string, object>
            {
                {"unitId", unitId},
                {"team", BattleGameState.LocalTeam},
                {"deployTime", deployTime},
            });
            
            IGameUnit spawn = go.GetComponent<IGameUnit>();
            if (spawn != null)
            {
                // A tolerance of 0.01 around 1 treats a value like 1.005 as no change, so only
                // real multipliers such as 0.5 or 1.2 rescale stats.
                if(statMultiplier < .99f || statMultiplier > 1.01f)
                    (spawn as IActor).RescaleStats(statMultiplier);

                var unitIdentifier = entity.Identifier;

                AddSpawnedUnit();
                // Dictionary.Add throws on a repeated key, so each spawned unit must have its own
                // identifier.
                _despawnDisposables.Add(unitIdentifier, spawn.GetDespawnObservable().Subscribe(_ => 
                {
                    RemoveSpawnedUnit();
                    _despawnDisposables.Remove(unitIdentifier);
                }));
            }
        }
        else
        {
            // Counting and despawn tracking happen only once the returned observable emits the
            // entity, which uses the requested team's authority.
            EntityManager.InstantiateNetwork(unitPrefab, position, rotation, true, BattleState.AuthorityIdForTeam(team), new ActorNetworkData()
            {
                Team = team,
                UnitId = unitId,
                DeployTime = deployTime
            }).Subscribe(entity =>
            {
                IGameUnit spawn = entity.GetComponent<IGameUnit>();
                if (spawn != null)
                {
                    if(statMultiplier < .99f || statMultiplier > 1.01f)
                        (spawn as IActor).RescaleStats(statMultiplier);

                    var unitIdentifier = entity.Identifier;

                    AddSpawnedUnit();
                    _despawnDisposables.Add(unitIdentifier, spawn.GetDespawnObservable().Subscribe(_ => 
                    {
                        RemoveSpawnedUnit();
                        _despawnDisposables.Remove(unitIdentifier);
                    }));
                }
            });
        }
    }

    private FactionDataTable FactionDataTable
    {
        get
        { 
            // Each table property goes through DataTableManager's cache by file path on every
            // access.
            return DataTableManager.GetCachedTable<FactionDataTable>("DataFiles/factionData.json");
        }
    }
    
    private UnitDataTable UnitDataTable
    {
        get
        { 
            return DataTableManager.GetCachedTable<UnitDataTable>("DataFiles/unitData.json");
        }
    }
    
    private WaveDataTable WaveDataTable
    {
        get
        { 
            return DataTableManager.GetCachedTable<WaveDataTable>("DataFiles/waveData.json");
        }
    }
    
    private int SpawnInterval
    {
        // The design value is fetched on first access and stored in the nullable field; later
        // reads skip the lookup.
        get { return _spawnInterval.HasValue ? _spawnInterval.Value : (_spawnInterval = DesignDataManager.GetCachedValue<int>("WaveManager.SpawnInterval")).Value; }
    }
    
    private string UnitIdForFactionAndSpawnType(string factionId, SpawnType spawnType)
    {
        // Builds a map from spawn type to the faction's creep id and calls the chosen entry.
        // SpecialCompanion takes the unit type of the faction's special creep, converts it to a
        // spawn type and recurses with that type.
        var factionData = FactionDataTable.GetValue(factionId);
        
        return new Dictionary<SpawnType, Func<string>>
        {
            { SpawnType.Air,        () => 
            {
                return factionData.airCreep;
            }},
            { SpawnType.Armor,      () => 
            {
                return factionData.armorCreep;
            }},
            { SpawnType.Infantry,   () =>
            {
                return factionData.infantryCreep;
            }},
            { SpawnType.Special,    () =>
            {
                return factionData.specialCreep;
            }},
            { SpawnType.SpecialCompanion,    () =>
            {
                var id = factionData.specialCreep;
                var data  = UnitDataTable.GetValue(id);
                var type = data.unitType;
                var companionType = UnitTypeToSpawnType(type);
                return UnitIdForFactionAndSpawnType(factionId, companionType);
            }}            
        }.GetValue(spawnType)();
    }

    private void AddSpawnedUnit()
    {
        ++_spawnedUnitCount;
    }

    private void RemoveSpawnedUnit()
    {
        --_spawnedUnitCount;
    }
    
    public void Dispose()
    {
        // Disposing the subscriptions below stops later despawn callbacks, so this zeroed count is
        // not decremented afterwards.
        _spawnedUnitCount = 0;

        foreach (var kvp in _despawnDisposables)
        {
            var disposable = kvp.Value;
            disposable.Dispose();
        }

        // Entries are cleared after the loop rather than removed inside it, because changing a
        // Dictionary while enumerating it throws.
        _despawnDisposables.Clear();
    }
}
