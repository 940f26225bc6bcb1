using UnityEngine;

public static class ColorExtensionMethods {

    public static Color WithR(this Color lhs, float r) {
        return new Color(r, lhs.g, lhs.b, lhs.a);
    }

    public static Color WithG(this Color lhs, float g) {
        return new Color(lhs.r, g, lhs.b, lhs.a);
    }

    public static Color WithB(this Color lhs, float b) {
        return new Color(lhs.r, lhs.g, b, lhs.a);
    }

    public static Color WithA(this Color lhs, float a) {
        return new Color(lhs.r, lhs.g, lhs.b, a);
    }
}
