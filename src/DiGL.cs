using System;
using UnityEngine;
using Rect=UnityEngine.Rect;

/// <summary>
/// Wrapper for executing UnityEngine.GL functions.
/// \see UnityEngine.GL
/// </summary>
public class DiGL : IGL {

    /// <summary>
    /// Wrapper for UnityEngine.GL.Vertex3.
    /// \see UnityEngine.GL.Vertex3
    /// </summary>
    public void Vertex3 (float x, float y, float z) {
        // Vertex calls only take effect between Begin and End; this wrapper does not track that
        // pairing, so the caller must keep it.
        UnityEngine.GL.Vertex3(x, y, z);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.Vertex.
    /// \see UnityEngine.GL.Vertex
    /// </summary>
    public void Vertex (Vector3 v) {
        UnityEngine.GL.Vertex(v);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.Color.
    /// \see UnityEngine.GL.Color
    /// </summary>
    public void Color (Color c) {
        // GL.Color sets the color for the vertices that follow, so it has to be called before the
        // Vertex it should apply to.
        UnityEngine.GL.Color(c);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.TexCoord.
    /// \see UnityEngine.GL.TexCoord
    /// </summary>
    public void TexCoord (Vector3 v) {
        // Like Color, a texture coordinate applies to the next vertex and must come before that
        // Vertex call.
        UnityEngine.GL.TexCoord(v);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.TexCoord2.
    /// \see UnityEngine.GL.TexCoord2
    /// </summary>
    public void TexCoord2 (float x, float y) {
        UnityEngine.GL.TexCoord2(x, y);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.TexCoord3.
    /// \see UnityEngine.GL.TexCoord3
    /// </summary>
    public void TexCoord3 (float x, float y, float z) {
        UnityEngine.GL.TexCoord3(x, y, z);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.MultiTexCoord2.
    /// \see UnityEngine.GL.MultiTexCoord2
    /// </summary>
    public void MultiTexCoord2 (int unit, float x, float y) {
        // The unit index is passed through unchecked; which texture units exist is up to the
        // engine and platform.
        UnityEngine.GL.MultiTexCoord2(unit, x, y);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.MultiTexCoord3.
    /// \see UnityEngine.GL.MultiTexCoord3
    /// </summary>
    public void MultiTexCoord3 (int unit, float x, float y, float z) {
        UnityEngine.GL.MultiTexCoord3(unit, x, y, z);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.MultiTexCoord.
    /// \see UnityEngine.GL.MultiTexCoord
    /// </summary>
    public void MultiTexCoord (int unit, Vector3 v) {
        UnityEngine.GL.MultiTexCoord(unit, v);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.Begin.
    /// \see UnityEngine.GL.Begin
    /// </summary>
    public void Begin (int mode) {
        // The mode is a raw int rather than an enum, so any value the engine accepts can pass
        // through here; every Begin must be matched by End.
        UnityEngine.GL.Begin(mode);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.End.
    /// \see UnityEngine.GL.End
    /// </summary>
    public void End () {
        UnityEngine.GL.End();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.LoadOrtho.
    /// \see UnityEngine.GL.LoadOrtho
    /// </summary>
    public void LoadOrtho () {
        UnityEngine.GL.LoadOrtho();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.LoadPixelMatrix.
    /// \see UnityEngine.GL.LoadPixelMatrix
    /// </summary>
    public void LoadPixelMatrix () {
        UnityEngine.GL.LoadPixelMatrix();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.LoadPixelMatrix.
    /// \see UnityEngine.GL.LoadPixelMatrix
    /// </summary>
    public void LoadPixelMatrix (float left, float right, float bottom, float top) {
        // Sets a pixel-space matrix from the given edges, e.g. left 0, right 800, bottom 0, top
        // 600 maps one unit to one pixel on an 800 by 600 target.
        UnityEngine.GL.LoadPixelMatrix(left, right, bottom, top);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.Viewport.
    /// \see UnityEngine.GL.Viewport
    /// </summary>
    public void Viewport (Rect pixelRect) {
        UnityEngine.GL.Viewport(pixelRect);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.LoadProjectionMatrix.
    /// \see UnityEngine.GL.LoadProjectionMatrix
    /// </summary>
    public void LoadProjectionMatrix (Matrix4x4 mat) {
        UnityEngine.GL.LoadProjectionMatrix(mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.LoadIdentity.
    /// \see UnityEngine.GL.LoadIdentity
    /// </summary>
    public void LoadIdentity () {
        UnityEngine.GL.LoadIdentity();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.MultMatrix.
    /// \see UnityEngine.GL.MultMatrix
    /// </summary>
    public void MultMatrix (Matrix4x4 mat) {
        UnityEngine.GL.MultMatrix(mat);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.PushMatrix.
    /// \see UnityEngine.GL.PushMatrix
    /// </summary>
    public void PushMatrix () {
        // Pushes onto the engine's shared matrix stack; each PushMatrix needs a matching
        // PopMatrix, or later GL drawing inherits a changed matrix.
        UnityEngine.GL.PushMatrix();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.PopMatrix.
    /// \see UnityEngine.GL.PopMatrix
    /// </summary>
    public void PopMatrix () {
        UnityEngine.GL.PopMatrix();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.GetGPUProjectionMatrix.
    /// \see UnityEngine.GL.GetGPUProjectionMatrix
    /// </summary>
    public Matrix4x4 GetGPUProjectionMatrix (Matrix4x4 proj, bool renderIntoTexture) {
        // Passes the renderIntoTexture flag through so the engine can adjust the projection for
        // rendering into a texture as opposed to the screen.
        return UnityEngine.GL.GetGPUProjectionMatrix(proj, renderIntoTexture);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.Clear.
    /// \see UnityEngine.GL.Clear
    /// </summary>
    public void Clear (bool clearDepth, bool clearColor, Color backgroundColor) {
        UnityEngine.GL.Clear(clearDepth, clearColor, backgroundColor);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.Clear.
    /// \see UnityEngine.GL.Clear
    /// </summary>
    public void Clear (bool clearDepth, bool clearColor, Color backgroundColor, float depth) {
        // Same as the three-argument Clear, but passes an explicit depth to clear to, where the
        // shorter overload leaves that to the engine's default.
        UnityEngine.GL.Clear(clearDepth, clearColor, backgroundColor, depth);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.ClearWithSkybox.
    /// \see UnityEngine.GL.ClearWithSkybox
    /// </summary>
    public void ClearWithSkybox (bool clearDepth, Camera camera) {
        UnityEngine.GL.ClearWithSkybox(clearDepth, camera);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.InvalidateState.
    /// \see UnityEngine.GL.InvalidateState
    /// </summary>
    public void InvalidateState () {
        UnityEngine.GL.InvalidateState();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.IssuePluginEvent.
    /// \see UnityEngine.GL.IssuePluginEvent
    /// </summary>
    public void IssuePluginEvent (IntPtr callback, int eventID) {
        // The callback pointer and event ID go to native code unchanged; this wrapper never checks
        // or holds the pointer.
        UnityEngine.GL.IssuePluginEvent(callback, eventID);
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.RenderTargetBarrier.
    /// \see UnityEngine.GL.RenderTargetBarrier
    /// </summary>
    public void RenderTargetBarrier () {
        UnityEngine.GL.RenderTargetBarrier();
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.modelview.
    /// \see UnityEngine.GL.modelview
    /// </summary>
    public Matrix4x4 modelview {
        // Reads and writes the engine's global modelview matrix, so a change here is seen by all
        // later GL drawing, not only calls made through this instance.
        get { return UnityEngine.GL.modelview; }
        set { UnityEngine.GL.modelview = value; }
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.wireframe.
    /// \see UnityEngine.GL.wireframe
    /// </summary>
    public bool wireframe {
        // This and the two flags below are global engine state; a caller that turns one on is
        // responsible for turning it back off.
        get { return UnityEngine.GL.wireframe; }
        set { UnityEngine.GL.wireframe = value; }
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.sRGBWrite.
    /// \see UnityEngine.GL.sRGBWrite
    /// </summary>
    public bool sRGBWrite {
        get { return UnityEngine.GL.sRGBWrite; }
        set { UnityEngine.GL.sRGBWrite = value; }
    }

    /// <summary>
    /// Wrapper for UnityEngine.GL.invertCulling.
    /// \see UnityEngine.GL.invertCulling
    /// </summary>
    public bool invertCulling {
        get { return UnityEngine.GL.invertCulling; }
        set { UnityEngine.GL.invertCulling = value; }
    }
}
