/*
 * Tracks a persisted medal total and derives a medal level from the threshold array in the medal
 * data table. It also keeps the highest level ever reached, which rises with the derived level and
 * never falls. Save data is read once the save manager is ready; both change events then fire with
 * the loaded values, and the instance registers itself with InstanceProvider. The observe methods
 * replay the current value to each new subscriber when data is present and then forward later
 * changes.
 */
using System;
using Zenject;
using UniRx;
using Disposable = UniRx.Disposable;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Newtonsoft.Json;

public class MedalsManager : IMedalsManager, IDisposable
{
	/// <summary>
	/// Stays null until OnInject's subscription deserialises the save data.
	/// </summary>
	private MedalsManagerData _medalsManagerData;
	private CompositeDisposable _disposables = new CompositeDisposable();

	#region Dependencies

	[Inject]
	IFortressDataCache FortressDataCache;

	[Inject]
	IUpdateManager UpdateManager;

	[Inject]
	IInstanceProvider InstanceProvider;

	#endregion

	#region IMedalsManager implementation

	public IObservable<Unit> WhenReady()
	{
		return Observable.WhenAll(
			FortressDataCache       .WhenReady(),
			UpdateManager.WhenAsObservable(() => Data != null));
	}
    
	public int MedalsCount 
	{ 
		get { return Data.MedalsCount; } 
		set
		{
			// Negative totals are clamped, so setting -5 stores 0 and notifies listeners with 0.
			value = UnityEngine.Mathf.Max(value, 0);

			Data.MedalsCount = value;
			Functional.SafeEvaluate(_medalsCountChanged, value);

			// After every count change, the stored highest level is replaced only by a greater
			// derived level, so losing medals never lowers it.
			var medalLevel = MedalsLevel;
			if (medalLevel > HighestMedalLevel)
				HighestMedalLevel = medalLevel;
		}
	}

    public int MedalsLevel
    {
        get
        {
            var medalData 	= FortressDataCache.GetTable<MedalDataTable>().MedalData;
            // Scans thresholds from the top down and returns the first level whose threshold, with
            // negatives treated as 0, is met; for example, thresholds [0, 10, 30] with 15 medals
            // give level 1.
            for (int i = medalData.Length - 1; i >= 0; i--)
            {
                if (UnityEngine.Mathf.Max(0, medalData[i]) <= MedalsCount)
                    return i;
            }

            return 0;
        }
    }

    public int HighestMedalLevel
    {
        get
        {
            return Data.HighestMedalsLevel;
        }
        private set
        {
            // An unchanged value returns early, so the event fires only on a real change.
            if (Data.HighestMedalsLevel == value)
                return;

            Data.HighestMedalsLevel = value;

            Functional.SafeEvaluate(_highestMedalLevelChanged, value);
        }
    }

    public int MedalCountToNextLevel 
    {
        get
        {
            var medalData = FortressDataCache.GetTable<MedalDataTable>().MedalData;
            var medalLevel = MedalsLevel;

            // Gives the medals still needed for the next threshold, floored at 0, and 0 at the top
            // level; for example, thresholds [0, 10, 30] with 15 medals give 30 - 15 = 15.
            return medalLevel < medalData.Length - 1 ? UnityEngine.Mathf.Max(0, medalData[medalLevel + 1] - MedalsCount) : 0;
        }
    }

    public string DescriptionKeyForMedalLevel(int level)
	{
		var table 		= FortressDataCache.GetTable<MedalDataTable>();
		var loreKeys 	= table.MedalLevelDescription;

		// A missing or too-short description array logs a warning and yields an empty key instead
		// of throwing.
		if (loreKeys == null || loreKeys.Length <= level)
		{
			UnityEngine.Debug.LogWarning("Missing Medal Level Description: " + level);
			return String.Empty;
		}

		return loreKeys[level];
	}

	public IObservable<int> ObserveMedalsCount()
	{
		return Observable.FromEvent<int>(
			e => {
				// A subscriber that joins after loading gets the current count at once; one that
				// joins earlier waits for the notification that OnInject sends after loading.
				if (Data != null)
				{
					Functional.SafeEvaluate(e, MedalsCount);
				}
				_medalsCountChanged += e;
			},
			e => {
				_medalsCountChanged -= e;
			});
	}

    private event Action<int> _medalsCountChanged;

    public IObservable<int> ObserveHighestMedalLevel()
    {
        // Replays the current highest level under the same rule as ObserveMedalsCount.
        return Observable.FromEvent<int>(
            e => {
                if (Data != null)
                {
                    Functional.SafeEvaluate(e, HighestMedalLevel);
                }
                _highestMedalLevelChanged += e;
            },
            e => {
                _highestMedalLevelChanged -= e;
            });
    }

    private event Action<int> _highestMedalLevelChanged;

    #endregion

    #region IDispose

    public void Dispose()
	{
		_disposables.Dispose();
	}

	#endregion

	[Inject]
	private void OnInject(ISaveDataManager saveDataManager)
	{
		saveDataManager.WhenReady()

            .Subscribe(_ =>
            {
                var serializedData = saveDataManager.GetJSON("MedalsManagerData");
                _medalsManagerData = JsonConvert.DeserializeObject<MedalsManagerData>(serializedData);

                // Notify bindings
                Functional.SafeEvaluate(_medalsCountChanged, Data.MedalsCount);
                Functional.SafeEvaluate(_highestMedalLevelChanged, Data.HighestMedalsLevel);

                // The manager becomes available through InstanceProvider only once its data has
                // been loaded.
                InstanceProvider.Register<IMedalsManager>(this);
            })
            .AddTo(_disposables);
	}

    private MedalsManagerData Data 
    {
        get { return _medalsManagerData; }
    }

    [Serializable]
    public class MedalsManagerData
    {
        public int MedalsCount;
        public int HighestMedalsLevel;
    }
}
