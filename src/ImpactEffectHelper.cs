/*
 * Spawns a hit effect on a target's body as seen from a source point.
 */
using UnityEngine;

public static class ImpactEffectHelper
{
    public static void Play(Vector3 sourcePosition, GameObject target, GameObject effectPrefab)
    {
        if (effectPrefab == null)
        {
            return;
        }

        // Used as the effect position when the target has no collider or the ray misses it.
        Vector3 impactPoint = target.transform.position;

        var targetCollider = target.GetComponentInChildren<Collider>();
        if (targetCollider != null)
        {
            // Auto target the middle of the character
            Vector3 hitPoint = targetCollider.transform.position;
            // Aims at the collider's height center, keeping its horizontal position.
            hitPoint.y = targetCollider.bounds.center.y;

            var impactRay = new Ray(sourcePosition, hitPoint - sourcePosition);

            RaycastHit hit;
            // Ray length is twice the MagApprox_XZ of the offset, leaving room for height
            // difference.
            targetCollider.Raycast(impactRay, out hit, (hitPoint - sourcePosition).MagApprox_XZ() * 2);

            // Make sure this is the right collider in case there were multiple overlapping
            if (hit.collider == targetCollider)
            {
                impactPoint = hit.point;
                // Random vertical jitter within the middle half of the collider's height.
                impactPoint.y += Random.Range(-targetCollider.bounds.extents.y * 0.5f, targetCollider.bounds.extents.y * 0.5f);
            }
        }

        GameObject.Instantiate(effectPrefab, impactPoint, Quaternion.identity);
    }
}
