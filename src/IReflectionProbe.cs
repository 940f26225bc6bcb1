/*
 * Blends two textures by a weight into a target render texture.
 */
using UnityEngine;

public interface IReflectionProbe
{
    bool BlendCubemap(Texture src, Texture dst, float blend, RenderTexture target);
}
