/// <summary>
/// Progress of a match search.
/// </summary>
public enum BattleFindStatus
{
	Searching,
	Canceled,
	Banned,
	Found,
	NotFound,
	Started,
	AssemblingTeam,
	MatchPlayed
}
