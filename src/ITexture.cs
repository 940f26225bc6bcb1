/*
 * Sets global texture quality: the master texture limit, the anisotropic filtering mode and its
 * limits.
 */
using UnityEngine;

public interface ITexture
{
	void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax);

	int masterTextureLimit { get; set; }

	AnisotropicFiltering anisotropicFiltering { get; set; }
}
