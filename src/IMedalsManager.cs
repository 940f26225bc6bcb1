using UniRx;

/// <summary>
/// The player's medals, the medal level they reach, and the highest level ever reached.
/// </summary>
public interface IMedalsManager
{
	IObservable<Unit> WhenReady();
	int MedalsCount { get; set; }
	int MedalsLevel { get; }
	int HighestMedalLevel { get; }
	int MedalCountToNextLevel { get; }
	string DescriptionKeyForMedalLevel(int level);
	IObservable<int> ObserveMedalsCount();
}
