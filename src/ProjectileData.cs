using System.Collections.Generic;

/// <summary>
/// Projectile definition: its flight, the ability it carries and what it does while moving.
/// </summary>
public class ProjectileData
{
	public string prefab;
	public string abilityId;
	public float speed;
	public bool homing;
	public float? motionDamage;
	public string motionStatusConditionId;
	public MotionApplyType motionApplyType;
	public Dictionary<UnitType, float> damageMultiplier;
}
