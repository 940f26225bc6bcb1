// Stand-in for Unity's UnityEngine.CrashReport (Unity is not on these machines): no crash reports exist.
namespace UnityEngine
{
    public sealed class CrashReport
    {
        public static CrashReport[] reports { get { return new CrashReport[0]; } }
        public static CrashReport lastReport { get { return null; } }
        public static void RemoveAll() { }
    }
}
