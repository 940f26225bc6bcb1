/// <summary>
/// Forwards to the engine's MathfInternal.
/// </summary>
public class DiMathfInternal : IMathfInternal {
    public float FloatMinNormal { get { return UnityEngineInternal.MathfInternal.FloatMinNormal; } }
    public float FloatMinDenormal { get { return UnityEngineInternal.MathfInternal.FloatMinDenormal; } }
    public bool IsFlushToZeroEnabled { get { return UnityEngineInternal.MathfInternal.IsFlushToZeroEnabled; } }
}
