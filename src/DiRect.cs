/*
 * Wraps Rect's static helpers for building a rectangle from its edges and for converting points to
 * and from 0..1 rectangle coordinates, behind IRect.
 */
using UnityEngine;

public class DiRect : IRect {
  public DiRect () {
  }

  public Rect MinMaxRect (float xmin, float ymin, float xmax, float ymax) {
    return Rect.MinMaxRect (xmin, ymin, xmax, ymax);
  }

  public Vector2 NormalizedToPoint (Rect rectangle, Vector2 normalizedRectCoordinates) {
    return Rect.NormalizedToPoint (rectangle, normalizedRectCoordinates);
  }

  public Vector2 PointToNormalized (Rect rectangle, Vector2 point) {
    return Rect.PointToNormalized (rectangle, point);
  }
}
