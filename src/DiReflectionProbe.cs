/*
 * Passes cubemap blending for reflection probes through IReflectionProbe to Unity's static
 * ReflectionProbe.BlendCubemap.
 */
using UnityEngine;

public class DiReflectionProbe : IReflectionProbe {
	public DiReflectionProbe () {
	}

	public bool BlendCubemap (Texture src, Texture dst, float blend, RenderTexture target) 
	{
		return ReflectionProbe.BlendCubemap(src, dst, blend, target);
	}
}
