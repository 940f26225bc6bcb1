// Stand-in for Unity's UnityEngine.ParticleSystem, its emission module, ParticleSystemRenderer, ParticlePhysicsExtensions
// and the legacy ParticleEmitter (Unity is not on these machines): no particle is made. A system keeps whether it was
// played or stopped (isPlaying, IsAlive) and whether emission is on, as the game reads them back.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool _playing;
        bool _emissionEnabled = true;

        public bool isPlaying { get { return _playing; } }
        public bool IsAlive() { return _playing; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) s._playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var s in Systems(withChildren)) s._playing = false; }
        public void Clear() { }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        // Like Unity's modules, a copy acts on its system.
        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
        }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetSafeCollisionEventSize(this ParticleSystem ps) { return 0; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleEmitter : Behaviour { }
}
