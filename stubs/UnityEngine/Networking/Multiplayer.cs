// Stand-in for Unity's multiplayer networking names in UnityEngine.Networking (Unity is not on these machines):
// ConnectionConfig, Utility and the Types ids. No connection is ever made; an access token set is given back.
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public class ConnectionConfig
    {
        public static void Validate(ConnectionConfig config) { }
    }

    public static class Utility
    {
        static readonly Dictionary<NetworkID, NetworkAccessToken> tokens = new Dictionary<NetworkID, NetworkAccessToken>();

        public static SourceID GetSourceID() { return SourceID.Invalid; }
        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { tokens[netId] = accessToken; }

        public static NetworkAccessToken GetAccessTokenForNetwork(NetworkID netId)
        {
            NetworkAccessToken token;
            return tokens.TryGetValue(netId, out token) ? token : new NetworkAccessToken();
        }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum SourceID : ulong { Invalid = ulong.MaxValue }
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public class NetworkAccessToken { }
}
