#define INFO_LOG

using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using UniRx;
using UnityEngine;
using Zenject;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Text.RegularExpressions;

public class GameSparksManager : MonoBehaviour, IGameSparksManager, IDisposable, IAuthentication
{
	private const string kInfo_Reconnect_Title = "error_reconnect_title";
	private const string kInfo_Reconnect_Message = "error_reconnect_message";
	private const string kInfo_Reconnect_Fail = "error_reconnect_fail";
	private const string kInfo_Reconnect_Fail_Appendix = "error_reconnect_fail_appendix";
	private const string kLatest_Version = "latest_version";

	[Inject] private IInstanceProvider		 InstanceProvider;
	[Inject] private IThreadManager			 ThreadManager;
	[Inject] private ITimerManager			 TimerManager;
	[Inject] private IUpdateManager			 UpdateManager;
	[Inject] private SmartConsole			 SmartConsole;
	[Inject] private IExceptionHandler		 ExceptionHandler;
	[Inject] private ISocialManager			 SocialManager;
	[Inject] private ILocalizationManager	 LocalizationManager;
	[Inject] private CurrentMatchParameters	 CurrentMatchParameters;
	[Inject] private IGateServerManager		 GateServerManager;
	[Inject(Id = "PopupStack")]	private IMenuStack PopupStack;

	private string _displayName;
	public string DisplayName
	{
		get { return this._displayName; }
		private set
		{
			this._displayName = value; Functional.SafeEvaluate(onDisplayNameChanged, value);
		}
	}
	/// <summary>
	/// True if returned DisplayName is valid (i.e. not null or "?")
	/// </summary>
	public bool IsValidDisplayName { get {
			return (DisplayName.IsNull() == false) && (DisplayName != "?");
		}
	}

	public string CountryCode { get; private set; }

	public bool CountryIsEU
	{
		get
		{
			bool eu = false;

			switch (this.CountryCode)
			{
					case "AT":
					case "BE":
					case "BG":
					case "HR":
					case "CY":
					case "CZ":
					case "DK":
					case "EE":
					case "FI":
					case "FR":
					case "DE":
					case "GR":
					case "HU":
					case "IE":
					case "IT":
					case "LV":
					case "LT":
					case "LU":
					case "MT":
					case "NL":
					case "PL":
					case "PT":
					case "RO":
					case "SK":
					case "SI":
					case "ES":
					case "SE":
					case "GB":
						{
							eu = true;
							break;
						}
					default:
						{
							break;
						}
			}

			return eu;
		}
	}


	public string UserId { get; private set; }

	public string ReadableUserId
	{
		get
		{
			return Regex.Replace (this.UserId, ".{4}", "$0-").Trim(new[]{'-'});
		}
	}

	public IObservable<string> ObserveDisplayNameChanged()
	{
		return Observable.FromEvent<string>(e => onDisplayNameChanged += e, e => onDisplayNameChanged -= e);
	}

	public IObservable<SetDisplayNameResult> ObserveSetDisplayName(string displayName)
	{
		string originalDisplayName = this.DisplayName;
		DisplayName = displayName;

		return Observable.Create<SetDisplayNameResult>(o => {
			var observer = o;

			new ChangeUserDetailsRequest ().SetDisplayName (displayName).Send ((ChangeUserDetailsResponse response) => {
					if (observer != null)
					{
						Action<SetDisplayNameResult> onComplete = Functional.Lambda<SetDisplayNameResult>((result) => {
							if (observer != null) { observer.OnNext (result); }
						});

						if (response.HasErrors == true)
						{
							DisplayName = originalDisplayName;

							if (response.Errors.GetString ("ChangeUserDetailsException") == "DisplayName Unavailable") {
								onComplete(SetDisplayNameResult.Unavailable);
							} else {
								onComplete(SetDisplayNameResult.Error);
							}
						}
						else
						{
							onComplete(SetDisplayNameResult.Success);
						}

						if (observer != null) 
						{ 
							observer.OnCompleted(); 
						}
					}
				});

			// Return the disposable
			return Disposable.Create(() => {
					observer = null;
				});
		});
	}

	public IObservable<bool> ObserveNewPlayer()
	{
		return Observable.FromEvent<bool>(e => onNewPlayer += e, e => onNewPlayer -= e);
	}

