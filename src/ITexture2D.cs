/*
 * Wraps a native texture pointer as a Texture2D and gives Unity's built-in white and black
 * textures.
 */
using UnityEngine;

public interface ITexture2D
{
	Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, System.IntPtr nativeTex);

	Texture2D whiteTexture { get; }

	Texture2D blackTexture { get; }
}
