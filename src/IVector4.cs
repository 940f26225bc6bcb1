/*
 * Gives the engine's static Vector4 helpers as instance members.
 */
using UnityEngine;

/// <summary>
/// Mirrors the static members of UnityEngine.Vector4.
/// </summary>
public interface IVector4 {
    /// <summary>
    /// Lerp clamps t to 0..1 and LerpUnclamped does not: from 0 to 2 with t of 1.5 they give 2 and
    /// 3.
    /// </summary>
    Vector4 Lerp (Vector4 a, Vector4 b, float t);
    Vector4 LerpUnclamped (Vector4 a, Vector4 b, float t);
    Vector4 MoveTowards (Vector4 current, Vector4 target, float maxDistanceDelta);
    Vector4 Scale (Vector4 a, Vector4 b);
    Vector4 Normalize (Vector4 a);
    float Dot (Vector4 a, Vector4 b);
    Vector4 Project (Vector4 a, Vector4 b);
    float Distance (Vector4 a, Vector4 b);
    float Magnitude (Vector4 a);
    float SqrMagnitude (Vector4 a);
    Vector4 Min (Vector4 lhs, Vector4 rhs);
    Vector4 Max (Vector4 lhs, Vector4 rhs);
    Vector4 zero { get; }
    Vector4 one { get; }
}
