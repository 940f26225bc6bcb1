using Types = UnityEngine.Networking.Types;

//Proxy around UnityEngineUtility to make it easy to subsitute during unit testing 
//especially around network requests.
public interface IUtility
{
	/// <summary>
	/// Identifies this client for the Unity networking service.
	/// </summary>
	Types.SourceID GetSourceID();

	void SetAccessTokenForNetwork(Types.NetworkID netId, Types.NetworkAccessToken accessToken);

	Types.NetworkAccessToken GetAccessTokenForNetwork(Types.NetworkID netId);
}
