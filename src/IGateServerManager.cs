/*
 * Declares the gate-server contract: readiness and initialization streams, a maintenance flag with
 * an update stream, a coroutine that sets the server, and popups for a lost connection,
 * maintenance and reconnecting.
 */
using UnityEngine;
using UniRx;
using System;
using System.Collections;

public interface IGateServerManager
{
    bool MaintenanceMode { get; }
    IObservable<Unit> GetUpdatedMaintenanceStatus();
    IObservable<Unit> WhenReady();
    IObservable<Unit> WhenInitialized();
    IEnumerator SetGsServer();
    void ShowConnectionLost(bool restart, bool tapClose = false);
    void ShowMaintenancePopup();
    void ShowNoNetworkReconnecting(bool closeable);
    void SetGsServerFromPlayerPrefs();
}
