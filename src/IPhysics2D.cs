using UnityEngine;

/// <summary>
/// Mirrors UnityEngine.Physics2D's global settings.
/// </summary>
public interface IPhysics2D {
    Vector2 gravity { get; set; }
    bool queriesHitTriggers { get; set; }
}
