/*
 * Picks which backend server the game client talks to and tracks whether that server is in
 * maintenance, using a JSON document fetched over HTTP plus values kept in PlayerPrefs.
 * SetGsServer fetches the document, finds the entry for this build's version, applies that
 * server's credentials to GameSparksSettings and, if the server differs from the stored one, saves
 * state and restarts the client. GetUpdatedMaintenanceStatus re-reads only the maintenance map for
 * the stored server. Callers wait on the _isInitalized and _isReady flags through WhenInitialized
 * and WhenReady. The three popup helpers choose localized text by system language and push an info
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using Debug = UnityEngine.Debug;

public class GateServerManager : IGateServerManager, IDisposable
{
    #region Private

    readonly CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Shared result of every check path; read by MaintenanceMode and by
    /// GetUpdatedMaintenanceStatus when deciding whether to show the maintenance popup.
    /// </summary>
    bool _maintenanceMode;
    /// <summary>
    /// Set true only after a version response arrives successfully; WhenInitialized waits for it.
    /// </summary>
    bool _isInitalized;
    /// <summary>
    /// Set false at the start of a maintenance check and true again on every outcome, so WhenReady
    /// and GetUpdatedMaintenanceStatus complete only after the check resolves.
    /// </summary>
    bool _isReady;



    #endregion

    #region Injected

    
    [Inject] IExceptionHandler ExceptionHandler;
    [Inject] GameSparksUnity GameSparksUnity;
    [Inject] IUpdateManager UpdateManager;
    [Inject] ILocalizationManager LocalizationManager;
    /// <summary>
    /// Bound by the "PopupStack" id; all three popup helpers push onto this stack.
    /// </summary>
    [Inject(Id = "PopupStack")] IMenuStack PopupStack;

    #endregion

    #region Public

    #region Properties

    public bool MaintenanceMode {
        get { return _maintenanceMode; }
    }

    #endregion

    #region IDisposable

    public void Dispose() {
        _disposables.Dispose();
    }

    #endregion

    #region implements IGateServerManager
    /// <summary>
    /// WhenAll over the single observable that UpdateManager builds from _isReady, so the Unit
    /// arrives and the log runs once that source completes.
    /// </summary>
    public IObservable<Unit> WhenReady()
    {
        return Observable.WhenAll(UpdateManager.WhenAsObservable(() => _isReady))
            .DoOnCompleted(()=>
            {
                Debug.Log("GateServerManager is Ready");
            });
    }

    public IObservable<Unit> WhenInitialized()
    {
        return Observable.WhenAll(UpdateManager.WhenAsObservable(() => _isInitalized))
            .DoOnCompleted(()=>
            {
                Debug.Log("GateServerManager is Initialized");
            });
    }

    /// <summary>
    /// The version request starts when the coroutine first advances; the response is handled later
    /// in the subscription, so callers that need the result wait on WhenInitialized.
    /// </summary>
    public IEnumerator SetGsServer() 
    {
        yield return setGsServerDisposable();
    }

    /// <summary>
    /// The check must start before the wait is built: it drops _isReady to false first, otherwise
    /// the wait would see the true left by OnInject or an earlier check and complete at once with a
    /// stale flag.
    /// </summary>
    public IObservable<Unit> GetUpdatedMaintenanceStatus() {
        checkMaintenanceStatusWWW();
        return Observable.WhenAll(UpdateManager.WhenAsObservable(() => _isReady))
            .DoOnCompleted(() => {
                // Uses the non-closeable popup, so a confirmed maintenance state blocks the player
                // rather than being dismissible by tap.
                if( _maintenanceMode ) {
                    ShowMaintenancePopup();
                }
            });
    }
    
    /// <summary>
    /// Makes no network call: applies the stored server name but keeps the current PreviewBuild
    /// setting. An unknown or empty stored name leaves the settings unchanged, because setServer's
    /// switch falls to default. The in-memory maintenance flag is cleared.
    /// </summary>
    public void SetGsServerFromPlayerPrefs() {
        string playerPrefsServer = PlayerPrefs.GetString( "server" );
        setServer( playerPrefsServer, GameSparksSettings.PreviewBuild );
        _maintenanceMode = false;
        Debug.Log( "GateServerManager - SetGsServerFromPlayerPrefs" );
    }

    /// <summary>
    /// Argument order differs from the private helper: the public (restart, tapClose) pair is
    /// passed on as (closeable, restart).
    /// </summary>
    public void ShowConnectionLost(bool restart, bool tapClose = false) {
        showConnectionLost(tapClose, restart);
    }

    public void ShowMaintenancePopupCloseable() {
        showMaintenancePopup( true );
    }

    public void ShowMaintenancePopup() {
        showMaintenancePopup(false);
    }

    public void ShowNoNetworkReconnecting(bool closeable = false) {
        showNoNetworkReconnecting( closeable );
    }

    #endregion

    #endregion

    #region Private

    /// <summary>
    /// The skip flag makes one launch in a row skip the check: it is cleared here, and the success
    /// path below sets it just before a restart so the relaunched client does not fetch again.
    /// </summary>
    IDisposable setGsServerDisposable() {
        // If there is no network or the app explicity said to skip the version check for the next launch..
        if( NetworkReachable == false || PlayerPrefs.GetInt( "skipServerVersionCheck" ) == 1 ) {
            Debug.Log( string.Format( "Skipping server version check, Network OK: {0}", NetworkReachable ) );

            // If false, reset, otherwise don't
            bool.TryParse( PlayerPrefs.GetString( "maintenanceMode" ), out _maintenanceMode );

            // Resetting the flag here means only the launch right after a server-change restart is
            // skipped.
            PlayerPrefs.SetInt( "skipServerVersionCheck", 0 );
            PlayerPrefs.Save();
            return Disposable.Empty;
        }

        string url = getVersionUrl();

        try {
            return ObservableWWW.Get(url)
                .CatchIgnore((WWWErrorException ex) => {
                    Debug.LogWarningFormat("getVersionUrl() - UniRx.WWWErrorException: {0}", ex.Message);
                    if (ex.HasResponse) {
                        Debug.LogWarningFormat("{0} : {1} \nStack Trace: {2}", ex.StatusCode, ex.RawErrorMessage, ex.StackTrace);
                    }

                    _maintenanceMode = true;
                    _isReady = true;
                    showConnectionLost(false, false);
                })
                .Subscribe(
                    response => {
                        // This must be read before handleClientVersionResponse runs, because that
                        // call overwrites the "server" preference; comparing afterwards would
                        // always find the names equal.
                        string playerPrefsServer = PlayerPrefs.GetString( "server" );
                        string currentClientVersion = getS3ClientVersion();

                        Debug.Log( string.Format( "[{0}] Current Server: {1}\nResponse AWS: {2}", currentClientVersion, playerPrefsServer, response ) );

                        // Initialization is marked as soon as a response arrives, before parsing,
                        // so WhenInitialized completes even if no server matches this version.
                        _isInitalized = true;
                        var responseDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
                        string gsServer = handleClientVersionResponse(responseDict, currentClientVersion);
                        if (gsServer != null) {
                            // Recomputes the flag that handleClientVersionResponse also set, for
                            // the same server, so both give the same value.
                            _maintenanceMode = handleMaintenanceStatusResponse(responseDict, gsServer);
                            // Example: the stored name is GAMESPARKS_SERVER_STAGING but the
                            // response maps this version to GAMESPARKS_SERVER_LIVE. The
                            // maintenance flag and the skip flag are saved, then the client
                            // restarts. The skip path on the next launch restores the saved
                            // maintenance value instead of fetching again.
                            if (playerPrefsServer != gsServer) {
                                PlayerPrefs.SetString("maintenanceMode", _maintenanceMode.ToString());
                                PlayerPrefs.SetInt("skipServerVersionCheck", 1);
                                PlayerPrefs.Save();
                                Debug.Log("RESTART: restarting due to gateserver change");
                                ExceptionHandler.RestartClient("GateServerManager.cs: Handling Server Change", false);
                            }
                        }

                    });
        } catch(Exception ex) {
            // The outer catch handles only exceptions raised while the request is being set up;
            // this path shows the connection-lost popup but leaves _maintenanceMode and _isReady
            // as they were.
            Debug.LogWarningFormat("setGsServerDisposable() - exception: {0}", ex.Message);
            showConnectionLost(false, false);
            return Disposable.Empty;
        }
    }

    /// <summary>
    /// Checks only the maintenance map for the server already stored in PlayerPrefs and never
    /// changes the server. Every failure path settles on "not in maintenance" and sets _isReady, so
    /// waiters are always released.
    /// </summary>
    IDisposable checkMaintenanceStatusWWW() {
        _isReady = false;
        string url = getVersionUrl();
        try {
            return ObservableWWW.Get( url )
                .CatchIgnore((WWWErrorException ex) => {
                    Debug.LogWarningFormat("checkMaintenanceStatusWWW() - UniRx.WWWErrorException: {0}", ex.Message);
                    if( ex.HasResponse ) {
                        Debug.LogWarningFormat("{0} : {1} \nStack Trace: {2}", ex.StatusCode, ex.RawErrorMessage, ex.StackTrace);
                    }
                    _maintenanceMode = false;
                    _isReady = true;
                })
                .Subscribe(
                response => {
                    string playerPrefsServer = PlayerPrefs.GetString( "server" );
                    try {
                        // The inner try keeps a malformed response body from leaving _isReady
                        // false forever.
                        _maintenanceMode = handleMaintenanceStatusResponse(response, playerPrefsServer);
                    } catch(Exception ex) {
                        Debug.LogWarningFormat("checkMaintenanceStatusWWW() - exception: {0}", ex.Message);
                        _maintenanceMode = false;
                    }
                    _isReady = true;
                });
        } catch(Exception ex) {
            _maintenanceMode = false;
            _isReady = true;
            Debug.LogWarningFormat("checkMaintenanceStatusWWW() - exception: {0}", ex.Message);
            return Disposable.Empty;
        }
    }

    /// <summary>
    /// Expects "Versions" to hold a JSON object keyed by client version, each entry holding
    /// "server" and "previewBuild" strings. Example: clientVersion "1.1.18" with
    /// {"1.1.18":{"server":"GAMESPARKS_SERVER_LIVE","previewBuild":"false"}} applies LIVE with
    /// preview off, stores "server" = LIVE and returns LIVE. A version with no entry returns null
    /// and changes nothing.
    /// </summary>
    string handleClientVersionResponse(Dictionary<string, object> responseDict, string clientVersion) {
        string server = null;

        bool previewBuildBool = true;

        // The value is turned back into text and parsed again, so the nested object can be read as
        // a typed dictionary.
        string versionsStr = responseDict.TryGetValue("Versions", string.Empty).ToString();
        var versions = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(
            versionsStr);

        Dictionary<string, string> clientVersionDict = versions.TryGetValue(clientVersion, null);
        server = (clientVersionDict == null) ? null : clientVersionDict.TryGetValue("server", null);
        if (server != null) {
            _maintenanceMode = handleMaintenanceStatusResponse(responseDict, server);
            // bool.TryParse writes false when the text is missing or unparseable, so the starting
            // value of true survives only into the log line for the case where no server is found.
            bool.TryParse(versions.TryGetValue(clientVersion, null).TryGetValue("previewBuild", null), out previewBuildBool);
            setServer(server, previewBuildBool);
            PlayerPrefs.SetString("server", server);
        }

        Debug.Log(string.Format("Client Version: {0}, PreviewMode: {1}, Server: {2}", clientVersion,
            previewBuildBool, server));

        return server;
    }

    /// <summary>
    /// Text overload: parses the whole response, then delegates to the dictionary version.
    /// </summary>
    string handleClientVersionResponse(string response, string clientVersion) {
        var responseDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
        return handleClientVersionResponse(responseDict, clientVersion);
    }

    /// <summary>
    /// "MaintenanceMode" is read as a JSON object mapping server names to "true"/"false" strings.
    /// Example: {"GAMESPARKS_SERVER_LIVE":"true"} gives true for LIVE, while a server with no
    /// entry, or a value bool.TryParse rejects, gives false. A null server returns false before any
    /// parsing.
    /// </summary>
    bool handleMaintenanceStatusResponse(Dictionary<string, object> responseDict, string server) {
        if (server == null) {
            return false;
        }
        bool maintenanceMode;
        string maintenanceModeStr = responseDict.TryGetValue("MaintenanceMode", string.Empty).ToString();
        var maintenanceDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(maintenanceModeStr);
        bool.TryParse(maintenanceDict.TryGetValue(server, null), out maintenanceMode);
        Debug.Log(string.Format("handleMaintenanceStatusResponse: {0}\nResponse: {1}", maintenanceMode, maintenanceModeStr));
        return maintenanceMode;
    }
    
    /// <summary>
    /// Text overload used by checkMaintenanceStatusWWW, which holds the raw response body rather
    /// than a parsed dictionary.
    /// </summary>
    bool handleMaintenanceStatusResponse(string response, string server) {
        var responseDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
        return handleMaintenanceStatusResponse(responseDict, server);
    }

    /// <summary>
    /// Maps a server name to its credential pair. Only a recognised name changes GameSparksSettings
    /// and returns true. A null or unknown name falls to default and leaves the current settings
    /// and GameSparksUnity untouched.
    /// </summary>
    bool setServer( string server, bool previewMode = true ) {
        bool success = true;

        // The credential value is "device" for every server.
        string platform = "device";
        string apikey = string.Empty;
        string apisecret = string.Empty;

        switch( server ) {
            case "GAMESPARKS_SERVER_DEVELOP":
                apikey = "YOUR_DEVELOP_API_KEY";
                apisecret = "YOUR_DEVELOP_API_SECRET";
                break;
            case "GAMESPARKS_SERVER_INTERNAL":
                apikey = "YOUR_INTERNAL_API_KEY";
                apisecret = "YOUR_INTERNAL_API_SECRET";
                break;
            case "GAMESPARKS_SERVER_EXTERNAL":
                apikey = "YOUR_EXTERNAL_API_KEY";
                apisecret = "YOUR_EXTERNAL_API_SECRET";
                break;
            case "GAMESPARKS_SERVER_STAGING":
                apikey = "YOUR_STAGING_API_KEY";
                apisecret = "YOUR_STAGING_API_SECRET";
                break;
            case "GAMESPARKS_SERVER_LIVE":
                apikey = "YOUR_LIVE_API_KEY";
                apisecret = "YOUR_LIVE_API_SECRET";
                break;
            case "GAMESPARKS_SERVER_COG_LIVE":
                apikey = "YOUR_COG_LIVE_API_KEY";
                apisecret = "YOUR_COG_LIVE_API_SECRET";
                break;
            default:
                success = false;
                break;
        }

        if( success ) {
            GameSparksSettings.ApiKey = apikey;
            GameSparksSettings.ApiSecret = apisecret;
            GameSparksSettings.PreviewBuild = previewMode;
            GameSparksSettings.Credential = platform;

            // Pushes the updated settings instance into the injected GameSparksUnity component;
            // assigning the static fields alone does not hand them to that component here.
            GameSparksUnity.settings = GameSparksSettings.Instance;
        }

        return success;
    }

    /// <summary>
    /// Zenject calls this after field injection, so WhenReady completes before any maintenance
    /// check has run.
    /// </summary>
    [Inject]
    void OnInject() {
        // For legacy system support
        _isReady = true;
    }

    /// <summary>
    /// The closeable flag becomes CloseByTap. The three Chinese language values share one text, and
    /// any language not listed falls to the English default.
    /// </summary>
    void showMaintenancePopup(bool closeable) {
        var title = string.Empty;
        var msg = string.Empty;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                title = "SERVER MAINTENANCE";
                msg = "Server is in maintenance, please try again later.";
                break;
            case SystemLanguage.French:
                title = "MAINTENANCE DE SERVEUR";
                msg = "Le serveur est en cours de maintenance, veuillez réessayer plus tard.";
                break;
            case SystemLanguage.Italian:
                title = "MANUTENZIONE DEL SERVER";
                msg = "È in corso una manutenzione del server. Riprova più tardi.";
                break;
            case SystemLanguage.German:
                title = "SERVERWARTUNG";
                msg = "Der Server wird gewartet, bitte versuche es später erneut.";
                break;
            case SystemLanguage.Spanish:
                title = "MANTENIMIENTO DEL SERVIDOR";
                msg = "El servidor está en mantenimiento, inténtalo de nuevo más tarde.";
                break;
            case SystemLanguage.Russian:
                title = "СЕРВЕР НА ПРОФИЛАКТИКЕ";
                msg = "Мы проводим техническое обслуживание, пожалуйста, попробуйте позже.";
                break;
            case SystemLanguage.Portuguese:
                title = "MANUTENÇÃO DO SERVIDOR";
                msg = "O servidor está em manutenção. Tente novamente mais tarde.";
                break;
            case SystemLanguage.Korean:
                title = "서버 점검";
                msg = "서버 점검 중입니다. 나중에 다시 시도하세요.";
                break;
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                title = "服务器维护";
                msg = "服务器维护中，请稍后再试。";
                break;
            case SystemLanguage.Japanese:
                title = "サーバーメンテナンス";
                msg = "サーバーがメンテナンス中です。後でもう一度お試しください。";
                break;
            default:
                title = "SERVER MAINTENANCE";
                msg = "Server is in maintenance, please try again later...";
                break;
        }
        
        var parameters = new InfoController.InfoParams
        {
            Title = title,
            Message = msg,
            CloseByTap = closeable
        };
        
        // All three popup helpers push the same "Popups/InfoPopup" prefab and differ only in text
        // and closeability.
        PopupStack.PushMenu("Popups/InfoPopup", parameters, true);
    }
    
    /// <summary>
    /// Same language selection and popup as the maintenance helper, with reconnecting text.
    /// </summary>
    void showNoNetworkReconnecting(bool closeable) {
        var title = string.Empty;
        var msg = string.Empty;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                title = "Connection was lost.";
                msg = "Reconnecting...";
                break;
            case SystemLanguage.French:
                title = "Connexion perdue.";
                msg = "Reconnexion...";
                break;
            case SystemLanguage.Italian:
                title = "Connessione interrotta.";
                msg = "Riconnessione in corso…";
                break;
            case SystemLanguage.German:
                title = "Verbindung abgebrochen.";
                msg = "Verbinde erneut ...";
                break;
            case SystemLanguage.Spanish:
                title = "Se perdió la conexión.";
                msg = "Reconectando...";
                break;
            case SystemLanguage.Russian:
                title = "Соединение потеряно.";
                msg = "Повторное соединение...";
                break;
            case SystemLanguage.Portuguese:
                title = "Conexão perdida.";
                msg = "Reconectando...";
                break;
            case SystemLanguage.Korean:
                title = "연결이 두절되었습니다.";
                msg = "다시 연결 중...";
                break;
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                title = "连接已丢失";
                msg = "正在重新连接...";
                break;
            case SystemLanguage.Japanese:
                title = "通信が切断されました";
                msg = "再接続中…";
                break;
            default:
                title = "Connection was lost.";
                msg = "Reconnecting...";
                break;
        }
        
        var parameters = new InfoController.InfoParams
        {
            Title = title,
            Message = msg,
            CloseByTap = closeable
        };
        
        PopupStack.PushMenu("Popups/InfoPopup", parameters, true);
    }

    /// <summary>
    /// The restart argument is accepted but not read here; only closeable affects the popup.
    /// </summary>
    void showConnectionLost(bool closeable, bool restart = false) {
        var title = string.Empty;
        var msg = string.Empty;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                title = "No Network Connection";
                msg = "No internet connection has been found. Please connect your device and relaunch the game.";
                break;
            case SystemLanguage.French:
                title = "Pas de connexion réseau";
                msg = "Aucune connexion à Internet n'a été trouvée. Veuillez connecter votre appareil, puis relancer le jeu.";
                break;
            case SystemLanguage.Italian:
                title = "Nessuna connessione disponibile";
                msg = "Non è stata trovata alcuna connessione a Internet. Connetti il dispositivo e riavvia il gioco.";
                break;
            case SystemLanguage.German:
                title = "Keine Netzwerkverbindung";
                msg = "Es wurde keine Internetverbindung gefunden. Bitte stelle eine Verbindung her und starte das Spiel erneut.";
                break;
            case SystemLanguage.Spanish:
                title = "No hay conexión de red";
                msg = "No se encontró ninguna conexión a Internet. Conecta el dispositivo y vuelve a iniciar el juego.";
                break;
            case SystemLanguage.Russian:
                title = "Отсутствует подключение к сети";
                msg = "Не удалось подключиться к сети. Пожалуйста, подключите устройство к сети и перезапустите игру.";
                break;
            case SystemLanguage.Portuguese:
                title = "Nenhuma conexão de rede";
                msg = "Nenhuma conexão com a internet foi encontrada. Conecte seu dispositivo e reinicie o jogo.";
                break;
            case SystemLanguage.Korean:
                title = "네트워크 연결 없음";
                msg = "인터넷 연결이 발견되지 않았습니다. 장치를 연결하고 게임을 다시 시작하세요.";
                break;
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                title = "无网络连接";
                msg = "找不到网络连接。请将设备连接网络，并重新启动游戏。";
                break;
            case SystemLanguage.Japanese:
                title = "デバイスがオフラインです";
                msg = "インターネットに接続していません。デバイスをインターネットに接続してから、ゲームを再起動してください。";
                break;
            default:
                title = "No Network Connection";
                msg = "No internet connection has been found. Please connect your device and relaunch the game.";
                break;
        }
        
        var parameters = new InfoController.InfoParams
        {
            Title = title,
            Message = msg,
            CloseByTap = closeable
        };
        
        PopupStack.PushMenu("Popups/InfoPopup", parameters, true);
    }

    #region Helper Functions

    // Convert the embedded version of the S3 client to a string 
    string getS3ClientVersion()
    {
        // ie: Version 1.1.18
        Version version = this.GetType().Assembly.GetName().Version;
        string result = string.Format( "{0}.{1}.{2}", version.Major, version.Minor, version.Build );

        return result;
    }

    //New server URL's
    string getVersionUrl() {
        // Every version and maintenance request goes to this one fixed address, passed through
        // WWWUtility.URLAntiCacheRandomizer first.
        return WWWUtility.URLAntiCacheRandomizer( "https://versions.example/game-assets/clientVersionServerInfo.json" );
    }
    
    /// <summary>
    /// Only reports whether the device has any network route, such as carrier data or a local
    /// network. It does not confirm that the version server can be reached; that failure shows up
    /// in the request's error handlers.
    /// </summary>
    static bool NetworkReachable
    {
        get {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
    #endregion

    /// <summary>
    /// Because of the Conditional attribute, calls are removed at compile time unless the INFO_LOG
    /// symbol is defined.
    /// </summary>
    [Conditional("INFO_LOG")]
    void InfoLog(object msg, string methodName = "") {
        // Example: a methodName of "Init" gives the prefix "GateServerManager.Init: ", while the
        // default empty name gives no prefix.
        string methodOutput = methodName == string.Empty ? methodName : "GateServerManager." + methodName + ": ";
        Debug.LogFormat("{0}{1}", methodOutput, msg);
    }
    #endregion
}
