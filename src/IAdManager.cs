using UniRx;

/// <summary>
/// Loads and shows reward videos, by placement tag.
/// </summary>
public interface IAdManager
{
	IObservable<bool> LoadRewardAdVideo(string tag = null);
	IObservable<AdRewardData> ShowRewardVideo(string tag = null);
}
