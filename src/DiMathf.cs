using UnityEngine;

/// <summary>
/// Forwards to the engine's Mathf.
/// </summary>
public class DiMathf : IMathf {
    public float Abs(float f) { return Mathf.Abs(f); }
    public float Min(float a, float b) { return Mathf.Min(a, b); }
    public float Max(float a, float b) { return Mathf.Max(a, b); }
    public float Clamp(float value, float min, float max) { return Mathf.Clamp(value, min, max); }
    public float Lerp(float a, float b, float t) { return Mathf.Lerp(a, b, t); }
    public bool Approximately(float a, float b) { return Mathf.Approximately(a, b); }
}
