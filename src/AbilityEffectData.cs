/*
 * Settings for one effect of an ability, held in AbilityData.abilityEffects: what it spawns and
 * where, status conditions per location, damage, healing and timing values, and per-unit-type
 * damage multipliers; the nullable numbers may be left unset.
 */
using System.Collections.Generic;

/// <summary>
/// One effect of an ability; statusConditions[i] is applied to appliesToLocations[i].
/// </summary>
public class AbilityEffectData
{
	public List<EffectAppliesToLocation> appliesToLocations;
	public List<string> statusConditions;
	public List<SpawnListData> spawnList;
	public EffectSpawnLocation spawnLocation;
	public string prefab;
	public string audioBlockPath;
	public bool cancelAudioOnEnd;
	public string projectileId;
	public string hideModel;
	public float? effectDuration;
	public float? moveSpeed;
	public float? damage;
	public float? heal;
	public float? lifestealMultiplier;
	public float delay;
	public float? angleOffset;
	public float? deployTime;
	public int? maxUnitsAppliesTo;
	public Dictionary<UnitType, float> damageMultiplier;
}
