// Stand-in for Unity's UnityEngineInternal.GIDebugVisualisation and GITextureType (Unity is not on these machines):
// the cycle mode and texture type keep what is set; nothing is shown.
namespace UnityEngineInternal
{
    public static class GIDebugVisualisation
    {
        public static bool cycleMode { get; private set; }
        public static bool pauseCycleMode { get; private set; }
        public static GITextureType texType { get; set; }

        public static void ResetRuntimeInputTextures() { }
        public static void PlayCycleMode() { cycleMode = true; pauseCycleMode = false; }
        public static void PauseCycleMode() { pauseCycleMode = true; }
        public static void StopCycleMode() { cycleMode = false; pauseCycleMode = false; }
        public static void CycleSkipInstances(int skip) { }
        public static void CycleSkipSystems(int skip) { }
    }

    public enum GITextureType { }
}
