// Stand-in for the Unity engine's audio (UnityEngine.AudioSource, AudioClip): nothing sounds, each play is logged.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float m_length;

        private AudioClip()
        {
        }

        public float length { get { return m_length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private float m_startTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        public bool isPlaying
        {
            // Elapsed Time.time is compared with the clip length without regard to pitch. At pitch
            // 2 this still reports playing for the clip's full length, while Unity would finish
            // the clip in half that time.
            get { return m_playing && m_Clip && (m_Loop || Time.time - m_startTime < m_Clip.length); }
        }

        public void Play()
        {
            m_playing = m_Clip;
            m_startTime = Time.time;
            Log(m_Clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Log(clip);
        }

        public void Stop()
        {
            m_playing = false;
        }

        /// <summary>Logs "Audio: NAME", with " (silent)" when muted or at volume 0.</summary>
        private void Log(AudioClip played)
        {
            if (played)
            {
                Debug.Log("Audio: " + played.name + (m_Mute || m_Volume <= 0f ? " (silent)" : ""));
            }
        }
    }
}
