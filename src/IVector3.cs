/*
 * Exposes Vector3 math as instance calls: interpolation, orthonormalizing, stepping toward
 * targets, products, projection, angles, distances, clamping, component-wise min and max, and the
 * unit constants.
 */
using UnityEngine;

public interface IVector3
{
    /// <summary>
    /// Lerp clamps t to 0..1. For example, with a=(0,0,0), b=(10,0,0) and t=1.5, Lerp gives
    /// (10,0,0) while LerpUnclamped gives (15,0,0).
    /// </summary>
    Vector3 Lerp (Vector3 a, Vector3 b, float t);

    Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t);

    /// <summary>
    /// Slerp turns the direction by angle and blends the length linearly. Halfway between (1,0,0)
    /// and (0,2,0), it gives a vector at 45 degrees with length 1.5.
    /// </summary>
    Vector3 Slerp (Vector3 a, Vector3 b, float t);

    Vector3 SlerpUnclamped (Vector3 a, Vector3 b, float t);

    /// <summary>
    /// Normalizes normal, then makes tangent unit length and perpendicular to it, rewriting the ref
    /// arguments in place.
    /// </summary>
    void OrthoNormalize (ref Vector3 normal, ref Vector3 tangent);

    void OrthoNormalize (ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal);

    /// <summary>
    /// Steps at most maxDistanceDelta without overshooting: from (0,0,0) toward (3,0,0) with a step
    /// of 5, it returns (3,0,0).
    /// </summary>
    Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta);

    Vector3 RotateTowards (Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta);

    /// <summary>
    /// SmoothDamp updates currentVelocity through ref, so the same variable has to be passed on
    /// each frame.
    /// </summary>
    Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed);

    Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime);

    Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime);

    Vector3 Scale (Vector3 a, Vector3 b);

    Vector3 Cross (Vector3 lhs, Vector3 rhs);

    Vector3 Reflect (Vector3 inDirection, Vector3 inNormal);

    Vector3 Normalize (Vector3 value);

    /// <summary>
    /// The dot product of unit vectors is the cosine of their angle; for example, (1,0,0) and
    /// (0,1,0) give 0.
    /// </summary>
    float Dot (Vector3 lhs, Vector3 rhs);

    Vector3 Project (Vector3 vector, Vector3 onNormal);

    Vector3 ProjectOnPlane (Vector3 vector, Vector3 planeNormal);

    /// <summary>
    /// Angle is in degrees and unsigned, from 0 to 180.
    /// </summary>
    float Angle (Vector3 from, Vector3 to);

    float Distance (Vector3 a, Vector3 b);

    /// <summary>
    /// ClampMagnitude only shortens a vector: (6,8,0) clamped to 5 gives (3,4,0).
    /// </summary>
    Vector3 ClampMagnitude (Vector3 vector, float maxLength);

    float Magnitude (Vector3 a);

    /// <summary>
    /// Skips the square root: (3,4,0) gives 25, which is enough for comparing distances.
    /// </summary>
    float SqrMagnitude (Vector3 a);

    Vector3 Min (Vector3 lhs, Vector3 rhs);

    Vector3 Max (Vector3 lhs, Vector3 rhs);

    Vector3 zero { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(1, 1, 1).
    Vector3 one { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(0, 0, 1).
    Vector3 forward { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(0, 0, -1).
    Vector3 back { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(0, 1, 0).
    Vector3 up { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(0, -1, 0).
    Vector3 down { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(-1, 0, 0).
    Vector3 left { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector3(1, 0, 0).
    Vector3 right { get; }
}
