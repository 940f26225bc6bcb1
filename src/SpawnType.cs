/// <summary>
/// Creep slot of a faction that a wave spawns from.
/// </summary>
public enum SpawnType
{
	Air,
	Armor,
	Infantry,
	Special,
	SpecialCompanion
}
