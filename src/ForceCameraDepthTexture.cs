/*
 * Applies the serialized depth texture mode to the attached camera whenever the component is
 * enabled, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ForceCameraDepthTexture : MonoBehaviour
{
    [SerializeField]
    private DepthTextureMode _depthTextureMode;

    private Camera Camera
    {
        get { return this.RequireComponent<Camera>(); }
    }

    private void OnEnable()
    {
        Camera.depthTextureMode = _depthTextureMode;
    }
}
