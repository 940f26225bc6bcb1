/*
 * Mirrors Unity's RenderTexture statics: it acquires and releases temporary textures, checks
 * stencil support and gets or sets the active render target.
 */
using UnityEngine;

public interface IRenderTexture
{
    RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing);

    RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite);

    /// <summary>
    /// Shorter GetTemporary overloads drop trailing parameters, as in Unity.
    /// </summary>
    RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format);

    RenderTexture GetTemporary(int width, int height, int depthBuffer);

    RenderTexture GetTemporary(int width, int height);

    /// <summary>
    /// In Unity, textures from GetTemporary return to its pool through this call.
    /// </summary>
    void ReleaseTemporary(RenderTexture temp);

    bool SupportsStencil(RenderTexture rt);

    RenderTexture active { get; set; }
}
