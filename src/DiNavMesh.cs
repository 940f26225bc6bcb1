/// <summary>
/// Forwards to the engine's NavMesh.
/// </summary>
public class DiNavMesh : INavMesh {
    public int GetAreaFromName(string areaName) { return UnityEngine.AI.NavMesh.GetAreaFromName(areaName); }
    public float GetAreaCost(int areaIndex) { return UnityEngine.AI.NavMesh.GetAreaCost(areaIndex); }
    public void SetAreaCost(int areaIndex, float cost) { UnityEngine.AI.NavMesh.SetAreaCost(areaIndex, cost); }
}
