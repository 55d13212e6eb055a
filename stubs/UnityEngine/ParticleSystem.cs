// Stand-in for Unity's ParticleSystem: holds its playing state and emission rate; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;

        public float emissionRate = 10f;

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused; }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }
    }
}
