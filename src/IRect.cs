using UnityEngine;

public interface IRect
{
    #region Public Methods

    /// <summary>
    /// <para>Make a rectangle /Rect/ from min/max coordinate values.</para>
    /// </summary>
    Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax);

    /// <summary>
    /// These two are inverses: normalized (0,0) maps to the rect's min corner and (1,1) to its max
    /// corner.
    /// </summary>
    Vector2 NormalizedToPoint(Rect rectangle, Vector2 normalizedRectCoordinates);
    Vector2 PointToNormalized(Rect rectangle, Vector2 point);
    #endregion
}
