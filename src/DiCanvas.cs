/*
 * Forwards to Unity's static Canvas helpers for the default UI material and for rebuilding every
 * canvas's layout and geometry at once.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiCanvas : ICanvas
{
    public DiCanvas()
    {
    }
    public Material GetDefaultCanvasMaterial()
    {
        return Canvas.GetDefaultCanvasMaterial();
    }
    public void ForceUpdateCanvases()
    {
        Canvas.ForceUpdateCanvases();
    }
}
