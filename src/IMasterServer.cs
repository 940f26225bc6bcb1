/*
 * Requests, polls and clears a host list, and registers or unregisters a host. It also holds the
 * server address, port, update rate and dedicated flag.
 */
using UnityEngine;

public interface IMasterServer {
    void RequestHostList(string gameTypeName);
    HostData[] PollHostList();
    void RegisterHost(string gameTypeName, string gameName, string comment);
    void RegisterHost(string gameTypeName, string gameName);
    void UnregisterHost();
    void ClearHostList();
    string ipAddress { get; set; }
    int port { get; set; }
    int updateRate { get; set; }
    bool dedicatedServer { get; set; }
}
