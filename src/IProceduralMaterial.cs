/*
 * Exposes stopping rebuilds, a support flag and processor usage for procedural materials.
 */
using UnityEngine;
using UnityEngine.Rendering;


public interface IProceduralMaterial {
    void StopRebuilds();
    bool isSupported { get; }
    ProceduralProcessorUsage substanceProcessorUsage { get; set; }
}
