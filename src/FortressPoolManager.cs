/*
 * Preloads the assets that cards and abilities will need by walking their data-table records. An
 * ability leads to its effects, and an effect leads to prefabs, projectiles, spawned units and
 * status conditions, any of which can lead back to abilities. Every step returns an
 * IObservable<Unit>. Empty ids or paths become Observable.ReturnUnit, so those branches complete
 * without doing any work. Sibling steps are combined with Merge so they run concurrently, but game
 * units use Concat. Prefabs go to UnityObjectManager.Cache, and other assets are loaded
 * asynchronously through ResourceManager.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;
using Zenject;

public class FortressPoolManager : IFortressPoolManager
{
    [Inject] ICardUtility CardUtility;
    [Inject] IFortressDataCache FortressDataCache;
    [Inject] IUnityObjectManager UnityObjectManager;
    [Inject] IResourceManager ResourceManager;

    public IObservable<Unit> PoolCards(IEnumerable<string> cards)
    {
        // Builds one observable per card id and merges them; the result completes after every
        // card's preload has completed.
        return Observable.Merge(cards.Select(PoolCard));
    }

    IObservable<Unit> PoolCard(string cardId)
    {
        if (string.IsNullOrEmpty(cardId))
            return Observable.ReturnUnit();
        
        var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
        return PoolCard(cardData);
    }

    IObservable<Unit> PoolCard(CardData cardData)
    {
        // Only the card's icon sprite is preloaded for a card.
        return PreloadResource<Sprite>(cardData.cardIconPath);
    }

    public IObservable<Unit> PoolAbilities(IEnumerable<string> abilities)
    {
        return Observable.Merge(abilities.Select(PoolAbility));
    }

    IObservable<Unit> PoolAbility(string abilityId)
    {
        if (string.IsNullOrEmpty(abilityId))
            return Observable.ReturnUnit();
        
        var abilityData = FortressDataCache.GetTable<AbilityDataTable>().GetValue(abilityId);
        return PoolAbility(abilityData);
    }

    IObservable<Unit> PoolAbility(AbilityData abilityData)
    {
        // The basic-attack flag is passed down through every effect to its spawn list.
        var isFromBasicAttack = abilityData.abilityType == AbilityType.Basic;

        var obsEffects = Observable.Merge(
          abilityData.abilityEffects.Select(effectData => PoolEffect(effectData, isFromBasicAttack)));

        // The ability's effects, its animation clip and its audio block all load concurrently.
        return Observable.Merge(
            obsEffects,
            PreloadResource<AnimationClip>(abilityData.animation),
            PoolAudioBlock(abilityData.audioBlockPath));
    }

    IObservable<Unit> PoolEffect(AbilityEffectData effectData, bool isFromBasicAttack = false)
    {
        return Observable.Merge(
            PoolPrefab(effectData.prefab),
            PoolProjectiles(effectData.projectileId),
            PoolSpawnList(effectData.spawnList, isFromBasicAttack),
            PoolStatusConditions(effectData.statusConditions),
            PoolAudioBlock(effectData.audioBlockPath));
    }

    public IObservable<Unit> PoolAudioBlock(string audioBlockPath)
    {
        return PreloadResource<AudioBlock>(audioBlockPath);
    }

    IObservable<Unit> PoolProjectiles(string projectileId)
    {
        if (string.IsNullOrEmpty(projectileId))
            return Observable.ReturnUnit();

        // A comma-separated projectile id is not split here; it completes at once and nothing is
        // pooled for it.
        if(projectileId.Contains(","))
            return Observable.ReturnUnit();

        return PoolProjectile(projectileId);
    }

    IObservable<Unit> PoolProjectile(string projectileId)
    {
        if (string.IsNullOrEmpty(projectileId))
            return Observable.ReturnUnit();

        var projectileData = FortressDataCache.GetTable<ProjectileDataTable>().GetValue(projectileId);

        // A projectile pools its own ability, which can lead on to further projectiles, effects
        // and units.
        return Observable.Merge(    
            PoolAbility(projectileData.abilityId),
            PoolPrefab(projectileData.prefab));
    }

    IObservable<Unit> PoolSpawnList(List<SpawnListData> spawnList, bool isFromBasicAttack = false)
    {
        // A null spawn list completes at once.
        if (spawnList == null)
            return Observable.ReturnUnit();

        if (isFromBasicAttack)
        {
            return Observable.Merge(spawnList.Select(spawnData => PoolGameUnit(spawnData.unitId)));
        }
        else
        {
            return Observable.Merge(spawnList.Select(spawnData => PoolGameUnit(spawnData.unitId)));
        }
    }

    IObservable<Unit> PoolGameUnit(string gameUnitId, int count = 1)
    {
        if (string.IsNullOrEmpty(gameUnitId))
            return Observable.ReturnUnit();

        var unitData = FortressDataCache.GetTable<UnitDataTable>().GetValue(gameUnitId);

        // Concat subscribes each source only after the previous one completes, so the unit's
        // prefab is cached before its abilities and animation clips load. Only the prefab receives
        // count.
        return Observable.Concat(
            PoolPrefab(unitData.prefab, count),
            PoolAbility(unitData.basicAbilityId),
            PoolAbility(unitData.deathAbilityId),
            PreloadResource<AnimationClip>(unitData.idleAnimationPath),
            PreloadResource<AnimationClip>(unitData.walkAnimationPath),
            PreloadResource<AnimationClip>(unitData.runAnimationPath),
            PreloadResource<AnimationClip>(unitData.summonAnimationPath));
    }

    IObservable<Unit> PoolStatusConditions(List<string> statusConditions)
    {
        // Each entry is pooled separately, and a single entry may itself hold several ids.
        return Observable.Merge(statusConditions.Select(PoolStatusCondition));
    }

    IObservable<Unit> PoolStatusCondition(string statusCondition)
    {
        if (string.IsNullOrEmpty(statusCondition))
            return Observable.ReturnUnit();

        // Comma-joined ids such as "a,b" are split and each part is pooled recursively. Parts are
        // not trimmed, so "a, b" would look up " b" as written.
        if (statusCondition.Contains(","))
        {
            var conditionList = statusCondition.Split(',').ToList();
            return PoolStatusConditions(conditionList);
        }

        var statusConditionData = FortressDataCache.GetTable<StatusConditionDataTable>().GetValue(statusCondition);

        // Each status-condition type entry on the record is pooled separately, and the results are
        // merged.
        return Observable.Merge(
            statusConditionData
                .statusConditionTypes
                .Select(kvp => PoolStatusConditionTypeData(kvp.Key, kvp.Value)));
    }

    IObservable<Unit> PoolStatusConditionTypeData(StatusConditionType scType, StatusConditionTypeData typeData)
    {
        var obsPoolPrefab = PoolPrefab(typeData.prefabPath);

        // A LoopAbility entry also pools the ability named by abilityId.
        if (scType == StatusConditionType.LoopAbility)
        {
            return Observable.Merge(
            obsPoolPrefab,
            PoolAbility(typeData.abilityId));
        }

        // For BasicAttackStatusCondition, abilityId holds a status-condition id, so it goes back
        // through PoolStatusCondition.
        if (scType == StatusConditionType.BasicAttackStatusCondition)
        {
            return Observable.Merge(
            obsPoolPrefab,
            PoolStatusCondition(typeData.abilityId));
        }

        // Every other type pools only its prefab.
        return obsPoolPrefab;
    }

    IObservable<Unit> PoolPrefab(string prefabPath, int count = 1)
    {
        if (string.IsNullOrEmpty(prefabPath))
            return Observable.ReturnUnit();

        // count is passed to the cache unchanged; game units pass their own count, and all other
        // callers use the default of 1.
        return UnityObjectManager.Cache(prefabPath, count);
    }

    IObservable<Unit> PreloadResource<T>(string resource) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(resource))
            return Observable.ReturnUnit();

        // AsUnitObservable discards the loaded asset and keeps only the signal that loading has
        // finished.
        return ResourceManager.LoadAssetAsync<T>(resource).AsUnitObservable();
    }

    /// <summary>
    /// With the Conditional attribute, calls to this method are removed unless DEBUG_LOG is
    /// defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }
}
