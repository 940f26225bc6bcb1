using UnityEngine;

/// <summary>
/// Mirrors UnityEngine.ParticlePhysicsExtensions.
/// </summary>
public interface IParticlePhysicsExtensions {
    int GetSafeCollisionEventSize(ParticleSystem ps);
}
