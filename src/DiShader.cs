/*
 * Implements IShader by forwarding every member to Unity's static Shader class. Global shader
 * state, such as keywords, global properties and the maximum LOD, is reached through an instance
 * instead of the static API. Nothing is stored here, and each call reads or changes state shared
 * by every material in the running player.
 */
using UnityEngine;

public class DiShader : IShader
{
	public Shader Find (string name)
	{
	// Unity returns null when no shader with this name is loaded or included in the build, so
	// callers should check the result.
	return Shader.Find(name);
	}
	public void EnableKeyword (string keyword)
	{
	Shader.EnableKeyword(keyword);
	}
	public void DisableKeyword (string keyword)
	{
	Shader.DisableKeyword(keyword);
	}
	public bool IsKeywordEnabled (string keyword)
	{
	return Shader.IsKeywordEnabled(keyword);
	}
	public void SetGlobalColor(string propertyName, Color color)
	{
	Shader.SetGlobalColor(propertyName, color);
	}
	/// <summary>
	/// The int overloads take an ID from PropertyToID. Getting that ID once and reusing it avoids
	/// looking up the property name string on every call.
	/// </summary>
	public void SetGlobalColor(int nameID, Color color)
	{
	Shader.SetGlobalColor(nameID, color);
	}
	public void SetGlobalVector(string propertyName, Vector4 vec)
	{
	Shader.SetGlobalVector(propertyName, vec);
	}
	public void SetGlobalVector(int nameID, Vector4 vec)
	{
	Shader.SetGlobalVector(nameID, vec);
	}
	public void SetGlobalFloat(string propertyName, float value)
	{
	Shader.SetGlobalFloat(propertyName, value);
	}
	public void SetGlobalFloat(int nameID, float value)
	{
	Shader.SetGlobalFloat(nameID, value);
	}
	public void SetGlobalInt(string propertyName, int value)
	{
	Shader.SetGlobalInt(propertyName, value);
	}
	public void SetGlobalInt(int nameID, int value)
	{
	Shader.SetGlobalInt(nameID, value);
	}
	public void SetGlobalTexture(string propertyName, Texture tex)
	{
	Shader.SetGlobalTexture(propertyName, tex);
	}
	public void SetGlobalTexture(int nameID, Texture tex)
	{
	Shader.SetGlobalTexture(nameID, tex);
	}
	public void SetGlobalMatrix(string propertyName, Matrix4x4 mat)
	{
	Shader.SetGlobalMatrix(propertyName, mat);
	}
	public void SetGlobalMatrix(int nameID, Matrix4x4 mat)
	{
	Shader.SetGlobalMatrix(nameID, mat);
	}
	public void SetGlobalBuffer(string propertyName, ComputeBuffer buffer)
	{
	Shader.SetGlobalBuffer(propertyName, buffer);
	}
	public int PropertyToID (string name)
	{
	return Shader.PropertyToID(name);
	}
	public void WarmupAllShaders ()
	{
	Shader.WarmupAllShaders();
	}

	public int globalMaximumLOD {get {return Shader.globalMaximumLOD;} set {Shader.globalMaximumLOD = value;}}
}
