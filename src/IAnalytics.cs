/// <summary>
/// Sends analytics events to every analytics handler.
/// </summary>
public interface IAnalytics
{
	void SendEvent(string eventName, params object[] dataParams);
}
