/*
 * Forwards scene render settings to Unity's static RenderSettings behind IRenderSettings: fog,
 * ambient lighting, reflections, halos, flares and skybox. Every property reads and writes the
 * live value with no caching, so a value written here is seen by anything reading RenderSettings
 * directly. The Rendering namespace import supplies AmbientMode, DefaultReflectionMode and
 * SphericalHarmonicsL2.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DiRenderSettings : IRenderSettings {
  public DiRenderSettings () {
  }

  public bool fog {
    get {
      return RenderSettings.fog;
    }
    set {
      RenderSettings.fog = value;
    }
  }

  /// <summary>
  /// fogMode picks the fog formula. Linear uses fogStartDistance and fogEndDistance, while
  /// Exponential and ExponentialSquared use fogDensity.
  /// </summary>
  public FogMode fogMode {
    get {
      return RenderSettings.fogMode;
    }
    set {
      RenderSettings.fogMode = value;
    }
  }

  public Color fogColor {
    get {
      return RenderSettings.fogColor;
    }
    set {
      RenderSettings.fogColor = value;
    }
  }

  public float fogDensity {
    get {
      return RenderSettings.fogDensity;
    }
    set {
      RenderSettings.fogDensity = value;
    }
  }

  /// <summary>
  /// Read only in Linear mode. With start 10 and end 50, there is no fog within 10 units of the
  /// camera and full fog from 50 units.
  /// </summary>
  public float fogStartDistance {
    get {
      return RenderSettings.fogStartDistance;
    }
    set {
      RenderSettings.fogStartDistance = value;
    }
  }

  public float fogEndDistance {
    get {
      return RenderSettings.fogEndDistance;
    }
    set {
      RenderSettings.fogEndDistance = value;
    }
  }

  /// <summary>
  /// ambientMode decides which source applies. Trilight uses the sky, equator and ground colours,
  /// Flat uses ambientLight, and Skybox derives lighting from the skybox material.
  /// </summary>
  public AmbientMode ambientMode {
    get {
      return RenderSettings.ambientMode;
    }
    set {
      RenderSettings.ambientMode = value;
    }
  }

  public Color ambientSkyColor {
    get {
      return RenderSettings.ambientSkyColor;
    }
    set {
      RenderSettings.ambientSkyColor = value;
    }
  }

  public Color ambientEquatorColor {
    get {
      return RenderSettings.ambientEquatorColor;
    }
    set {
      RenderSettings.ambientEquatorColor = value;
    }
  }

  public Color ambientGroundColor {
    get {
      return RenderSettings.ambientGroundColor;
    }
    set {
      RenderSettings.ambientGroundColor = value;
    }
  }

  public Color ambientLight {
    get {
      return RenderSettings.ambientLight;
    }
    set {
      RenderSettings.ambientLight = value;
    }
  }

  public float ambientIntensity {
    get {
      return RenderSettings.ambientIntensity;
    }
    set {
      RenderSettings.ambientIntensity = value;
    }
  }

  public SphericalHarmonicsL2 ambientProbe {
    get {
      return RenderSettings.ambientProbe;
    }
    set {
      RenderSettings.ambientProbe = value;
    }
  }

  public float reflectionIntensity {
    get {
      return RenderSettings.reflectionIntensity;
    }
    set {
      RenderSettings.reflectionIntensity = value;
    }
  }

  /// <summary>
  /// Sets how many times reflections are reflected again between surfaces.
  /// </summary>
  public int reflectionBounces {
    get {
      return RenderSettings.reflectionBounces;
    }
    set {
      RenderSettings.reflectionBounces = value;
    }
  }

  public float haloStrength {
    get {
      return RenderSettings.haloStrength;
    }
    set {
      RenderSettings.haloStrength = value;
    }
  }

  public float flareStrength {
    get {
      return RenderSettings.flareStrength;
    }
    set {
      RenderSettings.flareStrength = value;
    }
  }

  public float flareFadeSpeed {
    get {
      return RenderSettings.flareFadeSpeed;
    }
    set {
      RenderSettings.flareFadeSpeed = value;
    }
  }

  public Material skybox {
    get {
      return RenderSettings.skybox;
    }
    set {
      RenderSettings.skybox = value;
    }
  }

  /// <summary>
  /// In Custom mode, customReflection supplies the cubemap. In Skybox mode,
  /// defaultReflectionResolution sizes the cubemap generated from the skybox.
  /// </summary>
  public DefaultReflectionMode defaultReflectionMode {
    get {
      return RenderSettings.defaultReflectionMode;
    }
    set {
      RenderSettings.defaultReflectionMode = value;
    }
  }

  public int defaultReflectionResolution {
    get {
      return RenderSettings.defaultReflectionResolution;
    }
    set {
      RenderSettings.defaultReflectionResolution = value;
    }
  }

  public Cubemap customReflection {
    get {
      return RenderSettings.customReflection;
    }
    set {
      RenderSettings.customReflection = value;
    }
  }
}
