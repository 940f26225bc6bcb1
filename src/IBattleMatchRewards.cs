/*
 * Declares a rewards query built from disconnects, the cores and gates destroyed on each side, and
 * the battle type.
 */
using UniRx;

public interface IBattleMatchRewards {
IObservable<BattleRewards> GetBattleRewards(int opponentDisconnected, int localDisconnected, int myCoresDestroyed, int myGatesDestroyed, int opponentCoresDestroyed, int opponentGatesDestroyed, BattleType battleType);
}
