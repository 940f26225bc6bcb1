using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Forwards to the engine's light probe sampling.
/// </summary>
public class DiLightProbes : ILightProbes {
    public void GetInterpolatedProbe(Vector3 position, Renderer renderer, out SphericalHarmonicsL2 probe) { LightProbes.GetInterpolatedProbe(position, renderer, out probe); }
}
