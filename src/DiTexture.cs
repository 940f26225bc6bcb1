/*
 * Implements ITexture by forwarding to Unity's global texture quality settings, which affect every
 * texture at once.
 */
using UnityEngine;

public class DiTexture : ITexture
{
	public void SetGlobalAnisotropicFilteringLimits (int forcedMin, int globalMax)
	{
	Texture.SetGlobalAnisotropicFilteringLimits(forcedMin, globalMax);
	}

	/// <summary>
	/// 0 uses full resolution, 1 drops the top mip so textures load at half size, and 2 at quarter
	/// size.
	/// </summary>
	public int masterTextureLimit {get {return Texture.masterTextureLimit;} set {Texture.masterTextureLimit = value;}}

	public AnisotropicFiltering anisotropicFiltering {get {return Texture.anisotropicFiltering;} set {Texture.anisotropicFiltering = value;}}
}
