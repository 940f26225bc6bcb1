/// <summary>
/// Pairs a rank range, from RankMin to RankMax, with its reward.
/// </summary>
public class ContestRewardDescription
{
    public int RankMin;
    public int RankMax;
    public ContestReward Reward;
}
