/*
 * Exposes the main, current and all cameras plus render callbacks; GetAllCameras fills an array
 * the caller supplies and returns the count.
 */
using UnityEngine;

public interface ICamera {

Camera main { get; }
Camera current { get; }
Camera[] allCameras { get; }
int allCamerasCount { get; }
Camera.CameraCallback onPreCull { get; set; }
Camera.CameraCallback onPreRender { get; set; }
Camera.CameraCallback onPostRender { get; set; }
int GetAllCameras(Camera[] cameras);
void SetupCurrent(Camera cur);

}
