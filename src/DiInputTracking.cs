using UnityEngine;
using UnityEngine.VR;

/// <summary>
/// Forwards to the engine's VR input tracking.
/// </summary>
public class DiInputTracking : IInputTracking {
    public Vector3 GetLocalPosition(VRNode node) { return InputTracking.GetLocalPosition(node); }
    public Quaternion GetLocalRotation(VRNode node) { return InputTracking.GetLocalRotation(node); }
    public void Recenter() { InputTracking.Recenter(); }
}
