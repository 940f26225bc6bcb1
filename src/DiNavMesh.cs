/// <summary>
/// Forwards to the engine's NavMesh.
/// </summary>
public class DiNavMesh : INavMesh { }
