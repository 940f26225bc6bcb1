/*
 * Exposes quest state: a readiness signal, reactive quest ids and progress per slot, pending chest
 * and weapon reward ids, and whether cancelling is allowed. Matches played and level-ups of the
 * player, medal and hero are reported through separate calls. Quest results are taken in through
 * ReceiveQuestResults.
 */
using UniRx;
using UnityEngine;

public interface IQuestManager
{
    IObservable<Unit> WhenReady();

    bool QuestsUpdated { get; }
    string PendingChestRewardId { get; set; }
    string PendingWeaponRewardId { get; set; }
    ReadOnlyReactiveProperty<bool> CanCancelQuest { get; }
    ReadOnlyReactiveProperty<string> QuestInSlot(int questIndex);
    ReadOnlyReactiveProperty<QuestProgressChange> QuestProgressInSlot(int questIndex);

    int ProgressForQuestId(string questId);
    int LoopingIndexForQuestId(string questId);

    void MatchPlayed(bool win, bool tutorial = false);

    void PlayerLevelUp();
    void MedalLevelUp();
    void HeroLevelUp();

    void ReceiveQuestResults(QuestCompletionResults questResults, bool updatePendingRewards = false);
    void CancelQuest(string questId);
    void ResetQuestTimes();
}
