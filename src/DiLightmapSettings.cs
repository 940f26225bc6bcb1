/*
 * Each property reads and writes the engine's static LightmapSettings directly, so a change made
 * through any instance applies scene-wide and is seen by every other instance.
 */
using UnityEngine;

/// <summary>
/// Forwards to the engine's scene-wide lightmap settings.
/// </summary>
public class DiLightmapSettings : ILightmapSettings {
    public LightmapData[] lightmaps { get { return LightmapSettings.lightmaps; } set { LightmapSettings.lightmaps = value; } }
    public LightmapsMode lightmapsMode { get { return LightmapSettings.lightmapsMode; } set { LightmapSettings.lightmapsMode = value; } }
    public LightProbes lightProbes { get { return LightmapSettings.lightProbes; } set { LightmapSettings.lightProbes = value; } }
}
