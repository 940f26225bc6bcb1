/*
 * Forwards quality-level selection and every listed quality property to Unity's static
 * QualitySettings, so callers can work through an IQualitySettings instance instead of the static
 * class. Nothing is cached or checked here. Every getter reads the live value and every setter
 * writes straight through, so changes made through this object and changes made directly on
 * QualitySettings are visible to both. Range checks and clamping are left to Unity.
 */
using UnityEngine;

public class DiQualitySettings : IQualitySettings {
  public DiQualitySettings () {
  }
  
  /// <summary>
  /// Returns the current level as a position in the names array.
  /// </summary>
  public int GetQualityLevel () {
    return QualitySettings.GetQualityLevel ();
  }

  /// <summary>
  /// The index selects an entry in names, so 0 is the first configured level. applyExpensiveChanges
  /// decides whether costly settings such as anti-aliasing are also switched now.
  /// </summary>
  public void SetQualityLevel (int index, bool applyExpensiveChanges) {
    QualitySettings.SetQualityLevel (index, applyExpensiveChanges);
  }

  /// <summary>
  /// This overload leaves the handling of expensive changes to Unity's default.
  /// </summary>
  public void SetQualityLevel (int index) {
    QualitySettings.SetQualityLevel (index);
  }

  /// <summary>
  /// Moves one level up from the current index. The flag means the same as in SetQualityLevel.
  /// </summary>
  public void IncreaseLevel (bool applyExpensiveChanges) {
    QualitySettings.IncreaseLevel (applyExpensiveChanges);
  }

  public void IncreaseLevel () {
    QualitySettings.IncreaseLevel ();
  }

  /// <summary>
  /// Moves one level down. Paired with IncreaseLevel, each call shifts the index by one.
  /// </summary>
  public void DecreaseLevel (bool applyExpensiveChanges) {
    QualitySettings.DecreaseLevel (applyExpensiveChanges);
  }

  public void DecreaseLevel () {
    QualitySettings.DecreaseLevel ();
  }

  /// <summary>
  /// Level names in index order. Their positions are the values GetQualityLevel returns and
  /// SetQualityLevel accepts; with names {"Low","High"}, SetQualityLevel(1) selects "High".
  /// </summary>
  public string[] names {
    get {
      return QualitySettings.names;
    }
  }

  public int pixelLightCount {
    get {
      return QualitySettings.pixelLightCount;
    }
    set {
      QualitySettings.pixelLightCount = value;
    }
  }

  public ShadowProjection shadowProjection {
    get {
      return QualitySettings.shadowProjection;
    }
    set {
      QualitySettings.shadowProjection = value;
    }
  }

  /// <summary>
  /// shadowCascade2Split is used when this is 2, and shadowCascade4Split is used when it is 4.
  /// </summary>
  public int shadowCascades {
    get {
      return QualitySettings.shadowCascades;
    }
    set {
      QualitySettings.shadowCascades = value;
    }
  }

  public float shadowDistance {
    get {
      return QualitySettings.shadowDistance;
    }
    set {
      QualitySettings.shadowDistance = value;
    }
  }

  public float shadowNearPlaneOffset {
    get {
      return QualitySettings.shadowNearPlaneOffset;
    }
    set {
      QualitySettings.shadowNearPlaneOffset = value;
    }
  }

  public float shadowCascade2Split {
    get {
      return QualitySettings.shadowCascade2Split;
    }
    set {
      QualitySettings.shadowCascade2Split = value;
    }
  }

  /// <summary>
  /// The three components are the split points between the four cascades.
  /// </summary>
  public Vector3 shadowCascade4Split {
    get {
      return QualitySettings.shadowCascade4Split;
    }
    set {
      QualitySettings.shadowCascade4Split = value;
    }
  }

  /// <summary>
  /// Each step halves texture resolution: 0 is full size, and 1 makes a 2048 texture render at
  /// 1024.
  /// </summary>
  public int masterTextureLimit {
    get {
      return QualitySettings.masterTextureLimit;
    }
    set {
      QualitySettings.masterTextureLimit = value;
    }
  }

  public AnisotropicFiltering anisotropicFiltering {
    get {
      return QualitySettings.anisotropicFiltering;
    }
    set {
      QualitySettings.anisotropicFiltering = value;
    }
  }

  public float lodBias {
    get {
      return QualitySettings.lodBias;
    }
    set {
      QualitySettings.lodBias = value;
    }
  }

  public int maximumLODLevel {
    get {
      return QualitySettings.maximumLODLevel;
    }
    set {
      QualitySettings.maximumLODLevel = value;
    }
  }

  public int particleRaycastBudget {
    get {
      return QualitySettings.particleRaycastBudget;
    }
    set {
      QualitySettings.particleRaycastBudget = value;
    }
  }

  public bool softVegetation {
    get {
      return QualitySettings.softVegetation;
    }
    set {
      QualitySettings.softVegetation = value;
    }
  }

  public bool realtimeReflectionProbes {
    get {
      return QualitySettings.realtimeReflectionProbes;
    }
    set {
      QualitySettings.realtimeReflectionProbes = value;
    }
  }

  public bool billboardsFaceCameraPosition {
    get {
      return QualitySettings.billboardsFaceCameraPosition;
    }
    set {
      QualitySettings.billboardsFaceCameraPosition = value;
    }
  }

  public int maxQueuedFrames {
    get {
      return QualitySettings.maxQueuedFrames;
    }
    set {
      QualitySettings.maxQueuedFrames = value;
    }
  }

  /// <summary>
  /// 0 means no wait for vertical blank, 1 waits for every blank and 2 waits for every second one.
  /// </summary>
  public int vSyncCount {
    get {
      return QualitySettings.vSyncCount;
    }
    set {
      QualitySettings.vSyncCount = value;
    }
  }

  public int antiAliasing {
    get {
      return QualitySettings.antiAliasing;
    }
    set {
      QualitySettings.antiAliasing = value;
    }
  }

  /// <summary>
  /// Both colour-space properties are read-only here: desired is the configured space, active is
  /// the one in use.
  /// </summary>
  public ColorSpace desiredColorSpace {
    get {
      return QualitySettings.desiredColorSpace;
    }
  }

  public ColorSpace activeColorSpace {
    get {
      return QualitySettings.activeColorSpace;
    }
  }

  public BlendWeights blendWeights {
    get {
      return QualitySettings.blendWeights;
    }
    set {
      QualitySettings.blendWeights = value;
    }
  }

  public int asyncUploadTimeSlice {
    get {
      return QualitySettings.asyncUploadTimeSlice;
    }
    set {
      QualitySettings.asyncUploadTimeSlice = value;
    }
  }

  public int asyncUploadBufferSize {
    get {
      return QualitySettings.asyncUploadBufferSize;
    }
    set {
      QualitySettings.asyncUploadBufferSize = value;
    }
  }
}
