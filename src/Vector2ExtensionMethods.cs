/*
 * Vector2 helpers: squared distance, copies with one component replaced or offset, lifts into
 * Vector3 on the XZ or XY plane, and dominant-axis tests for a direction.
 */
using UnityEngine;

public static class Vector2ExtensionMethods {

    public static float SqrDistance(this Vector2 @this, Vector2 rhs) {
        return (@this - rhs).sqrMagnitude;
    }

    public static Vector2 WithX(this Vector2 lhs, float x) {
        return new Vector2(x, lhs.y);
    }

    public static Vector2 WithY(this Vector2 lhs, float y) {
        return new Vector2(lhs.x, y);
    }

    public static Vector2 ShiftX(this Vector2 lhs, float x) {
        return new Vector2(lhs.x + x, lhs.y);
    }

    public static Vector2 ShiftY(this Vector2 lhs, float y) {
        return new Vector2(lhs.x, lhs.y + y);
    }

    /// <summary>
    /// Moves 2D y into world z, e.g. (3,4) becomes (3,0,4).
    /// </summary>
    public static Vector3 ToVector3XZ(this Vector2 lhs) {
        return new Vector3(lhs.x, 0, lhs.y);
    }

    public static Vector3 ToVector3XY(this Vector2 lhs) {
        return new Vector3(lhs.x, lhs.y, 0);
    }

    public static bool IsHorizontal(this Vector2 direction) {
        // A zero-length vector is neither horizontal nor vertical.
        if (Mathf.Approximately(direction.sqrMagnitude, 0.0f)) {
            return false;
        }
        // The comparison is strict, so an exact diagonal like (1,1) is neither horizontal nor
        // vertical.
        return Mathf.Abs(direction.x) > Mathf.Abs(direction.y);
    }

    public static bool IsVertical(this Vector2 direction) {
        if (Mathf.Approximately(direction.sqrMagnitude, 0.0f)) {
            return false;
        }
        return Mathf.Abs(direction.y) > Mathf.Abs(direction.x);
    }
}
