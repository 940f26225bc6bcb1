/*
 * Builds two-way maps between string ids and small ushort hashes for abilities, status conditions,
 * units, projectiles and prefabs, read from the cached JSON data tables when Zenject injects the
 * object. Each hash is a running counter in table enumeration order, so the numbers depend on that
 * order. Prefab hashes are shared across sources: two fixed prefabs come first, then new prefab
 * paths from abilities, status conditions, units, projectiles and faction scenes, each path once.
 * The last two passes link each unit and projectile hash to its prefab hash in both directions.
 */
using System.Collections.Generic;
using Zenject;
using UnityEngine;

public class HashManager
{
    
    // Table
    private AbilityDataTable _abilityDataTable;
    private StatusConditionDataTable _scDataTable;
    private UnitDataTable _unitDataTable;
    private ProjectileDataTable _projectileDataTable;
    private FactionDataTable _factionDataTable;

    [Inject]
    private IDataTableManager DataTableManager;

    // Abilities
    public readonly Dictionary<ushort, string> abilityHashToId = new Dictionary<ushort, string>();
    public readonly Dictionary<string, ushort> abilityIdToHash = new Dictionary<string, ushort>();

    // StatusConditions
    public readonly Dictionary<ushort, string> scHashToId = new Dictionary<ushort, string>();
    public readonly Dictionary<string, ushort> scIdToHash = new Dictionary<string, ushort>();

    // Prefabs (From abilities, status conditions, units, projectiles)
    public readonly Dictionary<ushort, string> prefabHashToId = new Dictionary<ushort, string>();
    public readonly Dictionary<string, ushort> prefabIdToHash = new Dictionary<string, ushort>();

    // Units
    public readonly Dictionary<ushort, string> unitHashToId = new Dictionary<ushort, string>();
    public readonly Dictionary<string, ushort> unitIdToHash = new Dictionary<string, ushort>();

    // Projectiles
    public readonly Dictionary<ushort, string> projectileHashToId = new Dictionary<ushort, string>();
    public readonly Dictionary<string, ushort> projectileIdToHash = new Dictionary<string, ushort>();
    
    
    // unitHash -> prefabHash
    public readonly Dictionary<ushort, ushort> unitHashToPrefabHash = new Dictionary<ushort, ushort>();
    /// <summary>
    /// These reverse maps keep only the first unit or projectile seen for each prefab hash; later
    /// ones sharing that prefab are skipped.
    /// </summary>
    public readonly Dictionary<ushort, ushort> prefabHashToUnitHash = new Dictionary<ushort, ushort>();
    
    public readonly Dictionary<ushort, ushort> projectileHashToPrefabHash = new Dictionary<ushort, ushort>();
    public readonly Dictionary<ushort, ushort> prefabHashToProjectileHash = new Dictionary<ushort, ushort>();

