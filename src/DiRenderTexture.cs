/*
 * Forwards temporary render-texture pooling and the active render target to Unity's static
 * RenderTexture behind IRenderTexture.
 */
using UnityEngine;

public class DiRenderTexture : IRenderTexture {
  public DiRenderTexture () {
  }

  /// <summary>
  /// Shorter overloads drop trailing arguments, and Unity fills in the defaults. depthBuffer is a
  /// bit count such as 0, 16 or 24. Each texture taken here should go back through ReleaseTemporary
  /// so the pool can reuse it.
  /// </summary>
  public RenderTexture GetTemporary (int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing) {
    return RenderTexture.GetTemporary (width, height, depthBuffer, format, readWrite, antiAliasing);
  }

  public RenderTexture GetTemporary (int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) {
    return RenderTexture.GetTemporary (width, height, depthBuffer, format, readWrite);
  }

  public RenderTexture GetTemporary (int width, int height, int depthBuffer, RenderTextureFormat format) {
    return RenderTexture.GetTemporary (width, height, depthBuffer, format);
  }

  public RenderTexture GetTemporary (int width, int height, int depthBuffer) {
    return RenderTexture.GetTemporary (width, height, depthBuffer);
  }

  public RenderTexture GetTemporary (int width, int height) {
    return RenderTexture.GetTemporary (width, height);
  }

  public void ReleaseTemporary (RenderTexture temp) {
    RenderTexture.ReleaseTemporary (temp);
  }

  public bool SupportsStencil (RenderTexture rt) {
    return RenderTexture.SupportsStencil (rt);
  }

  /// <summary>
  /// Setting active changes the target for later drawing and pixel reads. null targets the screen.
  /// </summary>
  public RenderTexture active {
    get {
      return RenderTexture.active;
    }
    set {
      RenderTexture.active = value;
    }
  }
}
