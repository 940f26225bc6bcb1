/// <summary>
/// Mirrors UnityEngine.Physics2D's global settings.
/// </summary>
public interface IPhysics2D { }
