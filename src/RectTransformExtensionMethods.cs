using UnityEngine;

public static class RectTransformExtensionMethods {

    /// <summary>
    /// The rect's area in world space, from its bottom-left to its top-right world corner.
    /// </summary>
    public static Rect WorldRect(this RectTransform @this) {
        var corners = new Vector3[4];
        @this.GetWorldCorners(corners);
        return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
    }

    /// <summary>
    /// The screen point of the rect's pivot, for a canvas drawn over the screen.
    /// </summary>
    public static Vector2 ScreenPosition(this RectTransform @this) {
        return RectTransformUtility.WorldToScreenPoint(null, @this.position);
    }
}
