/*
 * Forwards analytics events and timers to GameSparks as AnalyticsRequests, serializing the
 * optional data dictionary to JSON and sending without waiting for a reply.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

public class GameSparksAnalyticsHandler : IAnalyticsHandler
{
    public void SendEvent(string eventName, Dictionary<string, object> eventData = null)
    {
        SendAnalyticsRequest(eventName, null, null, eventData);
    }

    public void StartTimer(string timerName, Dictionary<string, object> eventData=null)
    {
        SendAnalyticsRequest(timerName, true, null, eventData);
    }

    public void EndTimer(string timerName, Dictionary<string, object> eventData = null)
    {
        SendAnalyticsRequest(timerName, null, true, eventData);
    }

    /// <summary>
    /// Start and end flags are set only when given, so a plain event carries neither; StartTimer
    /// sets start and EndTimer sets end.
    /// </summary>
    void SendAnalyticsRequest(string key, bool? start = null, bool? end = null, Dictionary<string, object> eventData = null)
    {
        var analyticsRequest = new AnalyticsRequest()
            .SetKey(key)
            .SetData(new GSRequestData(JsonConvert.SerializeObject(eventData)));

        if (start.HasValue) {
            analyticsRequest.SetStart(start.Value);
        }

        if (end.HasValue) {
            analyticsRequest.SetEnd(end.Value);
        }

        analyticsRequest.Send(null);
    }
}
