/// <summary>
/// A player's presence, as the server reports it.
/// </summary>
public enum OnlineStatus
{
	Online,
	Offline,
	InBattle
}
