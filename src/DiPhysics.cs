/// <summary>
/// Forwards to the engine's 3D physics queries.
/// </summary>
public class DiPhysics : IPhysics { }
