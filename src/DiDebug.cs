/*
 * Routes drawing, logging and break requests to Unity's static Debug class, but only when the
 * running build is a debug build. The private enabled property reads isDebugBuild on every call.
 * Each drawing, logging, break and console-clearing method checks it first, so in a release player
 * those calls return without side effects. Both LogException overloads forward without the check,
 * so exceptions still reach the log. The logger property hands out Debug.unityLogger itself, and
 * messages sent through that logger skip the debug-build check.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiDebug : IDebug
{
    public DiDebug()
    {
    }
    /// <summary>
    /// duration is how many seconds the line stays visible, with 0 meaning a single frame, and
    /// depthTest false draws the line over geometry. The shorter overloads leave these values to
    /// Unity's defaults.
    /// </summary>
    public void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
        if (enabled)
        {
            Debug.DrawLine(start, end, color, duration, depthTest);
        }
    }
    public void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        if (enabled)
        {
            Debug.DrawLine(start, end, color, duration);
        }
    }
    public void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        if (enabled)
        {
            Debug.DrawLine(start, end, color);
        }
    }
    public void DrawLine(Vector3 start, Vector3 end)
    {
        if (enabled)
        {
            Debug.DrawLine(start, end);
        }
    }
    /// <summary>
    /// dir carries both direction and length: a ray from the origin with dir (0, 2, 0) ends at (0,
    /// 2, 0).
    /// </summary>
    public void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
        if (enabled)
        {
            Debug.DrawRay(start, dir, color, duration);
        }
    }
    public void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        if (enabled)
        {
            Debug.DrawRay(start, dir, color);
        }
    }
    public void DrawRay(Vector3 start, Vector3 dir)
    {
        if (enabled)
        {
            Debug.DrawRay(start, dir);
        }
    }
    public void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
        if (enabled)
        {
            Debug.DrawRay(start, dir, color, duration, depthTest);
        }
    }
    /// <summary>
    /// Break pauses the editor, whereas DebugBreak below asks an attached native debugger to stop.
    /// </summary>
    public void Break()
    {
        if (enabled)
        {
            Debug.Break();
        }
    }
    public void DebugBreak()
    {
        if (enabled)
        {
            Debug.DebugBreak();
        }
    }
    public void Log(object message)
    {
        if (enabled)
        {
            Debug.Log(message);
        }
    }
    /// <summary>
    /// context is the Unity object the editor selects when the console entry is clicked.
    /// </summary>
    public void Log(object message, UnityEngine.Object context)
    {
        if (enabled)
        {
            Debug.Log(message, context);
        }
    }
    /// <summary>
    /// args are substituted into format with string.Format rules, so LogFormat("{0} of {1}", 3, 5)
    /// logs "3 of 5". The formatting happens inside Unity, and only after the enabled check passes.
    /// </summary>
    public void LogFormat(string format, params object[] args)
    {
        if (enabled)
        {
            Debug.LogFormat(format, args);
        }
    }
    public void LogFormat(UnityEngine.Object context, string format, params object[] args)
    {
        if (enabled)
        {
            Debug.LogFormat(context, format, args);
        }
    }
    public void LogError(object message)
    {
        if (enabled)
        {
            Debug.LogError(message);
        }
    }
    public void LogError(object message, UnityEngine.Object context)
    {
        if (enabled)
        {
            Debug.LogError(message, context);
        }
    }
    public void LogErrorFormat(string format, params object[] args)
    {
        if (enabled)
        {
            Debug.LogErrorFormat(format, args);
        }
    }
    public void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
    {
        if (enabled)
        {
            Debug.LogErrorFormat(context, format, args);
        }
    }
    public void ClearDeveloperConsole()
    {
        if (enabled)
        {
            Debug.ClearDeveloperConsole();
        }
    }
    /// <summary>
    /// Logs the exception object with its own stack trace instead of a message string.
    /// </summary>
    public void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }
    public void LogException(Exception exception, UnityEngine.Object context)
    {
        Debug.LogException(exception, context);
    }
    public void LogWarning(object message)
    {
        if (enabled)
        {
            Debug.LogWarning(message);
        }
    }
    public void LogWarning(object message, UnityEngine.Object context)
    {
        if (enabled)
        {
            Debug.LogWarning(message, context);
        }
    }
    public void LogWarningFormat(string format, params object[] args)
    {
        if (enabled)
        {
            Debug.LogWarningFormat(format, args);
        }
    }
    public void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
    {
        if (enabled)
        {
            Debug.LogWarningFormat(context, format, args);
        }
    }
    public void Assert(bool condition)
    {
    }
    public void Assert(bool condition, UnityEngine.Object context)
    {
    }
    public void Assert(bool condition, object message)
    {
    }
    public void Assert(bool condition, string message)
    {
    }
    public void Assert(bool condition, object message, UnityEngine.Object context)
    {
    }

    public void Assert(bool condition, string message, UnityEngine.Object context)
    {
    }
    public void AssertFormat(bool condition, string format, params object[] args)
    {
    }
    public void AssertFormat(bool condition, UnityEngine.Object context, string format, params object[] args)
    {
    }
    public void LogAssertion(object message)
    {
    }
    public void LogAssertion(object message, UnityEngine.Object context)
    {
    }
    public void LogAssertionFormat(string format, params object[] args)
    {
    }
    public void LogAssertionFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }
    /// <summary>
    /// Returns Debug.unityLogger directly, and its logEnabled and filterLogType settings are
    /// engine-wide, so changing them here also affects direct Debug calls.
    /// </summary>
    public ILogger logger
    {
        get
        {
            return Debug.unityLogger;
        }
    }
    /// <summary>
    /// Reads and writes the static flag, so visibility is shared across every instance.
    /// </summary>
    public bool developerConsoleVisible
    {
        get
        {
            return Debug.developerConsoleVisible;
        }
        set
        {
            Debug.developerConsoleVisible = value;
        }
    }
    public bool isDebugBuild
    {
        get
        {
            return Debug.isDebugBuild;
        }
    }
    /// <summary>
    /// The value is evaluated on every call and not cached, so it follows Debug.isDebugBuild at
    /// that moment. There is no setter to force logging on in a release build.
    /// </summary>
    private bool enabled
    {
        get
        {
            return isDebugBuild;
        }
    }
}
