/// <summary>
/// Declares instance versions of UnityEngine.Color32's clamped and unclamped interpolation by a
/// factor t.
/// </summary>
public interface IColor32
{
	UnityEngine.Color32 Lerp(UnityEngine.Color32 a, UnityEngine.Color32 b, float t);
	UnityEngine.Color32 LerpUnclamped(UnityEngine.Color32 a, UnityEngine.Color32 b, float t);
}
