using System;
using UnityEngine;

/// <summary>
/// Keeps UI overlays over world objects or world points; disposing the result removes the overlay.
/// </summary>
public interface IOverlayPanel
{
	Rect ViewableRect { get; }
	IDisposable AddOverlay(Transform worldObject, RectTransform overlay);
	IDisposable AddOverlay(Vector3 worldPos, RectTransform overlay);
}
