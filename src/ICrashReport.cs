/// <summary>
/// Instance access to UnityEngine.CrashReport's stored reports, the most recent report, and removal
/// of all of them.
/// </summary>
public interface ICrashReport {
    void RemoveAll();	

	UnityEngine.CrashReport[] reports { get; }
	UnityEngine.CrashReport lastReport {get;}
}
