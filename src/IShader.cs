/*
 * Covers shader lookup by name, global keyword toggling and setting global shader properties. Most
 * setters come in pairs: one keyed by a property name string and one by the int ID from
 * PropertyToID. The ID form avoids a name lookup on each call.
 */
using UnityEngine;

//Proxy class for UnityEngine.Shader to make it easy to subsitute during unit testing.
public interface IShader
{
	Shader Find(string name);

    void EnableKeyword(string keyword);

	void DisableKeyword(string keyword);

	bool IsKeywordEnabled(string keyword);

	void SetGlobalColor(string propertyName, Color color);

	void SetGlobalColor(int nameID, Color color);

	void SetGlobalVector(string propertyName, Vector4 vec);

	void SetGlobalVector(int nameID, Vector4 vec);

	void SetGlobalFloat(string propertyName, float value);

	void SetGlobalFloat(int nameID, float value);

	void SetGlobalInt(string propertyName, int value);

	void SetGlobalInt(int nameID, int value);

	void SetGlobalTexture(string propertyName, Texture tex);

	void SetGlobalTexture(int nameID, Texture tex);

	void SetGlobalMatrix(string propertyName, Matrix4x4 mat);

	void SetGlobalMatrix(int nameID, Matrix4x4 mat);

	void SetGlobalBuffer(string propertyName, ComputeBuffer buffer);

	/// <summary>
	/// Turns a property name into the int ID that the nameID overloads take; the same name yields
	/// the same ID within a run.
	/// </summary>
	int PropertyToID(string name);

	void WarmupAllShaders();

	int globalMaximumLOD { get; set; }

}
