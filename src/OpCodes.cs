/// <summary>
/// Real-time op codes the battle log names: MatchStage is the op code match-sync stages travel on
/// (BattleMatchNetworking.OpCode.MatchSync); GetLog asks the real-time server for the match's log.
/// </summary>
public enum OpCodes
{
	MatchStage = 3,
	GetLog = 7
}
