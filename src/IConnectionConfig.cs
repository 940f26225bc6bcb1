/*
 * Declares an instance form of validating a ConnectionConfig from UnityEngine.Networking.
 */
using UnityEngine.Networking;

public interface IConnectionConfig
{
	void Validate(ConnectionConfig config);
}
