// Stand-in for the GameSparks SDK's GameSparksUnity component and GameSparksSettings (global namespace): the
// component connects GS to the stand-in server when it starts and disconnects it when destroyed (as a reboot of the
// game destroys it); the settings hold the credentials that are set.
using GameSparks.Core;
using UnityEngine;

public class GameSparksSettings
{
    static readonly GameSparksSettings _instance = new GameSparksSettings();

    public static GameSparksSettings Instance
    {
        get { return _instance; }
    }

    public static string ApiKey { get; set; }

    public static string ApiSecret { get; set; }

    public static string Credential { get; set; }

    public static bool PreviewBuild { get; set; }

    public static bool DebugBuild { get; set; }
}

public class GameSparksUnity : MonoBehaviour, IGSPlatform
{
    public GameSparksSettings settings;

    public string ApiKey
    {
        get { return GameSparksSettings.ApiKey; }
    }

    public string ApiStage
    {
        get { return GameSparksSettings.PreviewBuild ? "preview" : "live"; }
    }

    void Start()
    {
        GS.Initialise(this);
    }

    void OnDestroy()
    {
        GS.Disconnect();
    }
}
