// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener): nothing is heard; sources
// record what they play and keep Unity's playing state by game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_length;

        public float length { get { return m_length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip any source started (Play or PlayOneShot), in order; cleared by Host.Reset.</summary>
        public static List<AudioClip> allPlayed = new List<AudioClip>();

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;

        bool m_playing;
        float m_start;
        float m_pausedAt = -1;
        float m_oneShotEnd = float.MinValue;

        static AudioSource()
        {
            Host.OnReset += () => allPlayed.Clear();
        }

        /// <summary>True while the clip plays (for ever if looping, else for its length) or a one-shot sounds.</summary>
        public bool isPlaying
        {
            get
            {
                bool main = m_playing && m_pausedAt < 0 && clip && (loop || Time.time - m_start < clip.length);
                return isActiveAndEnabled && (main || Time.time < m_oneShotEnd);
            }
        }

        /// <summary>Starts the clip from its beginning, or resumes it after Pause.</summary>
        public void Play()
        {
            if (m_pausedAt >= 0)
            {
                m_start = Time.time - m_pausedAt;
                m_pausedAt = -1;
                return;
            }
            m_playing = clip;
            m_start = Time.time;
            Record(clip);
        }

        public void Stop()
        {
            m_playing = false;
            m_pausedAt = -1;
            m_oneShotEnd = float.MinValue;
        }

        public void Pause()
        {
            if (m_playing && m_pausedAt < 0)
            {
                m_pausedAt = Time.time - m_start;
            }
        }

        // A null clip plays nothing (Unity only logs it).
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip)
            {
                m_oneShotEnd = Math.Max(m_oneShotEnd, Time.time + clip.length);
                Record(clip);
            }
        }

        void Record(AudioClip c)
        {
            if (c)
            {
                allPlayed.Add(c);
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;

        static AudioListener()
        {
            Host.OnReset += () => volume = 1;
        }
    }
}
