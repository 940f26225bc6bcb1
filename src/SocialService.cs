/*
 * Manages the connection for one social login provider, where T is the handler Zenject creates
 * once injection finishes. Connect can sign in through ISocialManager first. It then has the
 * handler authenticate with GameSparks, checks the server's required version against the client
 * assembly version and emits an AuthenticationStatus. Whether the service is in use is kept in
 * player prefs, while Connected lives only in memory and raises the change event.
 */
using System;
using System.Text;

using UnityEngine;

using UniRx;
using GameSparks.Api.Responses;
using GameSparks.Core;

using Zenject;


public class SocialService<T> : ISocialService
    where			T				: ISocialServiceHandler, new()
{
	[Inject] private IExceptionHandler ExceptionHandler;
	[Inject] private IInstantiator Instantiator;
	[Inject] private ISocialManager SocialManager;


	private bool _connected_internal;
	private AuthenticationStatus _authenticationStatus;
	private event Action<bool> _onConnectionChanged;

	private PlayerPrefsData<SocialService_PlayerPrefsData> _playerPrefsData_Internal;
	private ISocialServiceHandler _socialServiceHandler;


	[Inject] void OnInject()
	{
		this._socialServiceHandler = Instantiator.Instantiate<T>();
	}

	PlayerPrefsData<SocialService_PlayerPrefsData> PlayerPrefsData
	{
		get
		{
			if (this._playerPrefsData_Internal.IsNull())
			{
				// For the Facebook handler the key becomes
				// "SocialService.SocialServiceHandler_Facebook"; OnInject must have created the
				// handler first.
				string key = string.Format("{0}.{1}", "SocialService", this._socialServiceHandler.PlayerPrefsKey);
				var args = new object[] { key };
				this._playerPrefsData_Internal = this.Instantiator.Instantiate<PlayerPrefsData<SocialService_PlayerPrefsData>>(args);
			}

			return this._playerPrefsData_Internal;
		}
	}


	public bool UsingService
	{
		get { return this.PlayerPrefsData.Value.UsingService;}
		private set
		{
			// Saves only on an actual change, so repeated sets cause no write.
			if (this.UsingService != value)
			{
				this.PlayerPrefsData.Value.UsingService = value;
				this.PlayerPrefsData.Save();
			}
		}
	}

	public bool Connected
	{
		get { return this._connected_internal; }
		private set
		{
			// Listeners run before the field is updated, so reading Connected inside a listener
			// still gives the old value.
			this._onConnectionChanged.SafeEvaluate(value);
			this._connected_internal = value;
		}
	}


	public UniRx.IObservable<AuthenticationStatus> Connect()
	{
		// Thread abort is suspended when a subscriber arrives and resumed once the sequence
		// completes or errors.
		return Observable.Create<AuthenticationStatus>
		(
			(observer) =>
			{
				SafeObserver<AuthenticationStatus> safeObserver = new SafeObserver<AuthenticationStatus>(observer);

				CompositeDisposable disposables = new CompositeDisposable();
				disposables.Add(safeObserver.Disposable);


				Action handlerAuthenticate = Functional.Lambda
				(
					delegate
					{
						// The outer observer completes whenever the handler's stream ends. A
						// Facebook login cancel emits no response, so Connect can complete without
						// any status.
						this._socialServiceHandler.Authenticate().DoOnTerminate(() => { safeObserver.OnCompleted(); }).Subscribe
						(
							response =>
							{
								if (response.HasErrors)
								{
									safeObserver.OnNext(AuthenticationStatus.Failed);
									return;
								}


								if (VerifyRequiredVersion(response.ScriptData.GetGSData("RequiredVersion").GetString("version")))
								{
									UsingService = true;
									Connected = true;
									safeObserver.OnNext(AuthenticationStatus.Successful);
								}
								else
								{
									safeObserver.OnNext(AuthenticationStatus.UpdateRequired);
								}
							}
						)
						.AddTo(disposables);
					}
				);


				// Handlers such as Google Play need the Unity social sign-in first; if that fails,
				// Failed is emitted and the handler is never called.
				if (!this._socialServiceHandler.RequiresUnityAuthentication)
				{
					handlerAuthenticate();
				}
				else
				{
					int attempts = 0;
					this.SocialManager.Authenticate().Subscribe
					(
						delegate (bool success)
						{
							++attempts;

							if (!success)
							{
								safeObserver.OnNext(AuthenticationStatus.Failed);

								safeObserver.OnCompleted();
								return;
							}

							handlerAuthenticate();
						}
					)
					.AddTo(disposables);
				}


				return disposables;

			}
		)
		.DoOnSubscribe(this.ExceptionHandler.SuspendThreadAbort).DoOnTerminate(this.ExceptionHandler.ResumeThreadAbort);
	}

	public UniRx.IObservable<bool> Disconnect()
	{
		return this._socialServiceHandler.LogOut().Do
		(
			(bool _) =>
			{
				this.UsingService = false;
				this.Connected = false;
			}
		);
	}

	public UniRx.IObservable<bool> ObserveConnectionChanged()
	{
		return Observable.FromEvent<bool>(e => this._onConnectionChanged += e, e => this._onConnectionChanged -= e);
	}


	private class SocialService_PlayerPrefsData
	{
		public bool UsingService;
	}


	private Version ClientVersion
	{
		get { return this.GetType().Assembly.GetName().Version;}
	}


	private bool VerifyRequiredVersion(string requiredVersionString)
	{
		// new Version throws on a null or malformed version string.
		Version requiredVersion = new Version(requiredVersionString);
		Version clientVersion = this.ClientVersion;

		if (clientVersion < requiredVersion)
		{
			Debug.LogWarning("Social AUTH Update Required: Current Version [" + clientVersion + "] Required Version [" + requiredVersion + "]");
			return false;
		}

		return true;
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	private void DebugLog(string method, string msg)
	{
		Debug.LogFormat("SocialService[{0}].{1}: {2}", this._socialServiceHandler.PlayerPrefsKey, method, msg);
	}
}
