/*
 * Exposes player XP and level as read-only reactive properties, readiness and level-up streams,
 * next-level XP thresholds and a way to award XP.
 */
using UniRx;

public interface IPlayerLevelManager
{
    IObservable<Unit> WhenReady();

    IObservable<Unit> ObserveLevelUpPlayer();

    ReadOnlyReactiveProperty<int> XP { get; }
    ReadOnlyReactiveProperty<int> Level { get; }

    int XPToNextLevel { get; }
    int GetXPToNextLevel(int currentLevel);

    void AwardPlayerXp(int amount);
}
