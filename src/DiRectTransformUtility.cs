/*
 * Exposes Unity's static RectTransformUtility helpers behind IRectTransformUtility. These cover
 * hit-testing screen points against UI rectangles, converting between screen, world and local
 * space, pixel snapping, measuring bounds and flipping layouts. Each method passes its arguments
 * through and returns Unity's answer, out parameters included.
 */
using UnityEngine;

public class DiRectTransformUtility : IRectTransformUtility {
  public DiRectTransformUtility () {
  }

  public bool RectangleContainsScreenPoint (RectTransform rect, Vector2 screenPoint) {
    return RectTransformUtility.RectangleContainsScreenPoint (rect, screenPoint);
  }

  /// <summary>
  /// For a canvas in Screen Space - Overlay mode, the camera passed is null.
  /// </summary>
  public bool RectangleContainsScreenPoint (RectTransform rect, Vector2 screenPoint, Camera cam) {
    return RectTransformUtility.RectangleContainsScreenPoint (rect, screenPoint, cam);
  }

  public Vector2 PixelAdjustPoint (Vector2 point, Transform elementTransform, Canvas canvas) {
    return RectTransformUtility.PixelAdjustPoint (point, elementTransform, canvas);
  }

  public Rect PixelAdjustRect (RectTransform rectTransform, Canvas canvas) {
    return RectTransformUtility.PixelAdjustRect (rectTransform, canvas);
  }

  /// <summary>
  /// Returns false when the screen ray misses the rectangle's plane; in that case worldPoint
  /// carries no useful position.
  /// </summary>
  public bool ScreenPointToWorldPointInRectangle (RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
    return RectTransformUtility.ScreenPointToWorldPointInRectangle (rect, screenPoint, cam, out worldPoint);
  }

  /// <summary>
  /// localPoint is in the rectangle's local space, measured from its pivot.
  /// </summary>
  public bool ScreenPointToLocalPointInRectangle (RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
    return RectTransformUtility.ScreenPointToLocalPointInRectangle (rect, screenPoint, cam, out localPoint);
  }

  public Ray ScreenPointToRay (Camera cam, Vector2 screenPos) {
    return RectTransformUtility.ScreenPointToRay (cam, screenPos);
  }

  public Vector2 WorldToScreenPoint (Camera cam, Vector3 worldPoint) {
    return RectTransformUtility.WorldToScreenPoint (cam, worldPoint);
  }

  /// <summary>
  /// Measures child in root's space. The one-argument overload measures trans and its children in
  /// its own space.
  /// </summary>
  public Bounds CalculateRelativeRectTransformBounds (Transform root, Transform child) {
    return RectTransformUtility.CalculateRelativeRectTransformBounds (root, child);
  }

  public Bounds CalculateRelativeRectTransformBounds (Transform trans) {
    return RectTransformUtility.CalculateRelativeRectTransformBounds (trans);
  }

  /// <summary>
  /// axis 0 flips horizontally and 1 vertically. keepPositioning holds the element in place, and
  /// recursive applies the flip to children too.
  /// </summary>
  public void FlipLayoutOnAxis (RectTransform rect, int axis, bool keepPositioning, bool recursive) {
    RectTransformUtility.FlipLayoutOnAxis (rect, axis, keepPositioning, recursive);
  }

  public void FlipLayoutAxes (RectTransform rect, bool keepPositioning, bool recursive) {
    RectTransformUtility.FlipLayoutAxes (rect, keepPositioning, recursive);
  }
}
