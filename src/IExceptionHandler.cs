/*
 * Takes reported exceptions and returns one through HandleReportedException, can force a crash or
 * restart the client, and keeps three settable suspension flags as they are named.
 * SuspendThreadAbort and ResumeThreadAbort form a pair.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;
using GameSparks.Core;

public interface IExceptionHandler
{
	void ForceCrash();
	bool Suspended {get;set;}
	bool SuspendedTooLong {get;set;}
	bool SuspendedWayTooFuckingLong {get;set;}

	Exception HandleReportedException();

	void ReportException(Exception e);
	
	/// <summary>
	/// Both parameters have defaults, an empty debug string and true for the popup, so a bare call
	/// is allowed.
	/// </summary>
	void RestartClient (string debugFromScript = "", bool displayInfoPopup = true);
	void SuspendThreadAbort ();
	void ResumeThreadAbort ();
}
