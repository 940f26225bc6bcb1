/// <summary>
/// Mirrors UnityEngine.AI.NavMesh's area lookups.
/// </summary>
public interface INavMesh { }
