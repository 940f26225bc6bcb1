using UnityEngine;

/// <summary>
/// Script to hide platform-specific code for particle physics functions
/// </summary>
public class DiParticlePhysicsExtensions : IParticlePhysicsExtensions
{
	public DiParticlePhysicsExtensions()
	{
	}

	/// <summary>
	/// Returns the engine's safe buffer size for collision events of the given particle system.
	/// </summary>
	public int GetSafeCollisionEventSize(ParticleSystem ps)
	{
		// Forwards to Unity's extension so callers depend only on the interface.
		return ParticlePhysicsExtensions.GetSafeCollisionEventSize(ps);
	}
}
