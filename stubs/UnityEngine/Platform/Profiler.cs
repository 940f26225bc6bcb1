// Stand-in for Unity's UnityEngine.Profiling.Profiler (Unity is not on these machines): as in a release player, the
// profiler is off unless turned on.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
    }
}
