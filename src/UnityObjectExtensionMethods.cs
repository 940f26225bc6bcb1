using UnityEngine;

public static class UnityObjectExtensionMethods {

    /// <summary>
    /// Wrapper around Unity's Destroy(UnityEngine.Object).
    /// </summary>
    public static void SafeDestroy(this UnityEngine.Object @this) {
        Object.Destroy(@this);
    }
}
