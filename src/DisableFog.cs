/*
 * Turns global fog off while this camera renders, then restores the previous setting.
 */
using UnityEngine;

public class DisableFog : MonoBehaviour
{
    bool revert;
    void OnPreRender()
    {
        revert = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    void OnPostRender()
    {
        RenderSettings.fog = revert;
    }
}
