/// <summary>
/// Phase that UniqueIdentifier draws new ids for; each has its own range.
/// </summary>
public enum IdStorageMode
{
	Initial,
	BeforeBattle,
	BattleHost,
	BattleClient
}
