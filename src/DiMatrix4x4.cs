/// <summary>
/// Forwards to the static members of the engine's Matrix4x4.
/// </summary>
public class DiMatrix4x4 : IMatrix4x4 { }
