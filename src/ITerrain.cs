/*
 * Creates a terrain GameObject from TerrainData and gives the active terrain and all active
 * terrains.
 */
using UnityEngine;

public interface ITerrain
{
	GameObject CreateTerrainGameObject(TerrainData assignTerrain);

	Terrain activeTerrain { get; }

	Terrain[] activeTerrains { get; }
}
