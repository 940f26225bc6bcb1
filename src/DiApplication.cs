/*
 * Forwards log event subscriptions to Application and shuts down by unloading the Unity player and
 * then calling Quit.
 */
using UnityEngine;

public class DiApplication : IApplication {
    public DiApplication() {}
    /// <summary>
    /// Handlers added here go into Application's static event list, so they must be removed the
    /// same way.
    /// </summary>
    public event Application.LogCallback logMessageReceived
    {
        add { Application.logMessageReceived += value; }
        remove { Application.logMessageReceived -= value; }
    }
    public event Application.LogCallback logMessageReceivedThreaded
    {
        add { Application.logMessageReceivedThreaded += value; }
        remove { Application.logMessageReceivedThreaded -= value; }
    }
    public void Quit()
    {
        Application.Unload();
        Application.Quit();
    }
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
