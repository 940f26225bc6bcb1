using UnityEngine;

/// <summary>
/// Forwards to the static members of the engine's Matrix4x4.
/// </summary>
public class DiMatrix4x4 : IMatrix4x4 {
    public Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return Matrix4x4.TRS(pos, q, s); }
    public Matrix4x4 identity { get { return Matrix4x4.identity; } }
    public Matrix4x4 zero { get { return Matrix4x4.zero; } }
}
