using UnityEngine;

/// <summary>
/// Forwards to the engine's 2D physics settings.
/// </summary>
public class DiPhysics2D : IPhysics2D {
    public Vector2 gravity { get { return Physics2D.gravity; } set { Physics2D.gravity = value; } }
    public bool queriesHitTriggers { get { return Physics2D.queriesHitTriggers; } set { Physics2D.queriesHitTriggers = value; } }
}
