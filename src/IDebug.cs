/*
 * Declares an interface counterpart of UnityEngine.Debug's static members, so logging, assertions
 * and debug drawing can be called through an instance. Only signatures are fixed here; what each
 * call does depends on the implementation.
 */
using System;
using UnityEngine;

/// <summary>
/// Mirrors UnityEngine.Debug: logging, assertions and debug drawing.
/// </summary>
public interface IDebug {
    /// <summary>
    /// With depthTest false the line draws over geometry. A duration of 0 shows it for one frame.
    /// </summary>
    void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest);
    void DrawLine(Vector3 start, Vector3 end, Color color, float duration);
    void DrawLine(Vector3 start, Vector3 end, Color color);
    void DrawLine(Vector3 start, Vector3 end);
    /// <summary>
    /// Draws from start to start + dir, so the length of dir sets the length of the ray.
    /// </summary>
    void DrawRay(Vector3 start, Vector3 dir, Color color, float duration);
    void DrawRay(Vector3 start, Vector3 dir, Color color);
    void DrawRay(Vector3 start, Vector3 dir);
    void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest);
    /// <summary>
    /// Pauses the editor.
    /// </summary>
    void Break();
    void DebugBreak();
    void Log(object message);
    void Log(object message, UnityEngine.Object context);
    /// <summary>
    /// Uses composite formatting like string.Format: LogFormat("{0} hp", 5) logs "5 hp".
    /// </summary>
    void LogFormat(string format, params object[] args);
    void LogFormat(UnityEngine.Object context, string format, params object[] args);
    void LogError(object message);
    void LogError(object message, UnityEngine.Object context);
    void LogErrorFormat(string format, params object[] args);
    void LogErrorFormat(UnityEngine.Object context, string format, params object[] args);
    void ClearDeveloperConsole();
    void LogException(Exception exception);
    void LogException(Exception exception, UnityEngine.Object context);
    void LogWarning(object message);
    void LogWarning(object message, UnityEngine.Object context);
    void LogWarningFormat(string format, params object[] args);
    void LogWarningFormat(UnityEngine.Object context, string format, params object[] args);
    /// <summary>
    /// Logs only when condition is false.
    /// </summary>
    void Assert(bool condition);
    void Assert(bool condition, UnityEngine.Object context);
    void Assert(bool condition, object message);
    void Assert(bool condition, string message);
    /// <summary>
    /// The object and string overloads of Assert differ only in the type of the message argument.
    /// </summary>
    void Assert(bool condition, object message, UnityEngine.Object context);
    void Assert(bool condition, string message, UnityEngine.Object context);
    void AssertFormat(bool condition, string format, params object[] args);
    void AssertFormat(bool condition, UnityEngine.Object context, string format, params object[] args);
    void LogAssertion(object message);
    void LogAssertion(object message, UnityEngine.Object context);
    void LogAssertionFormat(string format, params object[] args);
    void LogAssertionFormat(UnityEngine.Object context, string format, params object[] args);
    /// <summary>
    /// The logger that the log calls write through.
    /// </summary>
    ILogger logger { get; }
    bool developerConsoleVisible { get; set; }
    /// <summary>
    /// Read-only; true in the editor and in development builds.
    /// </summary>
    bool isDebugBuild { get; }
}
