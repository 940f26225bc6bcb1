/*
 * Resolves hotspot positions and rotations on a hotspot source. A caller either names one hotspot
 * and supplies a fallback, or asks for random picks grouped under a parent name.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IHotspotLocator {
	Vector3 GetHotspotLocation(IHotspotSource hotspotSource, Hotspot hotspot, Vector3 defaultOrigin);
	/// <summary>
	/// When omitted, the fallback is default(Quaternion), which has all four components at zero and
	/// is not the identity rotation.
	/// </summary>
	Quaternion GetHotspotRotation(IHotspotSource hotspotSource, Hotspot hotspot, Quaternion defaultRotation = default(Quaternion));
	IEnumerable<Vector3> GetAllRandomHotspotLocations(IHotspotSource hotspotSource, string parentName);
	IEnumerable<Quaternion> GetAllRandomHotspotRotations(IHotspotSource hotspotSource, string parentName);
	IEnumerable<Vector3> GetRandomHotspotLocations(IHotspotSource hotspotSource, string parentName, int count);
	IEnumerable<Quaternion> GetRandomHotspotRotations(IHotspotSource hotspotSource, string parentName, int count);
	/// <summary>
	/// The single random forms return nullable values, so a caller must handle having no result.
	/// </summary>
	Vector3? GetRandomHotspotLocation(IHotspotSource hotspotSource, string parentName);
	Quaternion? GetRandomHotspotRotation(IHotspotSource hotspotSource, string parentName);
}
