/*
 * Returns the lights of a given type on a given layer.
 */
using UnityEngine;

public interface ILight {
    Light[] GetLights(LightType type, int layer);
}
