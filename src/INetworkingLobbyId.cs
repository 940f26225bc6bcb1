/// <summary>
/// Identifies a network lobby.
/// </summary>
public interface INetworkingLobbyId
{
}
