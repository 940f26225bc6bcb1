/*
 * Manages four persisted chest slots, where at most one chest at a time counts down to unlock. The
 * slot state is deserialised from saved JSON once the save manager is ready, and WhenReady
 * completes only after that has happened. StartUnlocking stamps a finish time locally and then
 * takes the server's timestamp. OpenNow debits hard currency at the rush price for the remaining
 * or full duration, passes the server's open request to DecksManager, clears the slot and any
 * countdown, and raises the chest-area event. AddLockedChest drops a new chest into the first
 * empty slot and raises the same event.
 */
using System;
using System.Linq;
using Zenject;
using UniRx;
using Disposable = UniRx.Disposable;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LockedChestManager : ILockedChestManager, IDisposable
{
	/// <summary>
	/// Stays null until OnInject has read the save data, so the query and action methods depend on
	/// WhenReady having completed.
	/// </summary>
	private LockedChestManagerData _lockedChestManagerData;
	/// <summary>
	/// Holds the save-data subscription made in OnInject, which is released in Dispose.
	/// </summary>
	private CompositeDisposable _disposables = new CompositeDisposable ();

	#region Dependencies

	[Inject]
	IInstanceProvider InstanceProvider;

	[Inject]
	ICurrencyManager CurrencyManager;
	[Inject]
	IFortressDataCache FortressDataCache;
	[Inject]
	IGameSparksManager GameSparksManager;
	[Inject]
	IMenuStack MenuStack;
	[Inject]
	ISaveDataManager SaveDataManager;
	[Inject]
	IServerTime ServerTime;
	/// <summary>
	/// This second IServerTime is what the rush-cost calculations go through, while ServerTime
	/// handles timestamp conversion.
	/// </summary>
	[Inject]
	IServerTime ServerTimeManager;
	[Inject]
	IUpdateManager UpdateManager;
	[Inject]
	IMedalsManager MedalsManager;
	[Inject]
	ILocalizationManager LocalizationManager;
	[Inject]
	IDecksManager DecksManager;

	#endregion



	#region ILockedChestManager implementation

	public IObservable<Unit> WhenReady()
	{
		// Requires both the save manager's readiness and the update loop seeing Data become
		// non-null, which happens inside OnInject's subscription.
		return Observable.WhenAll(
			SaveDataManager        	.WhenReady(),
			UpdateManager           .WhenAsObservable(() => Data != null));
	}

    #region Chest Area Changed
    public IObservable<Unit> ObserveChestAreaChanged()
    {
		// OpenNow and AddLockedChest raise this after changing a slot.
		return Observable.FromEvent(
			e => {
				_onChestAreaChanged += e;
			},
			e => {
				_onChestAreaChanged -= e;
			});
	}

    private event Action _onChestAreaChanged;
    #endregion

    #region Query methods

    /// <summary>
    /// The persisted arrays are indexed by slot, and the lookup loop reads only this many entries.
    /// </summary>
    public int SlotCount { get { return 4; } }

    /// <summary>
    /// Returns the first slot whose id matches, or -1; passing null therefore finds the first empty
    /// slot among the four.
    /// </summary>
    public int GetSlotForChestId(string chestId)
    {
		for (int x = 0; x < SlotCount; x++)
			if (Data.ChestIdForSlot[x] == chestId)
				return x;
		return -1;
	}

	public string GetChestIdForSlot(int index)
	{
		// There is no bounds check, so an index outside the array throws.
		return Data.ChestIdForSlot[index];
	}

	public int GetLevelForSlot(int index)
	{
		return Data.MedalLevelForSlot[index];
	}

	public TimeSpan GetChestUnlockTime()
	{
		// The remaining time is the stored finish timestamp minus the current server time, and it
		// turns negative once the finish moment has passed.
		return ServerTime.FromTimeStamp(Data.ChestUnlockTime) - ServerTime.Time;
	}

	public TimeSpan GetChestUnlockTimeForIndex(int index)
	{
		// Only the slot that is counting down has a live remaining time; any other slot reports
		// its full table duration, so for example unlockTime 3600 gives one hour.
		if (GetCurrentUnlockingChestIndex() != null && Data.CurrentUnlockingChestIndex == index)
			return GetChestUnlockTime();

		var dataTable 	= FortressDataCache.GetTable<ChestDataTable>();
		var chestId 	= GetChestIdForSlot(index);
		var data 		= dataTable.GetValue(chestId);

		return TimeSpan.FromSeconds(data.unlockTime);
	}

	public int GetHardCurrencyCost()
	{
		// Calling .Value on a null int? throws InvalidOperationException, so this requires a chest
		// to be unlocking.
		var index = GetCurrentUnlockingChestIndex().Value;
		return GetHardCurrencyCostForIndex(index);
	}

	public int GetHardCurrencyCostForIndex(int index)
	{
		var unlockTime = GetChestUnlockTimeForIndex(index);
		// For the unlocking slot the price falls as the countdown runs, while other slots are
		// priced on their full duration.
		return ServerTimeManager.HardCurrencyCostToRush(unlockTime);
	}

	public int? GetCurrentUnlockingChestIndex()
	{
		// The stored -1 means that no chest is unlocking.
		if (Data.CurrentUnlockingChestIndex == -1)
			return null;

		return Data.CurrentUnlockingChestIndex;
	}

	#endregion

	public void StartUnlocking(int index)
	{
		// A locally computed finish time is stored first, so it holds until the server reply
		// replaces ChestUnlockTime with the server's own timestamp.
		Data.CurrentUnlockingChestIndex = index;

		var dataTable = FortressDataCache.GetTable<ChestDataTable>();
		var data = dataTable.GetValue(Data.ChestIdForSlot[index]);

		Data.ChestUnlockTime = ServerTime.ToTimeStamp(ServerTime.Time + TimeSpan.FromSeconds(data.unlockTime));

        // ask GameSparks to start...
		GameSparksManager
			.SendRequest("LockedChestManager", "StartUnlocking", "index", index)
			.Subscribe(response => 
			{
				var obj = JObject.Parse(response);
				// The reply must contain a ChestUnlockTime field that can be read as a long, or
				// parsing throws inside the subscription.
				var chestUnlockTime = obj["ChestUnlockTime"].Value<long>();
				
                Data.ChestUnlockTime = chestUnlockTime;
			});
	}

    public bool CanOpenNow(int index)
    {
        // Uses the same rush price as OpenNow, and a balance exactly equal to the cost counts as
        // affordable.
        var cost = ServerTimeManager.HardCurrencyCostToRush(GetChestUnlockTimeForIndex(index));
        return CurrencyManager.HardCurrency.Value >= cost;
    }

	public void OpenNow(int index)
	{
		var chestId = GetChestIdForSlot(index);
        var unlockTime = GetChestUnlockTimeForIndex(index);

		var cost = ServerTimeManager.HardCurrencyCostToRush(unlockTime);

		// When the debit fails, no request is sent and no slot is cleared; the front end shows its
		// main panel at index 0 instead.
		if (!CurrencyManager.DebitHardCurrency(cost))
		{
			InstanceProvider.RunUsing<IFrontEndGameState>(frontEndGameState =>
				{
					frontEndGameState.EnableMainPanel(true, 0); // will flash 1st panel otherwise
				});
			return;
		}

        // The open request is built here as an observable whose reply is deserialised into an
        // OpenChest, and it is handed to DecksManager together with the chest id.
        var whenOpenChest = GameSparksManager
			.SendRequest("LockedChestManager", "OpenNow", "index", index)
			.Select(JsonConvert.DeserializeObject<OpenChest>);
		var medalLevel 		= GetLevelForSlot(index);
		var descriptionKey 	= MedalsManager.DescriptionKeyForMedalLevel(medalLevel);
        var description    = LocalizationManager.Localize(descriptionKey);
		
        // strip lore from description
		var loreIndex = description.IndexOf('.');
		if (loreIndex >= 0)
			description = description.Substring(0, loreIndex);

		DecksManager.OpenChest(chestId, CreditReason.LockedChest, whenOpenChest, description);

		// The countdown state is reset only when the opened chest is the one that was unlocking,
		// so rushing another slot leaves the running countdown intact.
		var curIndex = GetCurrentUnlockingChestIndex();
		if (curIndex == index)
		{
			Data.CurrentUnlockingChestIndex = -1;
			Data.ChestUnlockTime 			= 0;
		}
		
        // A null id marks the slot free for AddLockedChest, and the old medal level stays in place
        // until it is overwritten.
        Data.ChestIdForSlot[index] = null;

		Functional.SafeEvaluate(_onChestAreaChanged);
	}

    public void AddLockedChest(LockedChest lockedChest)
    {
        if (lockedChest == null) return;

		// Searches the whole id array for the first null entry rather than just the first
		// SlotCount entries.
		var firstAvailableIndex = Array.IndexOf(Data.ChestIdForSlot, null);

		// Returns without raising the chest-area event, so listeners see no change.
		if (firstAvailableIndex == -1)
		{
			// we have no empty slot, chest will have no room
			return; 
		}

        Data.ChestIdForSlot[firstAvailableIndex] = lockedChest.chestId;
        Data.MedalLevelForSlot[firstAvailableIndex]  = lockedChest.medalLevel;

		Functional.SafeEvaluate(_onChestAreaChanged);
	}

	#endregion

    #region IDispose

    public void Dispose()
	{
		_disposables.Dispose();
	}

    #endregion

    [Inject]
    void OnInject()
    {
        ////////////////////////////////////////
        // Setup persistence
        //
        SaveDataManager.WhenReady()
            .Subscribe(_ =>
            {
                // The whole object is deserialised from this key, and WhenReady waits for Data to
                // become non-null as a result.
                var serializedData = SaveDataManager.GetJSON("LockedChestManagerData");
                _lockedChestManagerData = JsonConvert.DeserializeObject<LockedChestManagerData>(serializedData);
            })
            .AddTo(_disposables);

    }

    private LockedChestManagerData Data 
    {
        get { return _lockedChestManagerData; }
    }

	private int OpenNowCost(int index)
	{
		// Uses the same rush calculation as GetHardCurrencyCostForIndex.
		var unlockTime = GetChestUnlockTimeForIndex(index);
		return ServerTimeManager.HardCurrencyCostToRush(unlockTime);
	}

    #region Serialized Data

    [Serializable]
    public class LockedChestManagerData
    {
		/// <summary>
		/// These are parallel arrays indexed by slot, where a null id means the slot is empty.
		/// </summary>
		public string[] ChestIdForSlot;
		public int[] MedalLevelForSlot;
        /// <summary>
        /// -1 means that no chest is unlocking.
        /// </summary>
        public int CurrentUnlockingChestIndex;
        /// <summary>
        /// Server timestamp at which the unlocking chest finishes, reset to 0 when that chest is
        /// opened.
        /// </summary>
        public long ChestUnlockTime;
    }

    #endregion
}
