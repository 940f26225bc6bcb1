/// <summary>
/// Kind of inbox message.
/// </summary>
public enum InboxMessageType
{
	RewardMessage,
	InfoMessage = 2
}
