/// <summary>
/// Mirrors the float members of UnityEngine.Mathf that the game uses most.
/// </summary>
public interface IMathf {
    float Abs(float f);
    float Min(float a, float b);
    float Max(float a, float b);
    float Clamp(float value, float min, float max);
    float Lerp(float a, float b, float t);
    bool Approximately(float a, float b);
}
