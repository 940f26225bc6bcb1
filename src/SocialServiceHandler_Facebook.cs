/*
 * Facebook login provider for SocialService. It initializes the Facebook SDK if needed, logs the
 * user in with read permissions and exchanges the current access token for a GameSparks session
 * through FacebookConnectRequest, sending the client assembly version as script data. A cancelled
 * login completes the stream with no value and raises a static event, which
 * ObserveConnectionCancelled exposes. LogOut sends a GameSparks social disconnect for "FB" and
 * logs out of Facebook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

using UniRx;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class SocialServiceHandler_Facebook : ISocialServiceHandler
{
	[Zenject.Inject] void OnInject()
	{
		this.DebugLog("OnInject", "BEGIN");
	}

	public static UniRx.IObservable<Unit> ObserveConnectionCancelled()
	{
		return Observable.FromEvent(e => _onConnectionCancelled += e, e => _onConnectionCancelled -= e);
	}

	private static event Action _onConnectionCancelled;

	public string PlayerPrefsKey
	{
		get { return "SocialServiceHandler_Facebook"; }
	}

	public bool RequiresUnityAuthentication
	{
		get { return false; }
	}

	public UniRx.IObservable<GameSparks.Api.Responses.AuthenticationResponse> Authenticate()
	{
		DebugLog("Authenticate", "BEGIN");
		return Observable.Create<AuthenticationResponse>
		(
			(observer) =>
			{
				var safeObserver = new SafeObserver<AuthenticationResponse>(observer);


				CompositeDisposable compositeDisposable = new CompositeDisposable();

				// Disposing the subscription clears the safe observer and, with DEBUG_LOG, logs
				// the disposal.
				Disposable.Create(() => safeObserver.Clear()).AddTo(compositeDisposable);
				Disposable.Create(() => DebugLog("Authenticate", "Disposed!")).AddTo(compositeDisposable);


				this.Initialize().Subscribe
				(
					delegate
					{
						DebugLog("Authenticate", "Initialize.Subscribe");

						FB.ActivateApp();


						// https://developers.facebook.com/docs/facebook-login/permissions
						var permissionsOfInterest = new List<string>() { "public_profile", "email", "user_friends" };

						DebugLog("Authenticate", "permissions: " + String.Join(",", permissionsOfInterest.ToArray()));


						Action authenticateWithGameSparks = Functional.Lambda
						(
							delegate
							{
								// Both callers reach here with FB.IsLoggedIn true, so a current
								// token exists. The link, switch and display-name sync flags are
								// set to false, true and false.
								new FacebookConnectRequest()
									.SetAccessToken(AccessToken.CurrentAccessToken.TokenString)
									.SetDoNotLinkToCurrentPlayer(false)
									.SetSwitchIfPossible(true)
									.SetSyncDisplayName(false)
									.SetScriptData(new GSRequestData(this.ClientVersionScriptData))
									.Send
									(
										delegate(AuthenticationResponse response)
										{
											DebugLog("Authenticate", "FacebookConnectRequest response: " + response.JSONString);
											// Every response is passed on, errors included;
											// SocialService checks HasErrors.
											safeObserver.OnNext(response);
											safeObserver.OnCompleted();
										}
									);
							}
						);

						DebugLog("Authenticate", "FB.IsLoggedIn: " + FB.IsLoggedIn);
						if (FB.IsLoggedIn)
						{
							authenticateWithGameSparks();
						}
						else
						{
							FB.LogInWithReadPermissions
							(
								permissionsOfInterest,
								(result) =>
								{
									DebugLog("Authenticate", "FB.LogInWithReadPermissions: " + result);

									// Login state is checked instead of the result, so any outcome
									// that leaves the user logged in counts.
									if (FB.IsLoggedIn)
									{
										authenticateWithGameSparks();
									}
									else
									{
										DebugLog("Authenticate", "User cancelled login");

										_onConnectionCancelled.SafeEvaluate();

										// Completing without OnNext means SocialService emits no
										// status for a cancel.
										safeObserver.OnCompleted();
									}
								}
							);
						}
					}
				)
				.AddTo(compositeDisposable);


				return compositeDisposable;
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
					.SetSystemId("FB")
					.Send
					(
						delegate (SocialDisconnectResponse response)
						{
							DebugLog("LogOut", "Response: " + response.JSONString);

							// Emits true for any response, without checking it for errors.
							safeObserver.OnNext(true);
							safeObserver.OnCompleted();
						}
					);

				// Runs right after the request is sent, without waiting for its response.
				FB.LogOut();


				return Disposable.Create(() => safeObserver.Clear());
			}
		);
	}


	private Dictionary<string, object> ClientVersionScriptData
	{
		get { return new Dictionary<string, object>() { { "clientVersion", this.GetType().Assembly.GetName().Version.ToString() } }; }
	}


	private UniRx.IObservable<Unit> Initialize()
	{
		this.DebugLog("Initialize", "BEGIN\tFB.IsInitialized: " + FB.IsInitialized);

		if (FB.IsInitialized)
		{
			// Already initialized: a single value is emitted at once, so FB.Init is not called
			// again.
			return Observable.ReturnUnit();
		}


		return Observable.Create<Unit>
		(
			(observer) =>
			{
				SafeObserver<Unit> safeObserver = new SafeObserver<Unit>(observer);

				FB.Init(() =>
				{
					safeObserver.OnNext(Unit.Default);
					safeObserver.OnCompleted();
				});


				return Disposable.Create(() => safeObserver.Clear());
			}
		);
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	private void DebugLog(string method, object msg)
	{
		Debug.Log(string.Format("SocialServiceHandler_Facebook.{0}: {1}", method, msg));
	}
}
