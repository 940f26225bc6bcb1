/*
 * Holds a match outcome, a disconnect flag for each side and a user ID.
 */
using System;

public class BattleResultData
{
    public BattleResultsMenuParams.MatchResult MatchResult;
    public bool OpponentDisconnected;
    public bool LocalDisconnected;
    public String UserId;
}
