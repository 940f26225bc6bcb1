using UnityEngine;

/// <summary>
/// Debug logging helpers; the colour overload tints the message in the console.
/// </summary>
public static class DebugEx
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void Log(Color color, object message)
    {
        Debug.Log(string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGBA(color), message));
    }
}
