/*
 * Implements ITexture2D by forwarding to Texture2D's static factory and its built-in white and
 * black textures.
 */
using System;
using UnityEngine;

public class DiTexture2D : ITexture2D
{
	/// <summary>
	/// Wraps the native texture handle nativeTex; the other arguments must match that texture.
	/// </summary>
	public Texture2D CreateExternalTexture (int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
	{
	return Texture2D.CreateExternalTexture(width, height, format, mipmap, linear, nativeTex);
	}

	public Texture2D whiteTexture {get {return Texture2D.whiteTexture;}}

	public Texture2D blackTexture {get {return Texture2D.blackTexture;}}
}
