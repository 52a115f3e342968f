// Stand-in for the Unity engine's AudioSource: keeps its clip and settings and plays nothing; its
// play position follows game time, so isPlaying turns false when a clip has run out.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartPosition;
        private float m_StartedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public bool isPlaying => m_Playing && clip != null && Position() < clip.length;

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f) return 0f;
                float position = Position();
                return System.Math.Min(position, clip.length);
            }
            set
            {
                m_StartPosition = value;
                m_StartedAt = Time.time;
            }
        }

        private float Position()
        {
            return !m_Playing ? m_StartPosition : m_StartPosition + (Time.time - m_StartedAt);
        }

        public void Play()
        {
            m_Playing = true;
            m_StartPosition = 0f;
            m_StartedAt = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
            m_StartPosition = 0f;
        }
    }
}
