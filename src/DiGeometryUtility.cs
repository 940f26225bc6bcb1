/*
 * Provides frustum-culling helpers from GeometryUtility. CalculateFrustumPlanes returns six planes
 * from a camera or from its world-to-projection matrix. TestPlanesAABB returns true when bounds
 * lies inside those planes or intersects them.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Collections;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;

public class DiGeometryUtility : IGeometryUtility
{
    public DiGeometryUtility()
    {
    }
    public Plane[] CalculateFrustumPlanes(Camera camera)
    {
        return GeometryUtility.CalculateFrustumPlanes(camera);
    }
    public Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
    {
        return GeometryUtility.CalculateFrustumPlanes(worldToProjectionMatrix);
    }
    public bool TestPlanesAABB(Plane[] planes, Bounds bounds)
    {
        return GeometryUtility.TestPlanesAABB(planes, bounds);
    }
}
