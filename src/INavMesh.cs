/// <summary>
/// Mirrors UnityEngine.AI.NavMesh's area lookups.
/// </summary>
public interface INavMesh {
    int GetAreaFromName(string areaName);
    float GetAreaCost(int areaIndex);
    void SetAreaCost(int areaIndex, float cost);
}
