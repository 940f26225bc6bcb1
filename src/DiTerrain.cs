/*
 * Implements ITerrain by forwarding to Unity's static Terrain members. One call builds a terrain
 * GameObject from TerrainData, and two properties report the active terrains.
 */
using UnityEngine;

public class DiTerrain : ITerrain
{
	public UnityEngine.GameObject CreateTerrainGameObject (TerrainData assignTerrain)
	{
	return Terrain.CreateTerrainGameObject(assignTerrain);
	}

	public UnityEngine.Terrain activeTerrain {get {return Terrain.activeTerrain;}}

	public UnityEngine.Terrain[] activeTerrains {get {return Terrain.activeTerrains;}}
}
