using System.Collections.Generic;

/// <summary>
/// One analytics back end.
/// </summary>
public interface IAnalyticsHandler
{
	void SendEvent(string eventName, Dictionary<string, object> eventData = null);
}
