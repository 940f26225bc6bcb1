/// <summary>
/// Forwards to the engine's 2D physics settings.
/// </summary>
public class DiPhysics2D : IPhysics2D { }
