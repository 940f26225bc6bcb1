/// <summary>
/// What an ability is aimed at.
/// </summary>
public enum TargetingType
{
	AnySpace,
	CastableSpace,
	Enemy,
	EnemySide,
	RandomHotspot,
	SpawnableSpace
}
