/*
 * Wraps UnityEngine.Random member by member, so every call draws from the one engine-wide
 * generator. Calls through this class and direct Random calls advance the same sequence, and
 * seeding either one affects both.
 */
using UnityEngine;

/// <summary>
/// Forwards to the engine's shared random number generator.
/// </summary>
public class DiRandom : IRandom {
    /// <summary>
    /// The float range includes both ends: Range(0f, 10f) can return 10.
    /// </summary>
    public float Range (float min, float max) { return UnityEngine.Random.Range(min, max); }
    /// <summary>
    /// The int range excludes max: Range(0, 10) yields 0 through 9, so pass max one higher to
    /// include it.
    /// </summary>
    public int Range (int min, int max) { return UnityEngine.Random.Range(min, max); }
    /// <summary>
    /// With no limits, hue, saturation and value each range over 0 to 1 and alpha stays 1; only the
    /// eight-argument overload varies alpha.
    /// </summary>
    public Color ColorHSV () { return UnityEngine.Random.ColorHSV(); }
    public Color ColorHSV (float hueMin, float hueMax) { return UnityEngine.Random.ColorHSV(hueMin, hueMax); }
    public Color ColorHSV (float hueMin, float hueMax, float saturationMin, float saturationMax) { return UnityEngine.Random.ColorHSV(hueMin, hueMax, saturationMin, saturationMax); }
    public Color ColorHSV (float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) { return UnityEngine.Random.ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax); }
    public Color ColorHSV (float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax) { return UnityEngine.Random.ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, alphaMin, alphaMax); }
    /// <summary>
    /// A float from 0 to 1, both ends included.
    /// </summary>
    public float value { get { return UnityEngine.Random.value; } }
    public Vector3 insideUnitSphere { get { return UnityEngine.Random.insideUnitSphere; } }
    public Vector2 insideUnitCircle { get { return UnityEngine.Random.insideUnitCircle; } }
    public Vector3 onUnitSphere { get { return UnityEngine.Random.onUnitSphere; } }
    public Quaternion rotation { get { return UnityEngine.Random.rotation; } }
    /// <summary>
    /// Unlike rotation, this spreads results uniformly over all orientations.
    /// </summary>
    public Quaternion rotationUniform { get { return UnityEngine.Random.rotationUniform; } }
}
