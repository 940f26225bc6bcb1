/*
 * Describes the GameSparks backend service on top of IAuthentication: sending controller requests,
 * downloading items, error logging, and handling connection loss and reconnection.
 */
using System;
using System.Collections;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

public interface IGameSparksManager : IAuthentication {
    IObservable<GetDownloadableResponse> RequestDownloadable(string shortCode);
    IObservable<bool> ObserveNewPlayer();
    /// <summary>
    /// The observable form yields a string, and the callback form passes a bool and a string;
    /// dataParams comes last because a params array must.
    /// </summary>
    IObservable<string> SendRequest(string controller, string message, params object[] dataParams);
    void SendRequest(string controller, string message, Action<bool, string> callback, params object[] dataParams);
    void SendRequestNoRetry(string controller, string message, Action<bool, string> callback, params object[] dataParams);
    void ResetGS();
    void FreezeQuit();
    void Reconnect();
    void AttemptingToReconnect();
    void ForceReconnect();
    void ConnectionLost(bool restart);
    /// <summary>
    /// success defaults to false, and that default is compiled into each caller.
    /// </summary>
    void CancelReconnect(bool success = false);
    void HideDisconnectMessage();
    void AuthenticateUsingDevice();

    bool Reconnecting { get; }
    bool ConnectionImpossible { get; }
    bool AssumeNetworkNotReachable { get; set; }

    /// <summary>
    /// Returns an IEnumerator, so it gives no direct result; a caller drives it, for example with
    /// StartCoroutine.
    /// </summary>
    IEnumerator SetGsServer();
    void SendErrorLog(string eventName, string error, string requestData);
}
