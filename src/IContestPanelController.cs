/// <summary>
/// Holds a settable ContestData and takes showcase fields in one call, with start and end times as
/// long values.
/// </summary>
public interface IContestPanelController
{
	ContestData ContestData { get; set; }
	void UpdateContestData_Showcase(string contestId, string contestName, string contestDesc, string imagePath, long startTime, long endTime);
}
