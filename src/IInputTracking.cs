/*
 * Reads the local position and rotation of a VR node, and recenters tracking.
 */
using UnityEngine;
using UnityEngine.VR;

public interface IInputTracking {
   Vector3 GetLocalPosition(VRNode node);
   Quaternion GetLocalRotation(VRNode node);
   void Recenter();
}
