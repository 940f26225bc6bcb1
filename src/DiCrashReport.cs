/*
 * Reads and clears the engine's collected CrashReport entries through static calls. lastReport can
 * be null when no reports exist, and RemoveAll empties what reports returns.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiCrashReport : ICrashReport
{
    public DiCrashReport()
    {
    }
    public void RemoveAll()
    {
        CrashReport.RemoveAll();
    }
    public CrashReport[] reports
    {
        get
        {
            return CrashReport.reports;
        }
    }
    public CrashReport lastReport
    {
        get
        {
            return CrashReport.lastReport;
        }
    }
}
