/*
 * Logs a message tagged with class and method names, with an optional Unity Object as context.
 */
using UnityEngine;


public interface ITimedLogger
{
	void Log(string className, string methodName, object message = null, Object context = null);
}
