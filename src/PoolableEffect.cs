/*
 * Restarts or stops the particle systems and animation components under this object when it is
 * taken from or given back to a pool. Renting enables emission and plays each particle system, and
 * restarts object activators, animated textures and light animators from the start. Returning
 * disables emission, stops the particle systems and resets the object activators.
 */
using UnityEngine;

public class PoolableEffect : MonoBehaviour, IPoolable {
  public void BeforeRent()
  {
    ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
    foreach (ParticleSystem particle in particles)
    {
      var emission = particle.emission;
      emission.enabled = true;
      // Play(false) acts on this system only; child systems are reached by the
      // GetComponentsInChildren loop itself.
      particle.Play(false);
    }

    ObjectActivator[] objectActivators = GetComponentsInChildren<ObjectActivator>();
    foreach (ObjectActivator objectActivator in objectActivators)
    {
      objectActivator.PlayFromStart();
    }

    AnimatedTextureController[] animatedTextureControllers = GetComponentsInChildren<AnimatedTextureController>();
    foreach (AnimatedTextureController animatedTextureController in animatedTextureControllers)
    {
      animatedTextureController.PlayFromStart();
    }

    LightAnimator[] lightAnimators = GetComponentsInChildren<LightAnimator>();
    foreach (LightAnimator lightAnimator in lightAnimators)
    {
      lightAnimator.PlayFromStart();
    }
  }

  public void BeforeReturn()
  {
    ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
    foreach (ParticleSystem particle in particles)
    {
      var emission = particle.emission;
      emission.enabled = false;
      particle.Stop(false);
    }

    ObjectActivator[] objectActivators = GetComponentsInChildren<ObjectActivator>();
    foreach (ObjectActivator objectActivator in objectActivators)
    {
      objectActivator.Reset();
    }
  }
}
