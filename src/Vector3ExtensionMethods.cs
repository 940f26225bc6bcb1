using UnityEngine;

public static class Vector3ExtensionMethods {

    public static Vector3 RotatedAroundPivot(
        this Vector3 @this,
        Vector3 pivot,
        Vector3 angles
    ) {
        return @this.RotatedAroundPivot(pivot, Quaternion.Euler(angles));
    }

    public static Vector3 RotatedAroundPivot(
        this Vector3 @this,
        Vector3 pivot,
        Quaternion rotation
    ) {
        // Moves to pivot-relative space, rotates, then moves back: (2,0,0) about (1,0,0) by yaw 90
        // gives (1,0,-1).
        return rotation * (@this - pivot) + pivot;
    }

    public static float SqrDistance(this Vector3 @this, Vector3 rhs) {
        return (@this - rhs).sqrMagnitude;
    }

    public static float SqrXYDistance(this Vector3 @this, Vector3 rhs) {
        // Zeroes the named-out axis on both points before measuring.
        return @this.WithZ(0).SqrDistance(rhs.WithZ(0));
    }

    public static float SqrXZDistance(this Vector3 @this, Vector3 rhs) {
        return @this.WithY(0).SqrDistance(rhs.WithY(0));
    }

    public static float SqrYZDistance(this Vector3 @this, Vector3 rhs) {
        return @this.WithX(0).SqrDistance(rhs.WithX(0));
    }

    public static float Distance(this Vector3 @this, Vector3 rhs) {
        // Not Euclidean: uses the XZ estimate and ignores y, so (0,5,0) gives 0.
        return (@this - rhs).MagApprox_XZ();
    }

    public static bool IsZero(this Vector3 lhs) {
        // Mathf.Approximately against 0 allows only a tiny tolerance, so small nonzero components
        // still count.
        return (
               Mathf.Approximately(lhs.x, 0)
            && Mathf.Approximately(lhs.z, 0)
            && Mathf.Approximately(lhs.y, 0)
        );
    }

    // This approximation will work very well on moderately sized vectors
    // that are mainly horizontal. This will work well for gameplay applications
    // but should not be relied upon for scientific calculations. A pragma might
    // be appropriate to convert the results from MagApprox_XZ to float compatible
    // results for other libraries etc.
    public static Vector3 NormApprox_XZ(this Vector3 lhs) {
        
        // Below 0.1 the result falls back to +x instead of dividing by a tiny value. y is divided
        // too, so it is scaled, not dropped.
        var mag = lhs.MagApprox_XZ();
        if (mag < 0.1f) {
            return new Vector3(1, 0, 0);
        }

        return lhs / mag;
    }

    // This approximation will work very well on moderately sized vectors
    // that are mainly horizontal. This will work well for gameplay applications
    // but should not be relied upon for scientific calculations. A pragma might
    // be appropriate to convert the results from MagApprox_XZ to float compatible
    // results for other libraries etc.
    public static Vector2 NormApprox_XZ(this Vector2 lhs) {
        var mag = lhs.MagApprox_XZ();
        if (mag < 0.1f) {
            // Vector3 converts implicitly to the Vector2 (1, 0).
            return new Vector3(1, 0);
        }
        return lhs / lhs.MagApprox_XZ();
    }

    // This approximation will work very well on moderately sized vectors
    // that are mainly horizontal.  This will work well for gameplay applications
    // but should not be relied upon for scientific calculations.  A pragma might
    // be appropriate to convert the results from MagApprox_XZ to float compatible
    // results for other libraries etc.
    public static float MagApprox_XZ(this Vector3 lhs) {

        // Weighted sum of the larger and smaller absolute component: (3, 4) gives 0.9834*4 +
        // 0.4307*3 = 5.2257 against a true 5.
        const float a = 0.9834f;
        const float b = 0.4307f;

        var absX = Mathf.Abs(lhs.x);
        var absZ = Mathf.Abs(lhs.z);
        var max = Mathf.Max(absX, absZ);
        var min = Mathf.Min(absX, absZ);
        return a * max + b * min;
    }

    // This approximation will work very well on moderately sized vectors
    // that are mainly horizontal.  This will work well for gameplay applications
    // but should not be relied upon for scientific calculations.  A pragma might
    // be appropriate to convert the results from MagApprox_XZ to float compatible
    // results for other libraries etc.
    public static float MagApprox_XZ(this Vector2 lhs) {
        const float a = 0.9834f;
        const float b = 0.4307f;
        var absX = Mathf.Abs(lhs.x);
        var absY = Mathf.Abs(lhs.y);
        var max = Mathf.Max(absX, absY);
        var min = Mathf.Min(absX, absY);
        return a * max + b * min;
    }

    public static Vector3 WithX(this Vector3 lhs, float x) {
        return new Vector3(x, lhs.y, lhs.z);
    }

    public static Vector3 WithY(this Vector3 lhs, float y) {
        return new Vector3(lhs.x, y, lhs.z);
    }

    public static Vector3 WithZ(this Vector3 lhs, float z) {
        return new Vector3(lhs.x, lhs.y, z);
    }

    public static Vector3 ShiftX(this Vector3 lhs, float x) {
        return new Vector3(lhs.x + x, lhs.y, lhs.z);
    }

    public static Vector3 ShiftY(this Vector3 lhs, float y) {
        return new Vector3(lhs.x, lhs.y + y, lhs.z);
    }

    public static Vector3 ShiftZ(this Vector3 lhs, float z) {
        return new Vector3(lhs.x, lhs.y, lhs.z + z);
    }

    public static float GetYaw(this Vector3 target) {
        // Yaw in degrees from 0 to 360: (1,0,0) gives 90.
        return Quaternion.LookRotation(target).eulerAngles.y;
    }

    public static float GetPitch(this Vector3 target) {
        // Pointing down gives positive pitch: (0,-1,1) gives 45, and (0,1,1) gives 315.
        return Quaternion.LookRotation(target).eulerAngles.x;
    }

    public static Vector2 XYToXY(this Vector3 target) {
        return new Vector2(target.x, target.y);
    }

    public static Vector2 XZToXY(this Vector3 target) {
        // z becomes y, for top-down use.
        return new Vector2(target.x, target.z);
    }
}
