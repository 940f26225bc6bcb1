/*
 * Exposes log message events, both main-thread and threaded, plus quitting and opening a URL.
 */
using UnityEngine;

public interface IApplication {
event Application.LogCallback logMessageReceived;
event Application.LogCallback logMessageReceivedThreaded;
void Quit ();
void OpenURL (string url);
}
