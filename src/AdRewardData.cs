/// <summary>
/// Result of one validated rewarded video: tag, reward amount, serialized JSON.
/// </summary>
public class AdRewardData
{
    public string Tag;
    public int RewardAmount;
    public string JsonData;
}
