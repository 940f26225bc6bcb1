/*
 * Forwards each static Vector3 operation one to one, including ref parameters. SmoothDamp's
 * velocity and OrthoNormalize's vectors are therefore updated in the caller's own variables, just
 * as with direct calls.
 */
using UnityEngine;

/// <summary>
/// Forwards to the static members of the engine's Vector3.
/// </summary>
public class DiVector3 : IVector3 {
    /// <summary>
    /// t is clamped to 0..1: from (0,0,0) to (2,0,0), t = 1.5 gives (2,0,0).
    /// </summary>
    public Vector3 Lerp (Vector3 a, Vector3 b, float t) { return Vector3.Lerp(a, b, t); }
    /// <summary>
    /// No clamping: the same inputs give (3,0,0).
    /// </summary>
    public Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t) { return Vector3.LerpUnclamped(a, b, t); }
    /// <summary>
    /// Treats a and b as directions and interpolates both angle and length.
    /// </summary>
    public Vector3 Slerp (Vector3 a, Vector3 b, float t) { return Vector3.Slerp(a, b, t); }
    public Vector3 SlerpUnclamped (Vector3 a, Vector3 b, float t) { return Vector3.SlerpUnclamped(a, b, t); }
    /// <summary>
    /// Normalizes normal, then makes tangent perpendicular to it and normalizes tangent too.
    /// </summary>
    public void OrthoNormalize (ref Vector3 normal, ref Vector3 tangent) { Vector3.OrthoNormalize(ref normal, ref tangent); }
    public void OrthoNormalize (ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal) { Vector3.OrthoNormalize(ref normal, ref tangent, ref binormal); }
    /// <summary>
    /// Never overshoots: from (0,0,0) toward (10,0,0) with 3 gives (3,0,0). A negative delta moves
    /// away from target.
    /// </summary>
    public Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) { return Vector3.MoveTowards(current, target, maxDistanceDelta); }
    public Vector3 RotateTowards (Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) { return Vector3.RotateTowards(current, target, maxRadiansDelta, maxMagnitudeDelta); }
    /// <summary>
    /// currentVelocity must be kept between calls. Omitted maxSpeed means no limit, and omitted
    /// deltaTime means Time.deltaTime.
    /// </summary>
    public Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed) { return Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed); }
    public Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) { return Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime); }
    public Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime) { return Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime); }
    /// <summary>
    /// Multiplies component by component: (1,2,3) with (2,2,2) gives (2,4,6).
    /// </summary>
    public Vector3 Scale (Vector3 a, Vector3 b) { return Vector3.Scale(a, b); }
    public Vector3 Cross (Vector3 lhs, Vector3 rhs) { return Vector3.Cross(lhs, rhs); }
    public Vector3 Reflect (Vector3 inDirection, Vector3 inNormal) { return Vector3.Reflect(inDirection, inNormal); }
    /// <summary>
    /// A vector too small to normalize comes back as zero.
    /// </summary>
    public Vector3 Normalize (Vector3 value) { return Vector3.Normalize(value); }
    public float Dot (Vector3 lhs, Vector3 rhs) { return Vector3.Dot(lhs, rhs); }
    public Vector3 Project (Vector3 vector, Vector3 onNormal) { return Vector3.Project(vector, onNormal); }
    public Vector3 ProjectOnPlane (Vector3 vector, Vector3 planeNormal) { return Vector3.ProjectOnPlane(vector, planeNormal); }
    /// <summary>
    /// In degrees, from 0 to 180, with no sign.
    /// </summary>
    public float Angle (Vector3 from, Vector3 to) { return Vector3.Angle(from, to); }
    public float Distance (Vector3 a, Vector3 b) { return Vector3.Distance(a, b); }
    /// <summary>
    /// (3,4,0) with maxLength 2 gives (1.2,1.6,0), the same direction at length 2.
    /// </summary>
    public Vector3 ClampMagnitude (Vector3 vector, float maxLength) { return Vector3.ClampMagnitude(vector, maxLength); }
    public float Magnitude (Vector3 a) { return Vector3.Magnitude(a); }
    /// <summary>
    /// Skips the square root; compare it against a squared distance.
    /// </summary>
    public float SqrMagnitude (Vector3 a) { return Vector3.SqrMagnitude(a); }
    public Vector3 Min (Vector3 lhs, Vector3 rhs) { return Vector3.Min(lhs, rhs); }
    public Vector3 Max (Vector3 lhs, Vector3 rhs) { return Vector3.Max(lhs, rhs); }
    public Vector3 zero { get { return Vector3.zero; } }
    public Vector3 one { get { return Vector3.one; } }
    /// <summary>
    /// forward is (0,0,1). The other direction properties are unit vectors along one axis.
    /// </summary>
    public Vector3 forward { get { return Vector3.forward; } }
    public Vector3 back { get { return Vector3.back; } }
    public Vector3 up { get { return Vector3.up; } }
    public Vector3 down { get { return Vector3.down; } }
    public Vector3 left { get { return Vector3.left; } }
    public Vector3 right { get { return Vector3.right; } }
}
