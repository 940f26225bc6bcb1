/*
 * Holds GameSparks string constants: response field names, two URLs for the client version info
 * file, server name identifiers, and per-environment API keys, API secrets and error-logging
 * secrets.
 */
using UnityEngine;

public class GameSparksConstants
{
	//GameSparks Responses - Server
	public const string playerServer = "server";
    /// <summary>
    /// Like playerServer above, these name fields in server responses.
    /// </summary>
    public const string maintenanceMode = "maintenanceMode";

    public const string skipServerVersionCheck = "skipServerVersionCheck";

	//GameSparks Server Information
	public const string serverVersionUrl = "https://cdn.example/clientVersionServerInfo.json";
    /// <summary>
    /// The same client version info file, at a second host.
    /// </summary>
    public const string serverVersionUrlS3 = "https://storage.example/game-assets/clientVersionServerInfo.json";

    //gamesparks server names
	public const string gsDevelop = "GAMESPARKS_SERVER_DEVELOP";

	public const string gsInternal = "GAMESPARKS_SERVER_INTERNAL";

	public const string gsExternal = "GAMESPARKS_SERVER_EXTERNAL";

	public const string gsStaging = "GAMESPARKS_SERVER_STAGING";

	public const string gsLive = "GAMESPARKS_SERVER_LIVE";

    /// <summary>
    /// There are six environments: develop, internal, external, staging, live and cog live. The
    /// key, secret and error-log secret groups below use the same suffixes in the same order.
    /// </summary>
    public const string gsCogLive = "GAMESPARKS_SERVER_COG_LIVE";

    //GameSparks API Keys
	public const string gsApiKeyDevelop = "YOUR_GAMESPARKS_API_KEY_DEVELOP";

	public const string gsApiKeyInternal = "YOUR_GAMESPARKS_API_KEY_INTERNAL";

	public const string gsApiKeyExternal = "YOUR_GAMESPARKS_API_KEY_EXTERNAL";

	public const string gsApiKeyStaging = "YOUR_GAMESPARKS_API_KEY_STAGING";

	public const string gsApiKeyLive = "YOUR_GAMESPARKS_API_KEY_LIVE";

    public const string gsApiKeyCogLive = "YOUR_GAMESPARKS_API_KEY_COG_LIVE";

    //GameSparks API Secrets
	public const string gsApiSecretDevelop = "YOUR_GAMESPARKS_API_SECRET_DEVELOP";

	public const string gsApiSecretInternal = "YOUR_GAMESPARKS_API_SECRET_INTERNAL";

	public const string gsApiSecretExternal = "YOUR_GAMESPARKS_API_SECRET_EXTERNAL";

	public const string gsApiSecretStaging = "YOUR_GAMESPARKS_API_SECRET_STAGING";

	public const string gsApiSecretLive = "YOUR_GAMESPARKS_API_SECRET_LIVE";

    public const string gsApiSecretCogLive = "YOUR_GAMESPARKS_API_SECRET_COG_LIVE";

    //GameSparks API Secrets for Error Logging
	public const string gsApiSecretErrorLogDevelop = "YOUR_GAMESPARKS_ERRORLOG_SECRET_DEVELOP";

	public const string gsApiSecretErrorLogInternal = "YOUR_GAMESPARKS_ERRORLOG_SECRET_INTERNAL";

	public const string gsApiSecretErrorLogExternal = "YOUR_GAMESPARKS_ERRORLOG_SECRET_EXTERNAL";

	public const string gsApiSecretErrorLogStaging = "YOUR_GAMESPARKS_ERRORLOG_SECRET_STAGING";

	public const string gsApiSecretErrorLogLive = "YOUR_GAMESPARKS_ERRORLOG_SECRET_LIVE";

    /// <summary>
    /// Values for one environment share a suffix. For example, Staging uses gsApiKeyStaging,
    /// gsApiSecretStaging and gsApiSecretErrorLogStaging.
    /// </summary>
    public const string gsApiSecretErrorLogCogLive = "YOUR_GAMESPARKS_ERRORLOG_SECRET_COG_LIVE";
}
