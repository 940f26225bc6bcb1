using UnityEngine;

/// <summary>
/// Forwards to the engine's layer name and mask lookups.
/// </summary>
public class DiLayerMask : ILayerMask {
    public string LayerToName(int layer) { return LayerMask.LayerToName(layer); }
    public int NameToLayer(string layerName) { return LayerMask.NameToLayer(layerName); }
    public int GetMask(string[] layerNames) { return LayerMask.GetMask(layerNames); }
}
