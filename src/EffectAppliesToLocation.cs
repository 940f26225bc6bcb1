/// <summary>
/// Which units an ability effect applies to.
/// </summary>
public enum EffectAppliesToLocation
{
	Caster,
	Target,
	AreaFriendly,
	AreaFriendlyExceptCaster,
	AreaEnemy,
	AreaLandEnemy,
	WorldFriendly,
	WorldEnemy
}
