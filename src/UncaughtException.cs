/*
 * An exception that carries a separately reported exception name and a callstack string;
 * StackTrace returns that stored string, so it is null when the message-only constructor is used.
 */
using System;

public class UncaughtException : Exception
{
	private string _exceptionName;
	private string _callstack;

	public UncaughtException (string message = "UncaughtException", Exception innerException = null) : base (message, innerException)
	{
	}

	public UncaughtException (string exceptionName, string callstack)
	{
		_exceptionName = exceptionName;
		_callstack = callstack;
	}

	public UncaughtException (string exceptionName, string message, string callstack) : base (message)
	{
		_exceptionName = exceptionName;
		_callstack = callstack;
	}

	public string ExceptionName {
		get {
			return _exceptionName;
		}
	}

	public override string StackTrace {
		get {
			return _callstack;
		}
	}
}
