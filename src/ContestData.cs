/*
 * Holds one contest's display details, participation flag, reward tiers by rank, and start and end
 * times.
 */
using System.Collections.Generic;

public class ContestData
{
    public string Id;
    public string Name;
    public string Description;
    public string BackgroundUrl;
    public string BackgroundImagePath;

    public bool IsParticipating;

	public List<ContestRewardDescription> RewardsDescriptions;

	long _startTime;
	long _endTime;
	public long StartTime { get { return _startTime; } set { _startTime = value; } }
	public long EndTime { get { return _endTime; } set { _endTime = value; } }
}
