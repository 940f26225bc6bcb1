/*
 * Mirrors Unity's RectTransformUtility. It hit-tests screen points against rect transforms,
 * converts between screen, world and local coordinates, snaps to pixels, computes relative bounds
 * and flips layouts.
 */
using UnityEngine;

public interface IRectTransformUtility
{
    bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint);

    /// <summary>
    /// In Unity's version, cam is null for Screen Space Overlay canvases.
    /// </summary>
    bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam);

    Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas);

    Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas);

    /// <summary>
    /// In Unity's version, the bool reports whether the ray hit the rectangle's plane, and only
    /// then is the out point meaningful.
    /// </summary>
    bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint);

    bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint);

    Ray ScreenPointToRay(Camera cam, Vector2 screenPos);

    Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint);

    Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child);

    Bounds CalculateRelativeRectTransformBounds(Transform trans);

    /// <summary>
    /// In Unity's version, axis 0 flips horizontally and 1 flips vertically.
    /// </summary>
    void FlipLayoutOnAxis(RectTransform rect, int axis, bool keepPositioning, bool recursive);

    void FlipLayoutAxes(RectTransform rect, bool keepPositioning, bool recursive);
}
