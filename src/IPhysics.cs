/// <summary>
/// Mirrors the UnityEngine.Physics queries that the game uses.
/// </summary>
public interface IPhysics { }
