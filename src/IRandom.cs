/*
 * Mirrors the members of Unity's Random class behind an interface, so code can request ranges, HSV
 * colors, points in or on unit shapes and rotations from any implementation.
 */
using System;
using UnityEngine;

public interface IRandom {
    float Range (float min, float max);
    /// <summary>
    /// Unity's own Random.Range excludes max for ints but includes it for floats.
    /// </summary>
    int Range (int min, int max);
    Color ColorHSV ();

    Color ColorHSV (
        float hueMin,
        float hueMax);

    Color ColorHSV (
        float hueMin,
        float hueMax,
        float saturationMin,
        float saturationMax);

    /// <summary>
    /// Each longer ColorHSV overload adds one more min/max pair, first saturation, then value, then
    /// alpha.
    /// </summary>
    Color ColorHSV (
        float hueMin,
        float hueMax,
        float saturationMin,
        float saturationMax,
        float valueMin,
        float valueMax);

    Color ColorHSV (
        float hueMin,
        float hueMax,
        float saturationMin,
        float saturationMax,
        float valueMin,
        float valueMax,
        float alphaMin,
        float alphaMax);

    float value { get; }
    Vector3 insideUnitSphere { get; }
    Vector2 insideUnitCircle { get; }
    Vector3 onUnitSphere { get; }
    Quaternion rotation { get; }
    Quaternion rotationUniform { get; }
}
