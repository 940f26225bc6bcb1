using UnityEngine;

public static class RectTransformExtensionMethods {

    public static float GetWidth(this RectTransform @this) {
        return @this.rect.width;
    }

    public static float GetHeight(this RectTransform @this) {
        return @this.rect.height;
    }

    public static void SetWidth(this RectTransform @this, float width) {
        @this.sizeDelta = new Vector2(width, @this.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform @this, float height) {
        @this.sizeDelta = new Vector2(@this.sizeDelta.x, height);
    }

    /// <summary>
    /// The rect's area in world space, from its bottom-left to its top-right corner.
    /// </summary>
    public static Rect WorldRect(this RectTransform @this) {
        Vector2 min = @this.TransformPoint(@this.rect.min);
        Vector2 max = @this.TransformPoint(@this.rect.max);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }

    /// <summary>
    /// The screen point of the rect's pivot, for a canvas drawn over the screen.
    /// </summary>
    public static Vector2 ScreenPosition(this RectTransform @this) {
        return RectTransformUtility.WorldToScreenPoint(null, @this.position);
    }
}
