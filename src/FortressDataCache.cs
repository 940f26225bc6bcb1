/*
 * Loads a fixed set of JSON data tables when it is injected and returns them by type. OnInject
 * runs after Zenject injection and starts one DataTableManager.GetTable load for each entry in
 * kDataTableToFile. It merges these loads and sets _isReady once they have all completed.
 * WhenReady exposes that flag as an observable through the update manager. GetTable maps the
 * requested type to its file path and returns the manager's cached table, so callers need
 * WhenReady to have fired first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

public class FortressDataCache : IFortressDataCache, IDisposable
{
    bool _isReady;

    CompositeDisposable _disposables = new CompositeDisposable();

    [Inject] IDataTableManager DataTableManager;
    [Inject] ITimedLogger TimedLogger;
    [Inject] IUpdateManager UpdateManager;

    #region public methods

    public IObservable<Unit> WhenReady()
    {
        // The update manager turns the plain _isReady field into an observable signal.
        return UpdateManager.WhenAsObservable(() => _isReady);
    }

    public T GetTable<T>()
    {
        // T must be one of the types in kDataTableToFile, because the file path is the key for the
        // cached table.
        return DataTableManager.GetCachedTable<T>(kDataTableToFile.GetValue(typeof(T)));
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }

    #endregion

    #region private methods

    [Inject]
    void OnInject()
    {
        TimedLogger.Log("FortressDataCache", "OnInject", null, null);

        // Merge runs all table loads at once, and DoOnCompleted reaches OnReady only after every
        // merged load has completed. If any load errors, the merged stream terminates and OnReady
        // is never reached.
        Observable.Merge(
                kDataTableToFile.Select(kvp => DataTableManager.GetTable(kvp.Key, kvp.Value)))
            .DoOnCompleted(OnReady)
            .Subscribe()
            .AddTo(_disposables);
    }

    void OnReady()
    {
        TimedLogger.Log("FortressDataCache", "OnReady", null, null);

        _isReady = true;
    }

    /// <summary>
    /// With the Conditional attribute, calls to this method are removed unless DEBUG_LOG is
    /// defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    void DebugLog(string method, object msg)
    {
        Debug.LogFormat("FortressDataCache.{0}: {1}", method, msg);
    }

    #endregion

    #region private data

    /// <summary>
    /// Adding a new table type requires an entry here: it is what both loads the file at startup
    /// and resolves the type in GetTable.
    /// </summary>
    static readonly Dictionary<Type, string> kDataTableToFile = new Dictionary<Type, string>
    {
        {typeof(AbilityDataTable), "DataFiles/abilityData.json"},
        {typeof(CardDataTable), "DataFiles/cardData.json"},
        {typeof(CardUnlockDataTable), "DataFiles/cardUnlockData.json"},
        {typeof(ChestDataTable), "DataFiles/chestData.json"},
        {typeof(DisplayStatTable), "DataFiles/displayStatData.json"},
        {typeof(DisplayStatValueTable), "DataFiles/displayStatValueData.json"},
        {typeof(EventDataTable), "DataFiles/eventData.json"},
        {typeof(EventLocDataTable), "DataFiles/eventLocData.json"},
        {typeof(FactionDataTable), "DataFiles/factionData.json"},
        {typeof(HCPackDataTable), "DataFiles/hcPacksData.json"},
        {typeof(HeroDataTable), "DataFiles/heroData.json"},
        {typeof(MedalDataTable), "DataFiles/medalData.json"},
        {typeof(PlayerLevelDataTable), "DataFiles/playerLevelData.json"},
        {typeof(ProjectileDataTable), "DataFiles/projectileData.json"},
        {typeof(QuestDataTable), "DataFiles/questData.json"},
        {typeof(RarityDataTable), "DataFiles/rarityData.json"},
        {typeof(SCPackDataTable), "DataFiles/scPacksData.json"},
        {typeof(StatusConditionDataTable), "DataFiles/statusConditionData.json"},
        {typeof(StoreChestDataTable), "DataFiles/storeChestData.json"},
        {typeof(TutorialLoadoutDataTable), "DataFiles/tutorialLoadoutData.json"},
        {typeof(TutorialStepDataTable), "DataFiles/tutorialStepData.json"},
        {typeof(UnitDataTable), "DataFiles/unitData.json"},
        {typeof(WaveDataTable), "DataFiles/waveData.json"},
        {typeof(AchievementDataTable), "DataFiles/achievementData.json"},
        {typeof(CreditsDataTable), "DataFiles/creditsData.json"}
    };

    #endregion
}
