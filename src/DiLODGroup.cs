using UnityEngine;

/// <summary>
/// Forwards to the engine's LOD group cross-fade duration, shared by every LOD group.
/// </summary>
public class DiLODGroup : ILODGroup {
    public float crossFadeAnimationDuration { get { return LODGroup.crossFadeAnimationDuration; } set { LODGroup.crossFadeAnimationDuration = value; } }
}
