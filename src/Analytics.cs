/*
 * Fans analytics events out to every injected IAnalyticsHandler after merging the caller's
 * parameters with values from registered shared-parameter callbacks. Callbacks are stored by key
 * and run on each SendEvent, so their values are taken at send time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Zenject;

public class Analytics : IAnalytics
{
	/// <summary>
	/// Filled by Zenject injection, and must be set before SendEvent runs its handler loop.
	/// </summary>
	[Inject]
	readonly List<IAnalyticsHandler> AnalyticsHandlers = null;
	readonly Dictionary<string, Func<object>> _sharedParameterCallbacks = new Dictionary<string, Func<object>>();

	public Analytics()
	{
	}

	public void AddSharedParameterCallback(string key, Func<object> callback)
	{

		if (callback == null)
		{

			Debug.LogError("Callback for key " + key + "is null");
			return;
		}
			
		// A later registration under the same key replaces the earlier callback.
		_sharedParameterCallbacks[key] = callback;
	}

	public void SendEvent(string eventName, params object[] dataParams)
	{
		Dictionary<string, object> parameters = null;

		if(dataParams != null && dataParams.Length > 0)
		{

			// Only an exact Dictionary<string, object> is used as-is, and shared values are then
			// written into the caller's own dictionary.
			if(dataParams.Length == 1 && dataParams[0] != null && dataParams[0].GetType() == typeof(Dictionary<string,object>))
				parameters = dataParams[0] as Dictionary<string,object>;

			else
			{

				// Otherwise the arguments are key, value pairs, e.g. ("level", 3, "score", 120).
				// An odd count is logged and drops all caller values, though shared values are
				// still sent. Keys go through ToString, and a repeated key keeps its last value.
				if(dataParams.Length % 2 != 0)
				{
					Debug.LogError("Invalid number of dataParams: " + dataParams.Length);
				}
				else
				{
					parameters = new Dictionary<string, object>();
					for(int i = 0; i < dataParams.Length - 1; i+=2)
					{
						parameters[dataParams[i].ToString()] = dataParams[i+1];
					}
				}
			}
		}

		if(parameters == null && _sharedParameterCallbacks.Count > 0)
		{
			parameters = new Dictionary<string, object>();
		}

		// Shared values overwrite caller values with the same key. With no arguments and no
		// callbacks, handlers receive null.
		foreach(var kvp in _sharedParameterCallbacks)
		{
			parameters[kvp.Key] = kvp.Value();
		}

		foreach(IAnalyticsHandler handler in AnalyticsHandlers)
		{
			handler.SendEvent(eventName, parameters);
		}
	}
}
