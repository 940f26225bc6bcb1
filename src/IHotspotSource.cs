/*
 * A transform that returns a nullable position and rotation for a given hotspot.
 */
using UnityEngine;

public interface IHotspotSource: ITransform {
	Vector3? GetHotspot(Hotspot hotspot);
	Quaternion? GetHotspotRotation(Hotspot hotspot);
}
