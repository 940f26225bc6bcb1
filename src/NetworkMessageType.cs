/// <summary>
/// Op codes of battle-wide network messages, apart from EntityManager's negative ones.
/// </summary>
public enum NetworkMessageType
{
	SetUnitForTeam,
	Pinata
}
