/*
 * Returns stack traces as strings, either the current trace or one taken from an exception object.
 */
using UnityEngine;

public interface IStackTraceUtility
{
	string ExtractStackTrace();

	string ExtractStringFromException(object exception);
}