	private UniRx.CompositeDisposable _reconnectDisposables = null;
	private UniRx.CompositeDisposable _disposables = null;
	private IDisposable _authenDisposable = null;

	private event Action<bool> onNewPlayer;
	private event Action<string> onDisplayNameChanged;

	public void Dispose()
	{
		if (_disposables != null)
		{
			_disposables.Dispose();
			_disposables = null;
		}
		
		if (_reconnectDisposables != null)
		{
			_reconnectDisposables.Dispose();
			_reconnectDisposables = null;
		}
	}

	protected virtual void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);

		_networkQueue = new Queue<GsLogEventData>();
	}

	public IObservable<Unit> WhenReady()
	{
		if (GS.Authenticated && _detailsReceived)
		{
			return Observable.ReturnUnit();
		}

		return this.UpdateManager.WhenAsObservable(() => {
			return GS.Authenticated && _detailsReceived;
		});
	}

	#region accounts & data

	public IObservable<GetDownloadableResponse> RequestDownloadable(string shortCode)
	{
		return new GetDownloadableRequest().SetShortCode(shortCode).Observe<GetDownloadableRequest, GetDownloadableResponse>();
	}

	public void SendRequest(string controller, string message, Action<bool, string> callback, params object[] dataParams)
	{
		CallQueued(new GsLogEventData(controller, message, callback, dataParams));
	}

	public IObservable<string> SendRequest(string controller, string message, params object[] dataParams) 
	{
		return Observable.FromCoroutine<string>((observer, cancellationToken) => SendRequestObservableAsync(observer, cancellationToken, controller, message, dataParams));
	}

	private IEnumerator SendRequestObservableAsync(IObserver<string> observer, UniRx.CancellationToken cancellationToken, string controller, string message, params object[] dataParams)
	{
		var call = new GsLogEventData (controller, message, (result, response) => {
			// Prevents observer from getting two calls to OnComplete() and/or OnNext()
			var localObserver = new UniRx.SafeObserver<string>(observer);
			if (result) {
				localObserver.OnNext (response);
				localObserver.OnCompleted ();
			} else {
				localObserver.OnError (new Exception (controller + "_" + message + ": request failed"));
			}
		}, dataParams);

		this._networkQueue.Enqueue (call);

		if (_queueCoroutineRunning == false) 
		{
			yield return StartCoroutine (QueuedNetworkRoutine ());
		}
	}


	public void SendRequestNoRetry(string controller, string message, Action<bool, string> callback, params object[] dataParams)
	{
		var call = new GsLogEventData(controller, message, callback, dataParams);
		call.retry = false;

		CallQueued(call);
	}

	protected void CallQueued(GsLogEventData call)
	{
		this._networkQueue.Enqueue(call);

		if (_queueCoroutineRunning == false)
		{
			StartCoroutine(QueuedNetworkRoutine());
		}
	}

	private IEnumerator QueuedNetworkRoutine()
	{
		this._queueCoroutineRunning = true;

		while (0 < this._networkQueue.Count)
		{
			var call = this._networkQueue.Dequeue();
			yield return NetworkRoutine(call);
		}

		this._queueCoroutineRunning = false;
	}

	private IEnumerator NetworkRoutine (GsLogEventData call)
	{
		yield return SendRequestIEnumerator (call.retry, call.controller, call.message, call.callback, call.dataParams);
	}

	private IEnumerator SendRequestIEnumerator(bool retry, string controller, string message, Action<bool, string> callback, params object[] dataParams)
	{
		bool responseRecv = false;
		bool waitingForResponse = false;
		
		float lastSendTime = Time.realtimeSinceStartup;
		int retryCount = 0;
		const float SEND_INTERVAL = 5f;
		const int MAX_SEND_RETRIES = 3;

		string logEventName = controller + "_" + message;
		string responseData = null;

		var request = new LogEventRequest().SetEventKey(logEventName);
		for (int i = 0; i < dataParams.Length; i += 2) {
			var key = (string)dataParams [i];
			var val = dataParams [i + 1];
			var valType = val.GetType ();
			if (valType == typeof(string)) {
				request.SetEventAttribute (key, (string)val);
			} else if (valType == typeof(int)) {
				request.SetEventAttribute (key, (int)val);
			} else if (valType == typeof(long)) {
				request.SetEventAttribute (key, (long)val);
			} else {
				throw new System.NotSupportedException ("Unsupported type: " + valType + " for: " + key);
			}
		}

		do {
			// Wait for timeout if still waiting
			// wait if last request is in progress, no response yet, and not last try yet
			if (Time.realtimeSinceStartup - lastSendTime < SEND_INTERVAL &&
				waitingForResponse) {
				yield return null;
			}

			// Seen a deadlock once at this location
			// GS.Authenticated = false, GS.Available = true
			// so making sure GS.Authenticated is true by authenticating
			if (GS.Authenticated == false){
				GS.Disconnect();
				GS.Reconnect();
				AuthenticateDevice();
				while (GS.Authenticated == false &&
					Time.realtimeSinceStartup - lastSendTime < SEND_INTERVAL) {
					yield return null;
				}
			}

			// Attempt
			lastSendTime = Time.realtimeSinceStartup;
			retryCount++;

			if (GS.Authenticated)
			{
				waitingForResponse = true;

				var theRequest = request;

				request.Send((response) => {
					waitingForResponse = false;
					
					if (response.HasErrors)
					{
						responseData = response.Errors.JSON;

						var baseData = response.Errors.BaseData;

						// auth error will always trigger reconnection
						this.SendErrorLog (controller + "_" + message, response.Errors.JSON, theRequest.JSONString);

						if (baseData.ContainsKey("authentication"))
						{
							var error = (string)baseData.GetValue("authentication");

							string logMessage = string.Format ("SendRequest Error: {0}_{1}:{2}\n{3}", controller, message, response.Errors.JSON, System.Environment.StackTrace);

							Debug.Log ("GS.Authenticated: " + GS.Authenticated + " | " + logMessage);

							if (error == "NOTAUTHORIZED") {
								Debug.Log (controller + "_" + message + ": " + responseData + "\n" + theRequest.JSONString);

								return;
							}
						}

						if (baseData.ContainsKey("error"))
						{
							var error = (string)baseData.GetValue("error");

							if (error.Contains ("timeout")) {
								// retry on timeout
								return;
							}

						}
						throw new Exception(controller + "_" + message + ": " + response.Errors.JSON);
					}
					else
					{
						if (response.ScriptData != null)
						{
							var newData = response.ScriptData.GetGSData("Response");
							responseData = newData.JSON;
						}
						else if (response.BaseData != null)
						{
							responseData = response.BaseData.JSON;
						}
						responseRecv = true;
						retryCount = 0;
					}
				});
			}

			// Wait for response
			while (responseRecv == false &&
				Time.realtimeSinceStartup - lastSendTime < SEND_INTERVAL) {
				yield return null;
			}

			waitingForResponse = false;

			// retry while no response
		}
		while (responseRecv == false &&
			retryCount < MAX_SEND_RETRIES &&
			retry == true);

		if (responseRecv)
		{
			callback(true, responseData);
		}
		else
		{
			callback(false, null);
		}
	}

	public void SendErrorLog(string eventName, string error, string requestData)
	{
		IGSPlatform platform = GS.Instance.GSPlatform;
			
		string baseURL = string.Format ("https://{0}.{1}.gamesparks.net/callback/{0}/{2}/{3}",
			platform.ApiKey, 
			platform.ApiStage, 
			"exceptionLog", 
			this.getExceptionLogApiSecret ());

		WWWForm form = new WWWForm ();
		form.AddField ("userid", this.UserId);
		form.AddField ("event", eventName);
		form.AddField ("request", requestData);
		form.AddField ("error", error);
		form.AddField ("stacktrace", Environment.StackTrace);

		WWW request = new WWW (baseURL, form.data);
		this.sendWWW (request);
	}

	private IEnumerator sendWWW(WWW request)
	{
		yield return request;
	}

	private string getExceptionLogApiSecret()
	{
		string server = PlayerPrefs.GetString ("server");

		string exceptionLogApiSecret = string.Empty;


		switch (server)
		{
			case "GAMESPARKS_SERVER_DEVELOP":
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_DEVELOP";
				}
				break;
			case "GAMESPARKS_SERVER_INTERNAL":
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_INTERNAL";
				}
				break;
			case "GAMESPARKS_SERVER_EXTERNAL":
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_EXTERNAL";
				}
				break;
			case "GAMESPARKS_SERVER_STAGING":
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_STAGING";
				}
				break;
			case "GAMESPARKS_SERVER_LIVE":
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_LIVE";
				}
				break;
			case "GAMESPARKS_SERVER_COG_LIVE":
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_COG_LIVE";
				}
				break;
			default:
				{
					exceptionLogApiSecret = "EXCEPTION_LOG_SECRET_COG_LIVE";
				}
				break;
		}

		return exceptionLogApiSecret;
	}

	private Queue<GsLogEventData> _networkQueue;

	private bool _queueCoroutineRunning = false;
	#endregion

	#region Authentication
	private bool _authenticated = false;

	private bool _detailsReceived = false;

	public bool Authenticated
	{
		get { return this._authenticated && this._detailsReceived; }
	}

	public void WhenAuthenticated(Action action)
	{
		if (this._authenDisposable != null)
		{
			this._authenDisposable.Dispose();
		}

		this._authenDisposable = this.UpdateManager.WhenAsObservable(() => this.Authenticated).Subscribe(action);
	}

	#region Console Commands
	public void CheatLogin(string msg)
	{
		var split = msg.Split (' ');

		if (split.Length != 3)
		{
			Debug.LogWarning ("login command requires username and password ie 'login name pass'");
			return;
		}

		this.Login (split [1], split [2]);
	}
	#endregion

	private void HandleNewPlayer(bool newPlayer)
	{
		if (newPlayer)
		{
			this.CleanPlayerPrefsForNewPlayer();
			Functional.SafeEvaluate(onNewPlayer, true);
		}
	}

	private void CleanPlayerPrefsForNewPlayer()
	{
		PlayerPrefs.DeleteKey("CurrentStep");
		PlayerPrefs.DeleteKey("IntroMatchPlayed");
		PlayerPrefs.DeleteKey("AiMatchCount");
	}

	private System.Version ClientVersion { 
		get { 
			return this.GetType ().Assembly.GetName ().Version;
		}
	}
	private System.Collections.Generic.Dictionary<string, object> ClientVersionScriptData { 
		get { 
			return new System.Collections.Generic.Dictionary<string, object> () {
				{"clientVersion", this.GetType ().Assembly.GetName ().Version.ToString ()}
			};
		}
	}

	private bool VerifyRequiredVersion(string requiredVersionString)
	{
		System.Version requiredVersion = new System.Version (requiredVersionString);
		System.Version clientVersion = ClientVersion;

		if (clientVersion < requiredVersion) {
			Debug.LogWarning ("Update Required: Current Version [" + clientVersion + "] Required Version [" + requiredVersion + "]");
			ShowForceUpdatePopup ();
			return false;
		} else {
			Debug.Log ("Version OK: Current Version [" + clientVersion + "] Required Version [" + requiredVersion + "]");
		}

		return true;
	}

	private void Login(string username, string password)
	{
		Debug.LogFormat ("Login: {0}", username);

		new AuthenticationRequest().SetUserName(username).SetPassword(password).SetScriptData(new GSRequestData(this.ClientVersionScriptData)).Send((response) => 
			{
				if (response.HasErrors)
				{
					Debug.LogWarning("Login failed, switching to AuthenticateDevice");
					AuthenticateDevice();
				}
				else
				{
					if (VerifyRequiredVersion (response.ScriptData.GetGSData ("RequiredVersion").GetString ("version"))) {
						this.DisplayName = response.DisplayName;
						this.UserId = response.UserId;
						this.StoredUsername = username;
						this.StoredPassword = password;
						this._authenticated = true;

						this.UpdateAccountDetails();
                        LogInfo("Login ok: " + username + " {\"_id\": \"" + UserId + "\"}");
                    }
				}
			});
	}

	private void AuthenticateDevice()
	{
		Debug.LogFormat("AuthenticateDevice()");

		FortressDeviceAuthenticationRequest request = new FortressDeviceAuthenticationRequest();

        ((DeviceAuthenticationRequest)request.SetDisplayName("?").SetScriptData(new GSRequestData(this.ClientVersionScriptData))).Send ((response) => 
			{
				if (!response.HasErrors)
				{
					if (VerifyRequiredVersion (response.ScriptData.GetGSData ("RequiredVersion").GetString ("version") )) {

						this.DisplayName = response.DisplayName;
						this.UserId = response.UserId;
						this._authenticated = true;

						var isNewPlayer = response.NewPlayer.HasValue ? response.NewPlayer.Value : false;
						this.HandleNewPlayer(isNewPlayer);

						this.UpdateAccountDetails();
                        LogInfo("Device Authenticated: {\"_id\": \"" + UserId + "\"}");
                    }
				}
				else
				{
					Debug.LogError("Error Authenticating Device...");
					throw new Exception("Error Authenticating Device: " + response.Errors.JSON);
				}
			});
	}

	public void AuthenticateUsingDevice()
	{
		this.AuthenticateDevice ();
	}

	private void AuthenticateWithService(SocialServiceType socialServiceType)
	{
		this.SocialManager.ConnectService(socialServiceType).Subscribe((status) => {
			if (status == AuthenticationStatus.UpdateRequired)
			{
				this.ShowForceUpdatePopup();
			}
			else if (status == AuthenticationStatus.Success)
			{
				this._authenticated = true;

				this.UpdateAccountDetails();
			}
			else
			{
				Debug.LogWarning(socialServiceType + " authentication failed, switching to AuthenticateDevice");
				this.AuthenticateDevice();
			}
		}).AddTo(this._disposables);
	}

	private void ShowForceUpdatePopup()
	{
		var popupParams = new InfoController.InfoParams {
			Message = this.LocalizationManager.Localize(kLatest_Version),
			CloseByTap = false
		};

		this.PopupStack.PushMenu("Popups/ForceUpdatePopup", popupParams, true);
	}

	private void UpdateAccountDetails()
	{
		this.UpdateManager.WhenAsObservable(() => {
			return GS.Available && GS.Authenticated;
		}).Subscribe(() => 
			{
				this.GetAccountDetails()
					.Retry(10)
					.Catch((Exception exception) => {
						return Observable.Empty<AccountDetailsResponse>();
					})
					.Subscribe((response) => 
					{
						Debug.LogWarning("UpdateAccountDetails success");
						this.DisplayName = response.DisplayName;
						this.UserId = response.UserId;
						this.CountryCode = response.Location.Country;
						this._detailsReceived = true;
					}).AddTo(this._disposables);
			}).AddTo(this._disposables);
	}

	private IObservable<AccountDetailsResponse> GetAccountDetails()
	{
		return Observable.Create<AccountDetailsResponse>((observer) => {
			
			var safeObserver = new SafeObserver<AccountDetailsResponse>(observer);
			
			var disposables = new CompositeDisposable();
			
			Disposable.Create(() => {
				safeObserver.Clear();
			}).AddTo(disposables);
			
			new AccountDetailsRequest().Send((response) => 
				{
					if (response.HasErrors)
					{
						Debug.LogError("Error retrieving Account Details: " + response.Errors.JSON);
						safeObserver.OnError(new Exception("Error retrieving Account Details: " + response.Errors.JSON));
					}
					else
					{
						safeObserver.OnNext(response);
						safeObserver.OnCompleted();
					}
				});
			
			return disposables;
		});
	}

	private string StoredUsername
	{
		get
		{
			var key = "username";
			return PlayerPrefs.GetString(key, null);
		}

		set
		{
			var key = "username";
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}

	private string StoredPassword
	{
		get
		{
			var key = "password";
			return PlayerPrefs.GetString(key, null);
		}

		set
		{
			var key = "password";
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}

	private void Authenticate()
	{
		Debug.Log ("Authenticate");

		if (this.SocialManager.UsingService(SocialServiceType.Facebook))
		{
			this.AuthenticateWithService(SocialServiceType.Facebook);
		}
		else if (this.SocialManager.UsingService(SocialServiceType.GooglePlay))
		{
			this.AuthenticateWithService(SocialServiceType.GooglePlay);
		}
		else if (!string.IsNullOrEmpty(this.StoredUsername) && !string.IsNullOrEmpty(this.StoredPassword))
		{
			this.Login(this.StoredUsername, this.StoredPassword);
		}
		else
		{
			this.AuthenticateDevice();
		}
	}

	#region Console Commands
	public void CheatRegister(string msg)
	{
		var split = msg.Split(' ');
        
		if (split.Length != 3)
		{
			Debug.LogWarning("register command requires username and password ie 'register name pass'");
			return;
		}
        
		this.Register(split[1], split[2]);
	}
    
	public void CheatPrintServer()
	{
		string key = "server";
		string data = PlayerPrefs.GetString(key);

		this.SmartConsole.Print("Server: " + data);
	}

	public void CheatDisconnect()
	{
		this.SmartConsole.Print("Disconnecting...");
		GS.Disconnect();
		this.UpdateManager.WhenAsObservable(() => {
			return GS.Authenticated == false;
		}).Subscribe(() => {
			this.SmartConsole.Print("Application was disconnected. Authenticated = " + GS.Authenticated);
		}).AddTo(this._disposables);
	}
	#endregion

	public void Register(string username, string password)
	{
		new ChangeUserDetailsRequest().SetUserName(username).SetNewPassword(password).Send((response) =>
			{
				if (!response.HasErrors)
				{
					this._authenticated = true;
				}
				else
				{
					this.StoredUsername = username;
					this.StoredPassword = password;
					
					Debug.LogError("Error Authenticating Device...");
					throw new Exception("Error Authenticating Device: " + response.Errors.JSON);
				}
			});
	}
	#endregion

	public void ConnectionLost(bool restart)
	{
		this.GateServerManager.ShowConnectionLost(restart, true);
	}

	public void FreezeQuit()
	{
		#if UNITY_ANDROID && !DEVELOPMENT_BUILD && !UNITY_EDITOR
		AndroidJavaClass jClassPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jActivity = jClassPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		jActivity.Call("freezeQuit");
		#endif
	}

	public System.Collections.IEnumerator SetGsServer()
	{
		yield return this.GateServerManager.SetGsServer();
	}

	#region Reconnection
	private bool _reconnecting = false;
	private bool _connectionImpossible = false;

	public void Reconnect()
	{
		Debug.LogWarning("GameSparksManager.Reconnect()");
		GameSparksAvailableHandler(GS.Available, false);
	}

	public void ForceReconnect()
	{
		Debug.LogWarning("GameSparksManager.ForceReconnect()");
		GameSparksAvailableHandler(false, false);
	}

	public void AttemptingToReconnect()
	{
		Debug.LogWarning("GameSparksManager.AttemptingToReconnect()");
		GameSparksAvailableHandler(GS.Available, true);
	}

	private void GameSparksAvailableHandler(bool available, bool attemptingToReconnect = false)
	{
		if (_reconnecting || _connectionImpossible)
		{
			return;
		}

		if (_reconnectDisposables != null)
		{
			_reconnectDisposables.Dispose();
			_reconnectDisposables = null;
		}
		_reconnectDisposables = new CompositeDisposable();

		if (!available)
		{
			Debug.Log("GameSparksAvailableHandler:: GameSparks is NOT available");

			if (!AssumeNetworkNotReachable && Application.internetReachability != NetworkReachability.NotReachable)
			{
				Debug.Log("GameSparksAvailableHandler:: Network not reachable");
				_reconnecting = true;
				_connectionImpossible = false;
				_authenticated = available;

				if (this.GateServerManager.MaintenanceMode)
				{
					Debug.Log("GameSparksAvailableHandler:: Server is in maintenance");
					this.GateServerManager.ShowMaintenancePopup();
					return;
				}

				Debug.LogFormat("GameSparksAvailableHandler:: GS NOT AVAILABLE, Not in maintenance, disconnect, network reachability: {0}", Application.internetReachability);
				GS.Reconnect();
				Authenticate();

				this.UpdateManager.WhenAsObservable(() => GS.Available).Subscribe(() => {
					CancelReconnect(true);
				}).AddTo(_reconnectDisposables);
			}
			else
			{
				if (attemptingToReconnect)
				{
					return;
				}

				_connectionImpossible = true;
				_reconnecting = false;
				CancelReconnect(false);

				var battleGameState = this.InstanceProvider.Get<IBattleGameState>();
				var connectionStateObserver = this.InstanceProvider.Get<IConnectionStateObserver>();
				if (battleGameState != null && connectionStateObserver != null)
				{
					connectionStateObserver.ForceLoseAndQuit();
					return;
				}

				FreezeQuit();
			}
		}
		else
		{
			_connectionImpossible = false;
			_reconnecting = false;

			if (GameSparksSettings.PreviewBuild)
			{
				Debug.LogWarning("GameSparks Preview mode");
			}
			if (GameSparksSettings.DebugBuild)
			{
				Debug.LogWarning("GameSparks Debug mode");
			}

			Authenticate();
		}
	}

	public void HideDisconnectMessage()
	{
		if (PopupStack == null || PopupStack.CurrentMenu == null)
		{
			return;
		}

		var infoController = PopupStack.CurrentMenu.GetComponent<InfoController>();
		if (infoController == null)
		{
			return;
		}

		string titleKey = ((InfoController.InfoParams)infoController.MenuParams).TitleKey;
		if (PopupStack.Count > 0 && titleKey == "attempting_to_reconnect_title")
		{
			this.UpdateManager.WhenAsObservable(() => {
				return PopupStack.CurrentMenu != null;
			}).Subscribe(() => {
				PopupStack.PopMenu(true);
			}).AddTo(this._disposables);
		}
	}

	public void CancelReconnect(bool success = false)
	{
		Debug.LogFormat("CancelReconnect:: {0}", _reconnecting);

		if (_reconnectDisposables != null)
		{
			_reconnectDisposables.Dispose();
		}

		if (!_reconnecting)
		{
			return;
		}
		_reconnecting = false;

		LogInfo("Reconnect was canceled");

		if (success)
		{
			this.UpdateManager.WhenAsObservable(() => {
				return PopupStack.CurrentMenu != null && PopupStack.CurrentMenu.GetComponent<InfoController>() != null;
			}).Subscribe(() => {
				PopupStack.PopMenu(true);
			}).AddTo(this._disposables);
		}
	}
	#endregion

	public bool Reconnecting { get { return _reconnecting; } }
	public bool ConnectionImpossible { get { return _connectionImpossible; } }

	public bool AssumeNetworkNotReachable { get; set; }

	private string GetFailString()
	{
		return this.LocalizationManager.Localize(kInfo_Reconnect_Fail) + "\n" + this.LocalizationManager.Localize(kInfo_Reconnect_Fail_Appendix);
	}

	public void ResetGS()
	{
		Dispose();
		_disposables = new UniRx.CompositeDisposable ();
		_reconnectDisposables = new CompositeDisposable();
		_reconnecting = false;
		_connectionImpossible = false;
		AssumeNetworkNotReachable = false;
		
		UpdateManager.WhenAsObservable(() => GS.Available).Subscribe(() => {
			HandleGameSparksAvailable();
		}).AddTo(_disposables);
	}

	[Inject]
	private void OnInject()
	{
		AssumeNetworkNotReachable = false;
		Debug.LogError("GameSparksManager Injecting...");

		ResetGS();

		// register console commands
		this.SmartConsole.ObserveCommand("login").Subscribe(this.CheatLogin).AddTo(this._disposables);
		this.SmartConsole.ObserveCommand("register").Subscribe(this.CheatRegister).AddTo(this._disposables);
		this.SmartConsole.ObserveCommand("server").Subscribe(this.CheatPrintServer).AddTo(this._disposables);
		this.SmartConsole.ObserveCommand("disconnect").Subscribe(this.CheatDisconnect).AddTo(this._disposables);

		SessionTerminatedMessage.Listener = SessionTerminated;

		// self register
		this.InstanceProvider.Register<IGameSparksManager>(this).AddTo(this._disposables);
	}

	private void HandleGameSparksAvailable() {
		CancelReconnect(true);
	}

	private void ResetAndReconnect() {
		GS.Reset();
		
		this.TimerManager.ObserveAfter(1.3f).Subscribe(() => {
			// if available then try to authenticate for 4 secs
			float start = Time.time;
			this.UpdateManager.WhenAsObservable(() => GS.Available || Time.time > start + 4f).Subscribe(
				() => {
					GameSparksAvailableHandler(GS.Available);
				}).AddTo(this._disposables);
		}).AddTo(this._disposables);
	}

	private void SessionTerminated (SessionTerminatedMessage msg)
	{
		// disconnected by the server
		_connectionImpossible = true;
		
		Debug.Log ("Disconnection :: SessionTerminated(msg) in GameSparksManager.cs");
        PopupStack.PushMenu("Popups/SessionTerminatedPopup", true, false);
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log (msg);
	}

	[System.Diagnostics.Conditional("INFO_LOG")]
	private void LogInfo(string msg)
	{
		Debug.Log (msg);
	}

}
