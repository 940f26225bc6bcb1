/*
 * Mirrors Unity's RenderSettings as settable properties. They cover fog, ambient lighting,
 * reflection intensity, bounces and source, halo and flare strength, and the skybox.
 */
using UnityEngine;
using UnityEngine.Rendering;

public interface IRenderSettings
{
    bool fog { get; set; }
    FogMode fogMode { get; set; }
    Color fogColor { get; set; }
    float fogDensity { get; set; }
    /// <summary>
    /// In Unity, start and end distances apply only to Linear fogMode, and fogDensity applies only
    /// to the exponential modes.
    /// </summary>
    float fogStartDistance { get; set; }
    float fogEndDistance { get; set; }
    AmbientMode ambientMode { get; set; }
    Color ambientSkyColor { get; set; }
    Color ambientEquatorColor { get; set; }
    Color ambientGroundColor { get; set; }
    Color ambientLight { get; set; }
    float ambientIntensity { get; set; }
    SphericalHarmonicsL2 ambientProbe { get; set; }
    float reflectionIntensity { get; set; }
    int reflectionBounces { get; set; }
    float haloStrength { get; set; }
    float flareStrength { get; set; }
    float flareFadeSpeed { get; set; }
    Material skybox { get; set; }
    DefaultReflectionMode defaultReflectionMode { get; set; }
    int defaultReflectionResolution { get; set; }
    Cubemap customReflection { get; set; }
}
