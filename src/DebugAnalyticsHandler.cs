/*
 * Logs each analytics call to the Unity console: a label naming the method, followed by eventData
 * serialized to JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DebugAnalyticsHandler : IAnalyticsHandler
{
    public void SendEvent(string eventName, Dictionary<string, object> eventData = null)
    {
        // Only eventData is printed, so eventName and timerName never appear in the log. A null
        // eventData serializes to the text null.
        Debug.Log("SendEvent: " + JsonConvert.SerializeObject(eventData));
    }

    public void StartTimer(string timerName, Dictionary<string, object> eventData = null)
    {
        Debug.Log("StartTimer: " + JsonConvert.SerializeObject(eventData));
    }

    public void EndTimer(string timerName, Dictionary<string, object> eventData = null)
    {
        Debug.Log("EndTimer: " + JsonConvert.SerializeObject(eventData));
    }

}
