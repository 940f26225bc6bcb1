/*
 * Converts between layer indices and layer names, and builds a mask from a set of names.
 */
using UnityEngine;

public interface ILayerMask {
    string LayerToName(int layer);
    int NameToLayer(string layerName);
    int GetMask(string[] layerNames);
}
