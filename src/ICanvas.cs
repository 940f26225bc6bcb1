/*
 * Exposes the default canvas material and a forced update of all canvases.
 */
using UnityEngine;

public interface ICanvas {
Material GetDefaultCanvasMaterial();
void ForceUpdateCanvases();
}
