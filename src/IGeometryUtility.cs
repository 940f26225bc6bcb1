/*
 * Wraps frustum-plane calculation and the plane-versus-bounds visibility test behind an interface.
 */
using UnityEngine;

public interface IGeometryUtility {
   	Plane[] CalculateFrustumPlanes(Camera camera);
	Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix);
	bool TestPlanesAABB(Plane[] planes, Bounds bounds);
}
