/*
 * Google Play Games login provider for SocialService. On injection it configures and activates
 * PlayGamesPlatform with an ID token request. Authenticate signs in to Play Games, then sends the
 * server auth code and a display name to GameSparks in a GooglePlayConnectRequest. If that request
 * returns errors, it retries once with a fresh code. Because RequiresUnityAuthentication is true,
 * SocialService runs the Unity social sign-in before calling Authenticate. LogOut only sends a
 * GameSparks social disconnect for "GY".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UniRx;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Zenject;

public class SocialServiceHandler_GooglePlay : ISocialServiceHandler
{
	[Inject] private IGameSparksManager GameSparksManager;


	[Zenject.Inject] void OnInject()
	{
		this.DebugLog("OnInject", "BEGIN");

		// Runs once per handler instance at injection, so the platform is active before any
		// Authenticate call.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.RequestServerAuthCode(false)
			.RequestIdToken()
			.Build();

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}


	public string PlayerPrefsKey
	{
		get { return "SocialServiceHandler_GooglePlay"; }
	}

	public bool RequiresUnityAuthentication
	{
		get { return true; }
	}

	public UniRx.IObservable<GameSparks.Api.Responses.AuthenticationResponse> Authenticate()
	{
		this.DebugLog("Authenticate", "BEGIN");

		return Observable.Create<GameSparks.Api.Responses.AuthenticationResponse>
		(
			(observer) =>
			{
				SafeObserver<AuthenticationResponse> safeObserver = new SafeObserver<AuthenticationResponse>(observer);

				PlayGamesPlatform platform = PlayGamesPlatform.Instance;
				platform.Authenticate
				(
					delegate (bool success)
					{
						this.DebugLog("Authenticate", "PlayGamesPlatform, success: " + success);

						if (!success)
						{
							// A failed Play Games sign-in is reported as a stream error, not as a
							// response.
							safeObserver.OnError(new Exception("Google Play Games authentication failed"));
							safeObserver.OnCompleted();
							return;
						}


						string serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
						this.DebugLog("Authenticate", "PlayGamesPlatform.Instance: " + PlayGamesPlatform.Instance);
						this.DebugLog("Authenticate", "PlayGamesPlatform.Instance.IsAuthenticated: " + PlayGamesPlatform.Instance.IsAuthenticated());
						// Only whether a code exists is logged, never the code itself.
						this.DebugLog("Authenticate", "PlayGamesPlatform.Iinstance.GetServerAuthCode: " + (String.IsNullOrEmpty(serverAuthCode) ? "<none>" : "<redacted>"));


						string displayName = this.GameSparksManager.DisplayName;
						// Falls back to "?" when GameSparksManager has no display name, so the
						// request always carries one.
						if (String.IsNullOrEmpty(displayName))
						{
							displayName = "?";
						}

						new GooglePlayConnectRequest()
							.SetCode(serverAuthCode)
							.SetDisplayName(displayName)
							.SetRedirectUri("http://www.gamesparks.com/oauth2callback")
							.SetScriptData(new GSRequestData(this.ClientVersionScriptData))
							.Send
							(
								delegate(AuthenticationResponse response)
								{
									this.DebugLog("Authenticate", "Response: " + response.JSONString);

									if (response.HasErrors)
									{
										// An error response goes to a single retry instead of
										// being emitted; Reauthenticate completes the observer in
										// both outcomes.
										this.Reauthenticate(response, displayName, safeObserver);
										return;
									}

									safeObserver.OnNext(response);
									safeObserver.OnCompleted();
								}
							);
					}
				);


				// Disposal clears the safe observer; nothing here cancels the pending platform or
				// request callbacks.
				return Disposable.Create(() => safeObserver.Clear());
			}
		);
	}

	public UniRx.IObservable<bool> LogOut()
	{
		return Observable.Create<bool>
		(
			(observer) =>
			{
				SafeObserver<bool> safeObserver = new SafeObserver<bool>(observer);


				new SocialDisconnectRequest()
					.SetSystemId("GY")
					.Send
					(
						delegate (SocialDisconnectResponse response)
						{
							this.DebugLog("LogOut", "Response: " + response.JSONString);

							// Emits true for any response, without checking it for errors.
							safeObserver.OnNext(true);
							safeObserver.OnCompleted();
						}
					);


				return Disposable.Create(() => safeObserver.Clear());
			}
		);
	}


	private Dictionary<string, object> ClientVersionScriptData
	{
		get { return new Dictionary<string, object>() { { "clientVersion", this.GetType().Assembly.GetName().Version.ToString() } }; }
	}

	/// <summary>
	/// Asks Play Games for another server auth code and resends the connect request, this time
	/// without client-version script data. The retry's response is emitted as is, errors included.
	/// If no code comes back, the original failed response is emitted so the caller still sees its
	/// errors.
	/// </summary>
	private void Reauthenticate(AuthenticationResponse oldResponse, string displayName, SafeObserver<AuthenticationResponse> observer)
	{
		this.DebugLog("ReAuthenticate", "BEGIN");

		PlayGamesPlatform.Instance.GetAnotherServerAuthCode
		(
			true,
			delegate (string authCode)
			{
				if (authCode != null)
				{
					new GooglePlayConnectRequest()
						.SetCode(authCode)
						.SetDisplayName(displayName)
						.SetRedirectUri("http://www.gamesparks.com/oauth2callback")
						.Send
						(
							delegate (AuthenticationResponse response)
							{
								this.DebugLog("Authenticate", "Response: " + response.JSONString);

								observer.OnNext(response);
								observer.OnCompleted();
							}
						);
				}
				else
				{
					this.DebugLog("ReAuthenticate", "FAILED");

					observer.OnNext(oldResponse);
					observer.OnCompleted();
				}
			}
		);
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	private void DebugLog(string method, object msg)
	{
		Debug.Log(string.Format("SocialServiceHandler_GooglePlay.{0}: {1}", method, msg));
	}
}
