/*
 * Holds one match-search status with its found or not-found message.
 */
using GameSparks.Api.Messages;

public class BattleFindData
{
	public BattleFindStatus Status;
	public MatchFoundMessage MatchFoundMessage;
	public MatchNotFoundMessage MatchNotFoundMessage;
}
