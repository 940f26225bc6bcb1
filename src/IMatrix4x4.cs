using UnityEngine;

/// <summary>
/// Mirrors the static members of UnityEngine.Matrix4x4.
/// </summary>
public interface IMatrix4x4 {
    Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s);
    Matrix4x4 identity { get; }
    Matrix4x4 zero { get; }
}
