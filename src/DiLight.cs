using UnityEngine;

/// <summary>
/// Forwards to the engine's Light lookup.
/// </summary>
public class DiLight : ILight {
    public Light[] GetLights(LightType type, int layer) { return Light.GetLights(type, layer); }
}
