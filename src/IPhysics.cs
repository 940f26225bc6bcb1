using UnityEngine;

/// <summary>
/// Mirrors the UnityEngine.Physics queries that the game uses.
/// </summary>
public interface IPhysics {
    bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo);
    Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction);
}
