/*
 * Turns logged exceptions and failed assertions, and explicit restart requests, into a full client
 * restart. A threaded log callback records the first such log in a static field. Once no scene
 * load is in progress, Update sends it to the optional error reporter, moves it into
 * _reportedException and reboots: it unloads every scene and the Zenject ProjectContext, then
 * loads scene 0. If a new exception arrives while the earlier one has not yet been taken through
 * HandleReportedException, a localized restart popup is shown instead. Pause timing flags long
 * suspensions, and console commands throw or crash on demand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Zenject;
using UnityEngine.SceneManagement;

public class ExceptionHandler : MonoBehaviour, IDisposable, IExceptionHandler
{
    [Inject] IApplication Application;
    [InjectOptional] IErrorReporter ErrorReporter;
    [InjectOptional] IAuthentication Authentication;
    [InjectOptional] SmartConsole SmartConsole;
    [Inject] IGameSceneManager GameSceneManager;
    [Inject] UIApplicationDidReceiveMemoryWarningSignal UIApplicationDidReceiveMemoryWarningSignal;
    [Inject] ITimerManager TimerManager;
    [Inject] ILocalizationManager LocalizationManager;
    [Inject(Id = "PopupStack")] IMenuStack PopupStack;

    private Thread _bgThread;
    private Thread _mainThread;

    /// <summary>
    /// _lastFrameNumber is written by Update on the main thread and read by the watchdog thread,
    /// hence volatile. _canAbort gates whether a stalled frame aborts the main thread.
    /// </summary>
    private volatile int _lastFrameNumber;
    private volatile bool _canAbort;
    private int _suspendAbortCount;
    /// <summary>
    /// Realtime of the last pause; 0 means no pause is being timed.
    /// </summary>
    private float _lastPauseTime;

    /// <summary>
    /// Static so the static log callback can set them from any thread, and so they outlive any one
    /// handler instance. _firstException is the pending error waiting for Update.
    /// _reportedException is the one that caused the last reboot, until HandleReportedException
    /// takes it.
    /// </summary>
    private static Exception _firstException;
    private static Exception _reportedException;

    /// <summary>
    /// Set by the memcrash command; Update then grows it by about 1 MB per frame.
    /// </summary>
    private List<byte[]> _memoryLeak;

    private bool _restartRequested;

    /// <summary>
    /// Native symbol linked into the player binary itself; __Internal is the import name for
    /// statically linked code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void Crash();

    #region Debugging

    public void ForceCrash()
    {
        Crash();
    }

    #endregion
    
    public bool Suspended { get; set; }
    public bool SuspendedTooLong { get; set; }
    public bool SuspendedWayTooFuckingLong { get; set; }

    /// <summary>
    /// Read-once: clearing the field lets a later exception reboot again instead of only showing
    /// the restart popup in Update.
    /// </summary>
    public Exception HandleReportedException()
    {
        Exception e = _reportedException;
        _reportedException = null;
        return e;
    }
    
    /// <summary>
    /// Only the first exception is kept until Update consumes it; later ones are dropped.
    /// </summary>
    public void ReportException(Exception e)
    {
        ReportException_Internal(e);
    }

    public void RestartClient(string debugFromScript = "", bool displayInfoPopup = true)
    {
        // Picked up by the next Update that is not in the middle of a scene load.
        _restartRequested = true;

        Debug.LogWarning("RESTART REQUESTED: " + debugFromScript);

        if (displayInfoPopup)
        {
            // The popup only appears if the restart has not been handled by Update within 8
            // seconds. _reportedException may be null at that point, in which case the message
            // is empty.
            TimerManager.InvokeAfterDelay(8f, () => {
                if(_restartRequested)
                {
                    Debug.Log("Disconnection :: RestartClient() in ExceptionHandler.cs");
                    InfoController.InfoParams infoParams = new InfoController.InfoParams
                    {
                        Title = "ERROR - Please send below message to support",
                        Message = _reportedException != null ? _reportedException.ToString() : string.Empty,
                        CloseByTap = false
                    };
                    PopupStack.PushMenu("Popups/InfoPopup", infoParams, true);
                }
            });
        }
    }

    /// <summary>
    /// Calls nest, so two suspends need two resumes; extra resumes clamp the count at zero.
    /// </summary>
    public void SuspendThreadAbort()
    {
        ++_suspendAbortCount;
    }

    public void ResumeThreadAbort()
    {
        _suspendAbortCount = Mathf.Max(0, _suspendAbortCount - 1);
    }

    #region Internals

    [Inject]
    private void OnInject()
    {
        Suspended = false;
        SuspendedTooLong = false;
        SuspendedWayTooFuckingLong = false;
        _lastPauseTime = 0;
        _canAbort = false;


        // LogHandler may run on any thread, so it only touches static state.
        Application.logMessageReceivedThreaded += LogHandler;

        if(SmartConsole != null)
        {
            SmartConsole.RegisterCommand("throw", Throw);
            SmartConsole.RegisterCommand("crash", Crash);
            SmartConsole.RegisterCommand("memcrash", Memcrash);
        }

        // Captured here so the watchdog can abort the main thread from its own thread.
        _mainThread = Thread.CurrentThread;

        if(_canAbort)
        {
            _bgThread = new Thread(ExecuteInBackground);
            _bgThread.IsBackground = true;
            _bgThread.Start();
        }
    }

    /// <summary>
    /// The first exception wins and stays until Update moves it into _reportedException.
    /// </summary>
    private static void ReportException_Internal(Exception e)
    {
        if(_firstException == null)
        {
            _firstException = e;
        }
    }

    private void Throw(string msg)
    {
        throw new Exception("throw command invoked");
    }

    private void Crash(string msg)
    {
        Crash();
    }

    /// <summary>
    /// Only creates the list. Update then appends 1,024,000-byte arrays every frame while no
    /// exception is pending, so memory keeps growing until one is recorded.
    /// </summary>
    private void Memcrash(string msg)
    {
        if(_memoryLeak == null)
        {
            _memoryLeak = new List<byte[]>();
        }
    }
    
    /// <summary>
    /// Fires the signal so subscribers can drop memory, unloads unused assets and forces a
    /// collection, then throws. Once Unity logs the throw as an exception, LogHandler records it
    /// and the client restarts.
    /// </summary>
    private void UIApplicationDidReceiveMemoryWarningNotification(string message)
    {
        UIApplicationDidReceiveMemoryWarningSignal.Fire();
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Debug.LogError("OUT OF MEMORY UI APP: " + message);
        throw new OutOfMemoryException(message);
    }

    /// <summary>
    /// Watchdog loop: it samples the frame number and sleeps 10 seconds. When aborting is allowed
    /// and Update has not advanced the frame in that time, it aborts the main thread. Dispose
    /// aborts this thread, so a ThreadAbortException is the expected exit and is not logged.
    /// </summary>
    private void ExecuteInBackground()
    {
        try
        {
            while(true)
            {
                int lastFrame = _lastFrameNumber;
                Thread.Sleep(10000);

                if(!_canAbort)
                {
                    continue;
                }

                if(lastFrame == _lastFrameNumber)
                {
                    _mainThread.Abort();
                }
            }
        }
        catch(Exception t)
        {
            if(!(t is ThreadAbortException))
            {
                Debug.LogException(t);
            }
        }
    }

    /// <summary>
    /// Without authentication both user fields are sent as "unknown"; without a reporter nothing is
    /// sent.
    /// </summary>
    private void ReportError(Exception e)
    {
        if(ErrorReporter == null)
        {
            return;
        }

        string displayName = Authentication == null ? "unknown" : Authentication.DisplayName;
        string userId = Authentication == null ? "unknown" : Authentication.UserId;

        ErrorReporter.NotifyOfError(e, displayName, userId);
    }

    private void Update()
    {
        // Heartbeat read by the watchdog thread.
        _lastFrameNumber = Time.frameCount;

        if(_memoryLeak != null && _firstException == null)
        {
            _memoryLeak.Add(new byte[1024000]);
        }

        // A scene load is in progress; all restart handling waits until Progress has no value.
        if(GameSceneManager.Progress.HasValue)
        {
            return;
        }

        bool restartClient = _restartRequested || _firstException != null;

        if(!restartClient)
        {
            return;
        }

        // Cleared before either branch, so one request yields one restart or one popup.
        _restartRequested = false;

        // An earlier exception already caused a reboot and has not been taken through
        // HandleReportedException. Instead of rebooting again, the new exception is dropped and a
        // localized restart popup is shown.
        if(_reportedException != null)
        {
            Debug.Log ("Disconnection :: Update() in ExceptionHandler.cs");
            _firstException = null;

            string errorMessage = string.Empty;
            errorMessage = LocalizationManager.Localize("error_restart_message");
            
            InfoController.InfoParams infoParams = new InfoController.InfoParams
            {
                Title = LocalizationManager.Localize("error_restart_title"),
                Message = errorMessage,
                CloseByTap = false
            };
            PopupStack.PushMenu("Popups/InfoPopup", infoParams, true);
            return;
        }

        if(_firstException != null)
        {
            ReportError(_firstException);
            Debug.LogWarning("FIRST EXCEPTION: " + _firstException);
        }

        // Kept for HandleReportedException and the delayed RestartClient popup; on a plain restart
        // request it is null.
        _reportedException = _firstException;
        _firstException = null;

        Reboot();
    }

    private void Reboot()
    {
        Debug.LogWarning("EXCEPTION HANDLER REPORTED: " + _reportedException);

        // An empty scene stays loaded while all others unload, since Unity cannot unload the last
        // loaded scene.
        SceneManager.CreateScene("ExceptionHandlerScene");
        Debug.LogWarning("NUMBER OF SCENES: " + SceneManager.sceneCount);

        // Scenes are collected first because unloading changes sceneCount and the indexes
        // GetSceneAt uses.
        List<Scene> toUnload = new List<Scene>();

        for(int i = 0; i < SceneManager.sceneCount; ++i)
        {
            toUnload.Add(SceneManager.GetSceneAt(i));
        }

        foreach(Scene scene in toUnload)
        {
            if(scene.name != "ExceptionHandlerScene")
            {
                SceneManager.UnloadScene(scene);
            }
        }

        // Destroying the ProjectContext drops the global Zenject container, so loading scene 0
        // starts with a freshly built one.
        DestroyImmediate(FindObjectOfType<ProjectContext>().gameObject);
        SceneManager.LoadScene(0);
    }

    private void OnApplicationPause(bool isPaused)
    {
        Suspended = isPaused;

		// Once either flag is set, later pauses only update Suspended and are no longer timed or
		// counted.
		if(SuspendedTooLong || SuspendedWayTooFuckingLong)
		{
			return;
		}

        if(isPaused)
        {
            _lastPauseTime = Time.realtimeSinceStartup;
            SuspendThreadAbort();
        }
        else
        {
            // The 0.001 guard skips resumes with no recorded pause. Paused at 100 s and resumed at
            // 110 s sets only SuspendedTooLong; resumed at 400 s sets both, since over 240 s is
            // also over 6 s.
            if(_lastPauseTime > 0.001f && Time.realtimeSinceStartup > _lastPauseTime + 240f)
            {
                SuspendedWayTooFuckingLong = true;
            }
            if(_lastPauseTime > 0.001f && Time.realtimeSinceStartup > _lastPauseTime + 6f)
            {
                SuspendedTooLong = true;
            }
            _lastPauseTime = 0f;
            ResumeThreadAbort();
        }
    }

    private void OnDestroy()
    {
        // Stops the watchdog from aborting the main thread once the handler is gone.
        _canAbort = false;
    }

    private void OnDisable()
    {
        // Safe to call more than once
        _canAbort = false;
    }

    public void Dispose()
    {
        // Safe to call more than once
        _canAbort = false;

        if(_bgThread != null)
        {
            // The watchdog leaves its loop through the ThreadAbortException it does not log.
            _bgThread.Abort();
        }

        Application.logMessageReceivedThreaded -= LogHandler;

        if(SmartConsole != null)
        {
            SmartConsole.RemoveCommandIfExists("crash");
            SmartConsole.RemoveCommandIfExists("throw");
        }
    }

    #endregion

    #region Helpers

    private static void LogHandler(string message, string stack, LogType type)
    {
        // Only exceptions and failed assertions count; errors, warnings and plain logs are
        // ignored.
        if(type != LogType.Exception && type != LogType.Assert)
        {
            return;
        }

        ReportException_Internal(MakeException(message, stack));
    }

    /// <summary>
    /// Splits at the first colon: "NullReferenceException: Object reference" gives
    /// "NullReferenceException" and " Object reference" (leading space kept) as separate arguments.
    /// With no colon, the whole message is passed alone.
    /// </summary>
    private static UncaughtException MakeException(string message, string stack)
    {
        int indexOfColon = message.IndexOf(':');
        if(indexOfColon == -1)
        {
            return new UncaughtException(message, stack);
        }
        else
        {
            return new UncaughtException(message.Substring(0, indexOfColon), message.Substring(indexOfColon + 1), stack);
        }
    }

    #endregion
}
