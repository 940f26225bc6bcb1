/*
 * Writes the interpolated probe at a position, for a renderer, to an out value.
 */
using UnityEngine.Rendering;
using UnityEngine;

public interface ILightProbes {
    void GetInterpolatedProbe(Vector3 position, Renderer renderer, out SphericalHarmonicsL2 probe);
}
