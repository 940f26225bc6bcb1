/*
 * Exposes Unity's static Camera members through an object that stores nothing itself: lookups such
 * as main and allCameras, plus the global render callbacks. The callback properties read and write
 * Unity's static delegates, so handlers set here fire for every camera.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Rendering;
using UnityEngine.Scripting;
public class DiCamera : ICamera
{
    public DiCamera()
    {
    }
    /// <summary>
    /// cameras is filled in place, and the return value is how many entries were written, so size
    /// the array from allCamerasCount first.
    /// </summary>
    public int GetAllCameras(Camera[] cameras)
    {
        return Camera.GetAllCameras(cameras);
    }
    public void SetupCurrent(Camera cur)
    {
        Camera.SetupCurrent(cur);
    }
    public Camera main
    {
        get
        {
            return Camera.main;
        }
    }
    public Camera current
    {
        get
        {
            return Camera.current;
        }
    }
    public Camera[] allCameras
    {
        get
        {
            return Camera.allCameras;
        }
    }
    public int allCamerasCount
    {
        get
        {
            return Camera.allCamerasCount;
        }
    }
    /// <summary>
    /// Plain assignment replaces Unity's whole delegate and drops other handlers. Using += instead
    /// makes the getter and setter combine the existing chain with the new handler.
    /// </summary>
    public Camera.CameraCallback onPreCull
    {
        get
        {
            return Camera.onPreCull;
        }
        set
        {
            Camera.onPreCull = value;
        }
    }
    public Camera.CameraCallback onPreRender
    {
        get
        {
            return Camera.onPreRender;
        }
        set
        {
            Camera.onPreRender = value;
        }
    }
    public Camera.CameraCallback onPostRender
    {
        get
        {
            return Camera.onPostRender;
        }
        set
        {
            Camera.onPostRender = value;
        }
    }
}
