/*
 * Controls realtime global illumination through Unity's static DynamicGI settings and refreshes GI
 * materials for renderers and terrain. The three properties are engine-wide, so a change through
 * any instance affects every realtime GI update.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiDynamicGI : IDynamicGI
{
    public DiDynamicGI()
    {
    }
    public void SetEmissive(Renderer renderer, Color color)
    {
        DynamicGI.SetEmissive(renderer, color);
    }
    /// <summary>
    /// Calls the instance method on renderer instead of a static, so a null renderer throws
    /// NullReferenceException here.
    /// </summary>
    public void UpdateMaterials(Renderer renderer)
    {
        renderer.UpdateGIMaterials();
    }
    public void UpdateMaterials(Terrain terrain)
    {
        terrain.UpdateGIMaterials();
    }
    /// <summary>
    /// x, y, width and height pick the terrain region whose GI materials are refreshed. The other
    /// overload refreshes the whole terrain.
    /// </summary>
    public void UpdateMaterials(Terrain terrain, int x, int y, int width, int height)
    {
        terrain.UpdateGIMaterials(x, y, width, height);
    }
    public void UpdateEnvironment()
    {
        DynamicGI.UpdateEnvironment();
    }
    public float indirectScale
    {
        get
        {
            return DynamicGI.indirectScale;
        }
        set
        {
            DynamicGI.indirectScale = value;
        }
    }
    public float updateThreshold
    {
        get
        {
            return DynamicGI.updateThreshold;
        }
        set
        {
            DynamicGI.updateThreshold = value;
        }
    }
    public bool synchronousMode
    {
        get
        {
            return DynamicGI.synchronousMode;
        }
        set
        {
            DynamicGI.synchronousMode = value;
        }
    }
}
