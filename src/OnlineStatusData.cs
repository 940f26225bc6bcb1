/// <summary>
/// Server result row pairing a player id with that player's online status.
/// </summary>
public class OnlineStatusData
{
    public string Id;
    public OnlineStatus OnlineStatus;
}
