/*
 * Manages numbered chest slots. It maps each slot to a chest id and level, reports unlock times
 * and hard-currency costs, and either starts unlocking a slot or opens it now.
 */
using System;
using UniRx;

public interface ILockedChestManager {
    IObservable<Unit> WhenReady();
    IObservable<Unit> ObserveChestAreaChanged();
    int SlotCount { get; }
    int GetSlotForChestId(string chestId);
    string GetChestIdForSlot(int index);
    int GetLevelForSlot(int index);
    TimeSpan GetChestUnlockTime();
    TimeSpan GetChestUnlockTimeForIndex(int index);
    int GetHardCurrencyCost();
    int GetHardCurrencyCostForIndex(int index);
    /// <summary>
    /// The result is nullable, so a caller must handle there being no current index.
    /// </summary>
    int? GetCurrentUnlockingChestIndex();
    void StartUnlocking(int index);
    void OpenNow(int index);
    bool CanOpenNow(int index);
    void AddLockedChest(LockedChest lockedChest);
}
