/// <summary>
/// A match's stage, and whether this client was host when reported.
/// </summary>
public class BattleMatchStatus
{
	public enum StatusStage
	{
		FindingMatch,
		FoundMatch,
		MatchNotFound,
		FindCanceled,
		MatchEnded
	}
	public StatusStage Stage;
	public bool IsHost;
}
