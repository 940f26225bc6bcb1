/*
 * Instance form of UnityEngine.GL's immediate-mode drawing: vertices, colours and texture
 * coordinates are issued between Begin and End, matrices are loaded, multiplied, pushed and
 * popped, and targets cleared. Properties expose the modelview matrix, wireframe, sRGB write and
 * inverted culling.
 */
using System;
using UnityEngine;

public interface IGL {
	void Vertex3(float x, float y, float z);
	void Vertex(Vector3 v);
	void Color(Color c);
	void TexCoord(Vector3 v);
	void TexCoord2(float x, float y);
	void TexCoord3(float x, float y, float z);
	/// <summary>
	/// The unit argument picks which texture coordinate set receives the values.
	/// </summary>
	void MultiTexCoord2(int unit, float x, float y);
	void MultiTexCoord3(int unit, float x, float y, float z);
	void MultiTexCoord(int unit, Vector3 v);
	/// <summary>
	/// mode takes a primitive constant such as GL.LINES or GL.TRIANGLES, and the vertex calls that
	/// follow belong to it until End.
	/// </summary>
	void Begin(int mode);
	void End();

	void LoadOrtho();
	void LoadPixelMatrix();
	void LoadPixelMatrix(float left, float right, float bottom, float top);
	void Viewport(Rect pixelRect);
	void LoadProjectionMatrix(Matrix4x4 mat);
	void LoadIdentity ();
	void MultMatrix (Matrix4x4 mat);
	/// <summary>
	/// Each PushMatrix needs a matching PopMatrix to restore the saved matrices.
	/// </summary>
	void PushMatrix ();
	void PopMatrix ();

	/// <summary>
	/// Converts a projection matrix to the form the graphics API uses; renderIntoTexture matters
	/// where rendering into a texture changes that form.
	/// </summary>
	Matrix4x4 GetGPUProjectionMatrix (Matrix4x4 proj, bool renderIntoTexture);

	void Clear (bool clearDepth, bool clearColor, Color backgroundColor);
	/// <summary>
	/// Adds an explicit depth value to clear to.
	/// </summary>
	void Clear (bool clearDepth, bool clearColor, Color backgroundColor, float depth);
	void ClearWithSkybox (bool clearDepth, Camera camera);
	void InvalidateState ();
	/// <summary>
	/// Sends eventID to a native plugin callback.
	/// </summary>
	void IssuePluginEvent(System.IntPtr callback, int eventID);
	void RenderTargetBarrier();
	
	Matrix4x4 modelview { get; set; }
	bool wireframe { get; set; }
	bool sRGBWrite { get; set; }
	bool invertCulling { get; set; }
}
