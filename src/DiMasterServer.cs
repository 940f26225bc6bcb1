/*
 * Every member passes straight through to the static MasterServer, so all instances share one
 * master server configuration, one registration and one host list.
 */
using UnityEngine;

/// <summary>
/// Forwards to the engine's master server.
/// </summary>
public class DiMasterServer : IMasterServer {
    /// <summary>
    /// Only starts the request; the hosts arrive later and are read with PollHostList, which
    /// returns the list received so far.
    /// </summary>
    public void RequestHostList(string gameTypeName) { MasterServer.RequestHostList(gameTypeName); }
    public HostData[] PollHostList() { return MasterServer.PollHostList(); }
    public void RegisterHost(string gameTypeName, string gameName, string comment) { MasterServer.RegisterHost(gameTypeName, gameName, comment); }
    public void RegisterHost(string gameTypeName, string gameName) { MasterServer.RegisterHost(gameTypeName, gameName); }
    public void UnregisterHost() { MasterServer.UnregisterHost(); }
    public void ClearHostList() { MasterServer.ClearHostList(); }
    /// <summary>
    /// These four properties set the engine's global master server settings, shared by every
    /// instance and by direct MasterServer calls.
    /// </summary>
    public string ipAddress { get { return MasterServer.ipAddress; } set { MasterServer.ipAddress = value; } }
    public int port { get { return MasterServer.port; } set { MasterServer.port = value; } }
    public int updateRate { get { return MasterServer.updateRate; } set { MasterServer.updateRate = value; } }
    public bool dedicatedServer { get { return MasterServer.dedicatedServer; } set { MasterServer.dedicatedServer = value; } }
}
