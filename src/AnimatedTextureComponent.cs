/*
 * Components to animate the properties of an animatedtexturecontorller
 */

using UnityEngine;

/// <summary>
/// Base for extra animated properties; the controller passes its material and clock into every
/// component in its list each frame.
/// </summary>
public class AnimatedTextureComponent : MonoBehaviour
{
    protected Material mat;

    public void SetMaterial( Material m )
    {
        mat = m;
    }

    public virtual void UpdateCurve(float timer) { }
}
