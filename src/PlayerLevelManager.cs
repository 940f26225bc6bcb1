/*
 * Tracks the player's XP and level as reactive values loaded from saved JSON. WhenReady waits for
 * the data table and for the load flag set after both values are read. Awarding XP adds to the
 * total and then levels up repeatedly while the next level's requirement is met. Each level-up
 * subtracts that requirement and raises the level-up event. The XP needed per level comes from the
 * player level data table, and a missing next row means no further level.
 */
using System;
using Zenject;
using UniRx;
using Disposable = UniRx.Disposable;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PlayerLevelManager : IPlayerLevelManager, IDisposable
{
	/// <summary>
	/// Set only after both xp and level have been read, which makes it part of the WhenReady
	/// condition.
	/// </summary>
	private bool _hasLoaded;
	private readonly CompositeDisposable _disposables = new CompositeDisposable();
	private readonly ReactiveProperty<int> _xp = new ReactiveProperty<int>();
	private readonly ReactiveProperty<int> _level = new ReactiveProperty<int>();

    #region Dependencies

    [Inject]
	IFortressDataCache FortressDataCache;

	[Inject]
	ISaveDataManager SaveDataManager;

	[Inject]
	IUpdateManager UpdateManager;
	#endregion

	public IObservable<Unit> WhenReady()
	{
		return Observable.WhenAll(
			FortressDataCache       .WhenReady(),
			UpdateManager           .WhenAsObservable(() => _xp.HasValue && _level.HasValue && _hasLoaded));
	}

    #region Level Up Player
    public IObservable<Unit> ObserveLevelUpPlayer()
    {
		return Observable.FromEvent(
			e => {
				_onLevelUpPlayer += e;
			},
			e => {
				_onLevelUpPlayer -= e;
			});
	}

    private event Action _onLevelUpPlayer;
    #endregion

	public ReadOnlyReactiveProperty<int> XP
	{
		// Each access creates a new read-only wrapper around _xp.
		get { return _xp.ToReadOnlyReactiveProperty(); }
	}

	public ReadOnlyReactiveProperty<int> Level
	{
		get { return _level.ToReadOnlyReactiveProperty(); }
	}

    public int XPToNextLevel 
    {
        get
        {
			// Looks up the row for the next level and returns 0 when there is none.
			var playerLevelData = PlayerLevelDataTable.TryGetValue( _level.Value + 1);

			return playerLevelData.IsNull() ? 0 : playerLevelData.xpNeeded;
        }
    }

    public int GetXPToNextLevel(int currentLevel)
    {
        var playerLevelData = PlayerLevelDataTable.TryGetValue(currentLevel + 1);

        return playerLevelData.IsNull() ? 0 : playerLevelData.xpNeeded;
    }

	public void AwardPlayerXp(int amount)
	{
		// One award can apply several level-ups; for example, 50 XP plus 200 with needs of 100
		// then 120 goes 250, then 150 at one level up, then 30 at two levels up.
		_xp.Value += amount;

		while (CanLevelUpPlayer())
		{
			LevelUpPlayer();
		}
	}

	#region IDispose

	public void Dispose()
	{
		_disposables.Dispose();
	}

    #endregion

    [Inject]
    private void OnInject()
    {
        ////////////////////////////////////////
        // Setup persistence
        //
        SaveDataManager.WhenReady()
            .Subscribe(_ =>
            {
				var serializedData = SaveDataManager.GetJSON("PlayerLevelManagerData");
				// Expects an object with integer xp and level fields, and _hasLoaded is set only
				// after both have been assigned.
				var jo = JObject.Parse(serializedData);
				_xp.Value = jo["xp"].Value<int>();
				_level.Value = jo["level"].Value<int>();
				_hasLoaded = true;
            })
            .AddTo(_disposables);
    }

    #region Private
    private void LevelUpPlayer()
	{
		// The requirement is read before the level increments, so the cost of the level being
		// entered is subtracted and the remainder carries over.
		_xp.Value -= XPToNextLevel;
		_level.Value++;
		Functional.SafeEvaluate(_onLevelUpPlayer);
	}

	private bool CanLevelUpPlayer()
	{
		var xpToNextLevel = XPToNextLevel;
		// A zero requirement, meaning no next row, stops the loop, so XP keeps accumulating at the
		// top level.
		return xpToNextLevel > 0
			&& _xp.Value >= xpToNextLevel
			;
	}

	private PlayerLevelDataTable PlayerLevelDataTable
	{
		// Fetched from the cache on every access.
		get { return FortressDataCache.GetTable<PlayerLevelDataTable>(); }
	}
    #endregion
}
