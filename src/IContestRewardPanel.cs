/// <summary>
/// Holds a settable ContestRewardDescription for the panel.
/// </summary>
public interface IContestRewardPanel
{
	ContestRewardDescription ContestRewardData { get; set; }
}
