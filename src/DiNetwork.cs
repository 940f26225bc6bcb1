using UnityEngine;

/// <summary>
/// Forwards to the engine's legacy Network.
/// </summary>
public class DiNetwork : INetwork {
    public void Disconnect() { Network.Disconnect(); }
    public bool isClient { get { return Network.isClient; } }
    public bool isServer { get { return Network.isServer; } }
}
