/*
 * Rect helpers that return a copy with a new height or width, and that test whether one rect lies
 * inside another.
 */
using System;
using UnityEngine;

public static class RectExtensionMethods {

    public static Rect WithHeight(this Rect @this, float height) {
        return new Rect(@this.x, @this.y, @this.width, height);
    }

    public static Rect WithWidth(this Rect @this, float width) {
        return new Rect(@this.x, @this.y, width, @this.height);
    }

    public static bool Contains(this Rect @this, Rect other) {
        // Only the two opposite corners, min and max, are tested against this rect.
        return @this.Contains(other.min) && @this.Contains(other.max);
    }

}
