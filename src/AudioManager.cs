using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, looping sounds and the background music; one instance lives across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    AudioSource m_effectAudio;
    AudioSource m_bgAudio;
    // One looping source per Resources path.
    Dictionary<string, AudioSource> m_musics = new Dictionary<string, AudioSource>();

    AudioSource NewSource(bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// Plays the Resources clip at path once after delay seconds. A missing clip plays nothing.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    /// <summary>
    /// Plays clip once after delay seconds. Pending cues are dropped by StopAllCoroutines.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0)
    {
        if (clip)
        {
            StartCoroutine(PlayEffect(clip, volume, delay));
        }
    }

    IEnumerator PlayEffect(AudioClip clip, float volume, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (m_effectAudio == null)
        {
            m_effectAudio = NewSource(false);
        }
        m_effectAudio.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Loops the Resources clip at path; a path already playing is not restarted.
    /// </summary>
    public void PlayMusic(string path)
    {
        AudioSource source;
        m_musics.TryGetValue(path, out source);
        if (source != null && source.isPlaying)
        {
            return;
        }
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        if (source == null)
        {
            source = NewSource(true);
            m_musics[path] = source;
        }
        source.clip = clip;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_musics.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Replaces the background music; the same clip already playing goes on without a restart.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        if (m_bgAudio == null)
        {
            m_bgAudio = NewSource(loop);
        }
        if (m_bgAudio.clip == clip && m_bgAudio.isPlaying)
        {
            return;
        }
        m_bgAudio.Stop();
        m_bgAudio.loop = loop;
        m_bgAudio.clip = clip;
        m_bgAudio.Play();
    }
}
