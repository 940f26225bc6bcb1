/*
 * Sets per-team textures and lightmaps on a terrain mesh's material, mapping each team to a shader
 * property name. Reading MeshRenderer.material gives the renderer its own material instance; Start
 * stores that instance so OnDestroy can destroy it with the component.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;

public class MapTerrainTextureHandler : MonoBehaviour, IMapTerrainTextureHandler
{
    private static readonly Dictionary<Team, string> kTeamToTexture = new Dictionary<Team, string>
    {
        { Team.TeamA, "_MainTex" },
        { Team.TeamB, "_MainTex2" }
    };

    private static readonly Dictionary<Team, string> kTeamToLightmap = new Dictionary<Team, string>
    {
        { Team.TeamA, "_LightMapTop" },
        { Team.TeamB, "_LightMapBot" }
    };

    [Inject(Id = "FromComponent")]
    private MeshRenderer MeshRenderer;

    private Material _instantiatedMaterial;

    public void SetTexture(Team team, Texture texture)
    {
        // A team missing from the map throws KeyNotFoundException.
        MeshRenderer.material.SetTexture(kTeamToTexture[team], texture);
    }

    public void SetLightmap(Team team, Texture lightmap)
    {
        MeshRenderer.material.SetTexture(kTeamToLightmap[team], lightmap);
    }

    private void Start()
    {
        _instantiatedMaterial = MeshRenderer.material;
    }

    private void OnDestroy()
    {
        Destroy(_instantiatedMaterial);
    }
}
