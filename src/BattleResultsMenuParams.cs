using System;
using UniRx;

[Serializable]
public class BattleResultsMenuParams
{
	public enum MatchResult
	{
		Draw,
		Lose,
		Win
	}

	public IObservable<BattleRewards> battleRewards;
	public bool opponentDisconnected;
	public bool localDisconnected;
	public bool opponentLeftGateDestroyed;
	public bool opponentRightGateDestroyed;
	public bool opponentCoreDestroyed;
	public bool myLeftGateDestroyed;
	public bool myRightGateDestroyed;
	public bool myCoreDestroyed;

	public MatchResult Result
	{
		get
		{
			// This is the easy part, but it's described here for fun:
			// Punish disconnections by calling it a victory if your opponent left
			if (localDisconnected) {
				// Your own disconnect is checked first, so when both sides disconnected the result
				// is a loss.
				return MatchResult.Lose;
			} else if (opponentDisconnected) {
				return MatchResult.Win;
			}
			// Clear victory if the core is intact
			else if (!myCoreDestroyed && opponentCoreDestroyed) {
				return MatchResult.Win;
			} else if (myCoreDestroyed && !opponentCoreDestroyed) {
				return MatchResult.Lose;
			} else {
				// This is the fun part.
				// If both cores are down or both cores are intact, check the door count:
				int opponentDestroyedGates = MathfExtensions.CountTrue(opponentLeftGateDestroyed, opponentRightGateDestroyed);
				int myDestroyedGates = MathfExtensions.CountTrue(myLeftGateDestroyed, myRightGateDestroyed);
				if (opponentDestroyedGates > myDestroyedGates) {
					return MatchResult.Win;
				} else if (opponentDestroyedGates < myDestroyedGates) {
					return MatchResult.Lose;
				} else {
					return MatchResult.Draw;
				}
			}
		}
	}
}
