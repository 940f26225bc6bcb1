/*
 * Assigns a terrain texture and a lightmap for each team.
 */
using UnityEngine;

public interface IMapTerrainTextureHandler {
    void SetTexture(Team team, Texture texture);
    void SetLightmap(Team team, Texture lightmap);
}
