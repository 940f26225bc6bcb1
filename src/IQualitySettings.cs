using UnityEngine;

/// <summary>
/// Exposes the members of Unity's QualitySettings, so quality changes go through an interface.
/// </summary>
public interface IQualitySettings
{
    /// <summary>
    /// Returns the current graphics quality level.
    /// </summary>
    int GetQualityLevel();

    /// <summary>
    /// Set a new graphics quality level.
    /// </summary>
    /// <param name="index">The quality level to set.</param>
    /// <param name="applyExpensiveChanges">Should expensive changes be applied (Anti-Aliasing, Soft Particles and Realtime Reflection Probes)?</param>
    void SetQualityLevel(int index, bool applyExpensiveChanges);

    /// <summary>
    /// Set a new graphics quality level.
    /// </summary>
    /// <param name="index">The quality level to set.</param>
    void SetQualityLevel(int index);

    /// <summary>
    /// Increase to the next graphics quality level.
    /// </summary>
    /// <param name="applyExpensiveChanges">Should expensive changes be applied (Anti-Aliasing, Soft Particles and Realtime Reflection Probes)?</param>
    void IncreaseLevel(bool applyExpensiveChanges);

    /// <summary>
    /// Increase to the next graphics quality level.
    /// </summary>
    void IncreaseLevel();

    /// <summary>
    /// Decrease to the next graphics quality level.
    /// </summary>
    /// <param name="applyExpensiveChanges">Should expensive changes be applied (Anti-Aliasing, Soft Particles and Realtime Reflection Probes)?</param>
    void DecreaseLevel(bool applyExpensiveChanges);

    /// <summary>
    /// Decrease to the next graphics quality level.
    /// </summary>
    void DecreaseLevel();

    /// <summary>
    /// Each entry names one quality level, and its array index is what SetQualityLevel takes.
    /// </summary>
    string[] names { get; }
    int pixelLightCount { get; set; }
    ShadowProjection shadowProjection { get; set; }
    int shadowCascades { get; set; }
    float shadowDistance { get; set; }
    float shadowNearPlaneOffset { get; set; }
    float shadowCascade2Split { get; set; }
    Vector3 shadowCascade4Split { get; set; }
    int masterTextureLimit { get; set; }
    AnisotropicFiltering anisotropicFiltering { get; set; }
    float lodBias { get; set; }
    int maximumLODLevel { get; set; }
    int particleRaycastBudget { get; set; }
    bool softVegetation { get; set; }
    bool realtimeReflectionProbes { get; set; }
    bool billboardsFaceCameraPosition { get; set; }
    int maxQueuedFrames { get; set; }
    /// <summary>
    /// In Unity, 0 disables vertical sync, 1 waits for every vertical blank and 2 for every second
    /// one.
    /// </summary>
    int vSyncCount { get; set; }
    /// <summary>
    /// Unity accepts 0, 2, 4 or 8 samples here, and 0 turns multisampling off.
    /// </summary>
    int antiAliasing { get; set; }

    /// <summary>
    /// These are read-only because the colour space comes from project settings and cannot change
    /// at run time.
    /// </summary>
    ColorSpace desiredColorSpace { get; }
    ColorSpace activeColorSpace { get; }
    BlendWeights blendWeights { get; set; }
    int asyncUploadTimeSlice { get; set; }
    int asyncUploadBufferSize { get; set; }
}