    /// <summary>
    /// Clears every map first so a repeat run rebuilds from scratch instead of hitting duplicate
    /// keys in Add.
    /// </summary>
    private void InitTables()
    {
        // Clear
        abilityHashToId.Clear();
        abilityIdToHash.Clear();
        scHashToId.Clear();
        scIdToHash.Clear();
        prefabHashToId.Clear();
        prefabIdToHash.Clear();
        unitHashToId.Clear();
        unitIdToHash.Clear();
        projectileHashToId.Clear();
        projectileIdToHash.Clear();
        unitHashToPrefabHash.Clear();
        prefabHashToUnitHash.Clear();
        projectileHashToPrefabHash.Clear();
        prefabHashToProjectileHash.Clear();
        
        // Read Tables
        _abilityDataTable = DataTableManager.GetCachedTable<AbilityDataTable>("DataFiles/abilityData.json");

        // Abilities -> Hash
        ushort abilityHashCounter = 0;
        // Ability hashes start at 0: the first ability enumerated gets 0, the next 1, and so on.
        foreach (var kvp in _abilityDataTable)
        {
            var abilityId = kvp.Key;
            var abilityHash = abilityHashCounter++;
            abilityHashToId.Add(abilityHash, abilityId);
            abilityIdToHash.Add(abilityId, abilityHash);
        }

        _scDataTable = DataTableManager.GetCachedTable<StatusConditionDataTable>("DataFiles/statusConditionData.json");

        // Status Condition -> Hash
        ushort scHashCounter = 0;
        // Status condition hashes also start at 0, apart from the ability numbering, so the same
        // number can name both an ability and a status condition.
        foreach (var kvp in _scDataTable)
        {
            var scId = kvp.Key;
            var scHash = scHashCounter++;
            scHashToId.Add(scHash, scId);
            scIdToHash.Add(scId, scHash);
        }

       
        
        _unitDataTable = DataTableManager.GetCachedTable<UnitDataTable>("DataFiles/unitData.json");
        _projectileDataTable = DataTableManager.GetCachedTable<ProjectileDataTable>("DataFiles/projectileData.json");
        _factionDataTable = DataTableManager.GetCachedTable<FactionDataTable>("DataFiles/factionData.json");
        
        // Prefab hashes start at 1: the two fixed prefabs below take 1 and 2, so the first content
        // prefab gets 3.
        ushort prefabHashCounter = 1;
        ushort prefabHash = 1;
        
        
        // Add special prefabs, that cannot be changed
        prefabHash = prefabHashCounter++;
        prefabHashToId.Add(prefabHash, "Content/gen_prop_capture_prefab");
        prefabIdToHash.Add("Content/gen_prop_capture_prefab",prefabHash);
        prefabHash = prefabHashCounter++;
        prefabHashToId.Add(prefabHash, "Content/world_actor_prefab");
        prefabIdToHash.Add("Content/world_actor_prefab", prefabHash);

        // Abilities
        foreach (var kvp in _abilityDataTable)
        {
            var abilityData = kvp.Value;
            var abilityEffects = abilityData.abilityEffects;
            foreach (var abilityEffectData in abilityEffects)
            {
                var prefab = abilityEffectData.prefab;
                // Skips empty paths and paths already hashed, so a prefab used by several entries
                // keeps the hash from its first occurrence.
                if (!string.IsNullOrEmpty(prefab) && !prefabIdToHash.ContainsKey(prefab))
                {
                    prefabHash = prefabHashCounter++;
                    prefabHashToId.Add(prefabHash,prefab);
                    prefabIdToHash.Add(prefab,prefabHash);
                }
            }
        }

        // Status Conditions
        foreach (var kvp in _scDataTable)
        {
            var scData = kvp.Value;
            var statusConditionTypes = scData.statusConditionTypes;
            // A status condition can hold several types, each with its own prefabPath.
            foreach (var kvp2 in statusConditionTypes)
            {
                var statusConditionTypeData = kvp2.Value;
                var prefab = statusConditionTypeData.prefabPath;
                if (!string.IsNullOrEmpty(prefab) && !prefabIdToHash.ContainsKey(prefab))
                {
                    prefabHash = prefabHashCounter++;
                    prefabHashToId.Add(prefabHash,prefab);
                    prefabIdToHash.Add(prefab,prefabHash);
                }
            }
        }


        // Units
        
        foreach (var kvp in _unitDataTable)
        {
            var unitData = kvp.Value;
            var prefab = unitData.prefab;
            if (!string.IsNullOrEmpty(prefab) && !prefabIdToHash.ContainsKey(prefab))
            {
                prefabHash = prefabHashCounter++;
                prefabHashToId.Add(prefabHash,prefab);
                prefabIdToHash.Add(prefab,prefabHash);
            }
        }
        
        foreach (var kvp in _projectileDataTable)
        {
            var projectileData = kvp.Value;
            var prefab = projectileData.prefab;
            if (!string.IsNullOrEmpty(prefab) && !prefabIdToHash.ContainsKey(prefab))
            {
                prefabHash = prefabHashCounter++;
                prefabHashToId.Add(prefabHash,prefab);
                prefabIdToHash.Add(prefab,prefabHash);
            }
        }
        
        foreach (var kvp in _factionDataTable)
        {
            var fd = kvp.Value;
            var prefabScTop = fd.sceneTop;
            var prefabScBottom = fd.sceneBottom;
            // A faction's top and bottom scenes both get prefab hashes under the same empty and
            // duplicate rules.
            if (!string.IsNullOrEmpty(prefabScTop) && !prefabIdToHash.ContainsKey(prefabScTop))
            {
                prefabHash = prefabHashCounter++;
                prefabHashToId.Add(prefabHash,prefabScTop);
                prefabIdToHash.Add(prefabScTop,prefabHash);
            }
            if (!string.IsNullOrEmpty(prefabScBottom) && !prefabIdToHash.ContainsKey(prefabScBottom))
            {
                prefabHash = prefabHashCounter++;
                prefabHashToId.Add(prefabHash,prefabScBottom);
                prefabIdToHash.Add(prefabScBottom,prefabHash);
            }
        }

        // Create dictionaries for all unit data
        ushort unitHashCounter = 1;
        // Unit hashes start at 1, numbered apart from prefab hashes.
        foreach (var kvp in _unitDataTable)
        {
            var unitId = kvp.Key;
            var unitData = kvp.Value;
            var unitHash = unitHashCounter++;
            unitHashToId.Add(unitHash, unitId);
            unitIdToHash.Add(unitId, unitHash);
            
            // Requires each unit to have a non-empty prefab: the pass above hashed every non-empty
            // path, so the lookup finds it, while an empty or null path throws here.
            var prefabHashFromUnit = prefabIdToHash[unitData.prefab];
            if (!unitHashToPrefabHash.ContainsKey(unitHash))
            {
                unitHashToPrefabHash.Add(unitHash,prefabHashFromUnit);
            }

            if (!prefabHashToUnitHash.ContainsKey(prefabHashFromUnit))
            {
                prefabHashToUnitHash.Add(prefabHashFromUnit,unitHash);
            }
        }


        // Create dictionaries for all projectile data
        ushort projectileHashCounter = 1;
        foreach (var kvp in _projectileDataTable)
        {
            var projectileId = kvp.Key;
            var projectileData = kvp.Value;
            var projectileHash = projectileHashCounter++;
            projectileHashToId.Add(projectileHash, projectileId);
            projectileIdToHash.Add(projectileId, projectileHash);
            
            // Same rule for projectiles: each needs a non-empty prefab hashed above, and the first
            // projectile per prefab is the one kept in prefabHashToProjectileHash.
            var prefabHashFromProjectile = prefabIdToHash[projectileData.prefab];
            if (!projectileHashToPrefabHash.ContainsKey(projectileHash))
            {
                projectileHashToPrefabHash.Add(projectileHash,prefabHashFromProjectile);
            }

            if (!prefabHashToProjectileHash.ContainsKey(prefabHashFromProjectile))
            {
                prefabHashToProjectileHash.Add(prefabHashFromProjectile,projectileHash);
            }
        }
    }
    
    [Inject]
    private void OnInject()
    {
        // Builds the tables once Zenject has injected DataTableManager, which InitTables reads
        // from.
        InitTables();
    }
}
