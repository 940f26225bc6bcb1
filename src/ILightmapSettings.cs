/*
 * Reads and writes the lightmaps, the lightmap mode and the light probes.
 */
using UnityEngine;

public interface ILightmapSettings {
    LightmapData[] lightmaps { get; set; }
    LightmapsMode lightmapsMode { get; set; }
    LightProbes lightProbes { get; set; }
}
