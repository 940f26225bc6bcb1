/// <summary>
/// Where an ability effect's prefab is spawned.
/// </summary>
public enum EffectSpawnLocation
{
	Self,
	Target,
	TargetPosition,
	CasterDeath
}
