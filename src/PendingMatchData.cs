/*
 * Pending match record holding the match id, the user, the opponent and the battle type, read from
 * the server's result field.
 */
using UnityEngine;

public class PendingMatchData
{
    public string MatchId;
    public string UserId;

    public string OpponentId;
    public BattleType BattleType;
}
