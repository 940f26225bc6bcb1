/*
 * Collects timed log records and exposes them as comma-separated lines. Each record holds the
 * class, method, message, unscaled time and the gap since the previous record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class TimedLogger : ITimedLogger
{
	[Inject] private SmartConsole SmartConsole;

	private float _previousTime;
	private readonly List<LogData> _logData = new List<LogData>();

	public void Log(string className, string methodName, object message = null, Object context = null)
	{
	}

	/// <summary>
	/// Calls to this method are left out of builds that do not define the USE_LOG symbol.
	/// </summary>
	[Conditional("USE_LOG")]
	private void Log_Internal(string className, string methodName, object message = null, Object context = null)
	{
		// A null message is stored as an empty string; TimeDiff uses the previous record's time,
		// which starts at zero, so the first gap equals its absolute time.
		_logData.Add(new LogData
		{
			ClassName = className,
			MethodName = methodName,
			Message = (message ?? string.Empty).ToString(),
			Time = Time.unscaledTime,
			TimeDiff = Time.unscaledTime - _previousTime
		});
		_previousTime = Time.unscaledTime;
	}

	public String Data
	{
		get { return string.Join("\n", _logData.Select(ld => ld.ToString()).ToArray()); }
	}

	private class LogData
	{
		public string ClassName;
		public string MethodName;
		public string Message;
		public float Time;
		public float TimeDiff;

		public override string ToString()
		{
			return string.Format("{0},{1},{2},{3},{4}", ClassName, MethodName, Message, Time, TimeDiff);
		}
	}

	[Inject]
	void OnInject()
	{
		this.SmartConsole.RegisterCommand("log", (string m) => { });
	}

	[Conditional("USE_LOG")]
	void PrintLog()
	{
		Debug.Log("===== TimedLogger\n" + Data);
	}
}
