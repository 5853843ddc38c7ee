// Stand-in for UnityEngine.ParticleSystem (Unity is not here; see README): keeps its state, shows nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
