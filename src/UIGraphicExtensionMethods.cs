/*
 * Each setter replaces one channel of a UI Graphic's color (red, green, blue or alpha), leaving
 * the rest unchanged, and assigns the color back to the graphic.
 */
using UnityEngine.UI;

public static class UIGraphicExtensionMethods {

	public static void SetRed(this Graphic @this, float alpha) {
		@this.color = @this.color.WithR(alpha);
	}

	public static void SetGreen(this Graphic @this, float alpha) {
		@this.color = @this.color.WithG(alpha);
	}

	public static void SetBlue(this Graphic @this, float alpha) {
		@this.color = @this.color.WithB(alpha);
	}

	public static void SetAlpha(this Graphic @this, float alpha) {
		@this.color = @this.color.WithA(alpha);
	}
}
