using UnityEngine;

/// <summary>
/// Forwards to the engine's 3D physics queries.
/// </summary>
public class DiPhysics : IPhysics {
    public bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Physics.Raycast(origin, direction, out hitInfo); }
    public Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Physics.OverlapBox(center, halfExtents, orientation, layerMask, queryTriggerInteraction); }
}
