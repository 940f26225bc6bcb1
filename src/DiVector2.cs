/*
 * Implements IVector2 by forwarding vector math and constant vectors to Unity's Vector2 struct;
 * every member is stateless and returns a new value.
 */
using UnityEngine;

public class DiVector2 : IVector2
{
	/// <summary>
	/// t is clamped to 0..1: from (0,0) to (10,0) with t = 1.5 gives (10,0), while LerpUnclamped
	/// gives (15,0).
	/// </summary>
	public Vector2 Lerp (Vector2 a, Vector2 b, float t)
	{
	return Vector2.Lerp(a, b, t);
	}
	public Vector2 LerpUnclamped (Vector2 a, Vector2 b, float t)
	{
	return Vector2.LerpUnclamped(a, b, t);
	}
	public Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta)
	{
	return Vector2.MoveTowards(current, target, maxDistanceDelta);
	}
	public Vector2 Scale (Vector2 a, Vector2 b)
	{
	return Vector2.Scale(a, b);
	}
	public Vector2 Reflect (Vector2 inDirection, Vector2 inNormal)
	{
	return Vector2.Reflect(inDirection, inNormal);
	}
	public float Dot (Vector2 lhs, Vector2 rhs)
	{
	return Vector2.Dot(lhs, rhs);
	}
	public float Angle (Vector2 from, Vector2 to)
	{
	return Vector2.Angle(from, to);
	}
	public float Distance (Vector2 a, Vector2 b)
	{
	return Vector2.Distance(a, b);
	}
	/// <summary>
	/// Shortens the vector only when it is longer than maxLength: (3,4) has length 5, so a limit of
	/// 2.5 gives (1.5,2).
	/// </summary>
	public Vector2 ClampMagnitude (Vector2 vector, float maxLength)
	{
	return Vector2.ClampMagnitude(vector, maxLength);
	}
	public float SqrMagnitude (Vector2 a)
	{
	return Vector2.SqrMagnitude(a);
	}
	public Vector2 Min (Vector2 lhs, Vector2 rhs)
	{
	return Vector2.Min(lhs, rhs);
	}
	public Vector2 Max (Vector2 lhs, Vector2 rhs)
	{
	return Vector2.Max(lhs, rhs);
	}
	/// <summary>
	/// currentVelocity is updated through ref, and the caller must keep it between calls for the
	/// motion to stay smooth.
	/// </summary>
	public Vector2 SmoothDamp (Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
	{
	return Vector2.SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
	}

	public Vector2 zero {get {return Vector2.zero;}}

	public Vector2 one {get {return Vector2.one;}}

	public Vector2 up {get {return Vector2.up;}}

	public Vector2 down {get {return Vector2.down;}}

	public Vector2 left {get {return Vector2.left;}}

	public Vector2 right {get {return Vector2.right;}}
}
