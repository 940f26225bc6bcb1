/*
 * Instance form of UnityEngine.DynamicGI: set an emissive colour on a renderer, update materials
 * for a renderer, a terrain or a terrain region given by x, y, width and height, update the
 * environment, and read or set indirect scale, update threshold and synchronous mode.
 */
using UnityEngine;

public interface IDynamicGI {

	void SetEmissive (Renderer renderer, Color color);
	void UpdateMaterials (Renderer renderer);
	void UpdateMaterials (Terrain terrain);
	void UpdateMaterials (Terrain terrain, int x, int y, int width, int height);
	void UpdateEnvironment ();

	float indirectScale { get; set; }
	float updateThreshold { get; set; }
	bool synchronousMode { get; set; }
}
