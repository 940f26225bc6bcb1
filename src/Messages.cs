/// <summary>
/// Holds inbox message counts by category, with NewMessagesCount summing all three, and a reward
/// response pairing an Id with an OpenChest.
/// </summary>
public class InboxUpdateResponse
{
	public int RewardMessagesCount;
	public int ClanMessagesCount;
	public int InfoMessagesCount;

	public int NewMessagesCount
	{
		get { return RewardMessagesCount + ClanMessagesCount + InfoMessagesCount; }
	}
}


public class RewardDataResponse
{

	public string Id;
	public OpenChest OpenChest;
}
