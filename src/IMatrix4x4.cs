/// <summary>
/// Mirrors the static members of UnityEngine.Matrix4x4.
/// </summary>
public interface IMatrix4x4 { }
