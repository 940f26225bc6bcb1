/*
 * Implements IStackTraceUtility by forwarding both calls to Unity's StackTraceUtility, which
 * returns stack traces as strings.
 */
using UnityEngine;

public class DiStackTraceUtility : IStackTraceUtility
{
	public string ExtractStackTrace ()
	{
	return StackTraceUtility.ExtractStackTrace();
	}
	public string ExtractStringFromException (object exception)
	{
	return StackTraceUtility.ExtractStringFromException(exception);
	}
}
