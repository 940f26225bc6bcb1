/*
 * Implements IUtility by forwarding to UnityEngine.Networking.Utility for the source ID and
 * per-network access tokens.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DiUtility : IUtility
{
	public UnityEngine.Networking.Types.SourceID GetSourceID ()
	{
	return Utility.GetSourceID();
	}
	public void SetAccessTokenForNetwork (UnityEngine.Networking.Types.NetworkID netId, UnityEngine.Networking.Types.NetworkAccessToken accessToken)
	{
	Utility.SetAccessTokenForNetwork(netId, accessToken);
	}
	/// <summary>
	/// Returns the token previously stored by SetAccessTokenForNetwork for the same netId.
	/// </summary>
	public UnityEngine.Networking.Types.NetworkAccessToken GetAccessTokenForNetwork (UnityEngine.Networking.Types.NetworkID netId)
	{
	return Utility.GetAccessTokenForNetwork(netId);
	}
}
