using UnityEngine;

public interface IVector2
{

	/// <summary>
	/// t is clamped to 0..1. LerpUnclamped lets it go past, so t = 2 from (0,0) to (1,0) gives
	/// (2,0).
	/// </summary>
	Vector2 Lerp (Vector2 a, Vector2 b, float t);

	Vector2 LerpUnclamped (Vector2 a, Vector2 b, float t);

    Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta);

    Vector2 Scale (Vector2 a, Vector2 b);

    Vector2 Reflect (Vector2 inDirection, Vector2 inNormal);

    float Dot (Vector2 lhs, Vector2 rhs);

    /// <summary>
    /// Returns an unsigned angle in degrees, from 0 to 180.
    /// </summary>
    float Angle (Vector2 from, Vector2 to);

    float Distance (Vector2 a, Vector2 b);

    Vector2 ClampMagnitude (Vector2 vector, float maxLength);

    /// <summary>
    /// Skips the square root; compare it with range * range.
    /// </summary>
    float SqrMagnitude (Vector2 a);

    Vector2 Min (Vector2 lhs, Vector2 rhs);

    Vector2 Max (Vector2 lhs, Vector2 rhs);

    /// <summary>
    /// currentVelocity is both read and written, so keep the same variable between calls.
    /// </summary>
    Vector2 SmoothDamp (Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime, float maxSpeed, float deltaTime);

    Vector2 zero { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector2(1, 1).
    Vector2 one { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector2(0, 1).
    Vector2 up { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector2(0, -1).
    Vector2 down { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector2(-1, 0).
    Vector2 left { get; }

    //
    // Summary:
    //     Shorthand for writing new Vector2(1, 0).
    Vector2 right { get; }
}
