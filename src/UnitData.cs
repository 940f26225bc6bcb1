/*
 * Design data for one unit type, held as plain fields with no logic and stored in UnitDataTable by
 * unit id.
 */
using System.Collections.Generic;

/// <summary>
/// Unit definition: stats, targeting, abilities and animations.
/// </summary>
public class UnitData
{
	public UnitType unitType;
	public string prefab;
	public float health;
	public float speed;
	public float attackRange;
	public float maxRange;
	public Dictionary<UnitType, float> targetPriority;
	public string basicAbilityId;
	public Dictionary<UnitType, string> basicAbilityOverrides;
	public string deathAbilityId;
	public string birthStatusConditionId;
	/// <summary>
	/// Nullable, so a unit whose data gives no value reads as null rather than zero.
	/// </summary>
	public float? decayPercentagePerSecond;
	public string locName;
	public string idleAnimationPath;
	public string walkAnimationPath;
	public string runAnimationPath;
	public string summonAnimationPath;
}
