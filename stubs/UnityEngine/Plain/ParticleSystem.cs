// Stand-in for the Unity engine: a particle system that shows nothing, so it is always stopped.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isStopped { get { return true; } }
    }
}
