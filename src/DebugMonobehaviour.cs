/*
 * Forwards each call to the IDebug instance that Zenject injects. The field named Debug hides
 * UnityEngine.Debug, so no call here goes to Unity's static class directly.
 */
using System;
using Zenject;
using UnityEngine;

public class DebugMonobehaviour : MonoBehaviour
{
    [Inject] private IDebug Debug;

    public void Break()
    {
        Debug.Break();
    }

    public void DebugBreak()
    {
        Debug.DebugBreak();
    }

    public void Log(string message)
    {
        Debug.Log(message);
    }

    public void LogError(string message)
    {
        Debug.LogError(message);
    }

    public void ClearDeveloperConsole()
    {
        Debug.ClearDeveloperConsole();
    }

    public void LogException(string exception)
    {
        // The string is used as a type name, not as a message. With a null assembly name,
        // CreateInstance looks the type up in the executing assembly and calls its parameterless
        // constructor, and Unwrap returns the object that is then cast to Exception.
        Debug.LogException((Exception) Activator.CreateInstance(null, exception).Unwrap());
    }

    public void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }

    public void Assert(bool condition)
    {
        Debug.Assert(condition);
    }

    public void LogAssertion(string message)
    {
        Debug.LogAssertion(message);
    }
}
