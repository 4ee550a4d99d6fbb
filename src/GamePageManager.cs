/*
 * Base class for in-game pages. Start records the page in gamePageInstance and begins preloading.
 * When preloading completes, the page subscribes to the unlock event, runs the subclass Init and
 * then takes down the loading screen. OnLoadingRemoved runs once that screen is gone, or at once
 * if there is none. The class also plays voice clips picked at random, never repeating the last
 * one. PlayRandomSound plays only on every randCount-th call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏内场景的基类，用于统一子类一些方法
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    AudioSource m_soundAudio;

    protected string[] sounds = new string[]
    {
        "7 - Amazing",
        "8 - Great",
        "9 - Wow",
        "10 - Fantastic",
        "11 - Good choice"
    };
    /// <summary>
    /// -1 means no clip has played yet, so the first pick accepts any index.
    /// </summary>
    int m_soundIndex = -1;

    protected int randCount = 3;
    /// <summary>
    /// Because this starts at 3, the first call reaches 4 &gt;= 3 and plays. With randCount 3,
    /// calls 1, 4, 7 play. If a subclass sets randCount to 5, the first call makes 4 &lt; 5 and
    /// stays silent, and the second call plays.
    /// </summary>
    private int m_randCount = 3;

    /// <summary>
    /// The AudioSource is added to this GameObject on first use and reused for every later clip.
    /// </summary>
    AudioSource soundAudio
    {
        get
        {
            if (m_soundAudio == null)
            {
                m_soundAudio = this.gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }

    /// <summary>
    /// 播放随机声音
    /// </summary>
    public void PlayRandomSound()
    {
        m_randCount++;
        if (m_randCount >= this.randCount)
        {
            m_randCount = 0;
        }
        else
        {
            return;
        }
        // Rerolls until the index differs from the last one, so sounds needs at least two entries
        // for this loop to end.
        while (true)
        {
            int soundIndex = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != soundIndex)
            {
                m_soundIndex = soundIndex;
                break;
            }
        }
        // The clip is loaded by name from Resources/Audio on every play.
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + sounds[m_soundIndex]);
        soundAudio.PlayOneShot(clip, 1);
    }

    /// <summary>
    /// 立即播放随机声音
    /// </summary>
    public void PlayRandomSoundImmediately()
    {
        // Same as PlayRandomSound but skips the call counter and leaves m_randCount unchanged.
        while (true)
        {
            int soundIndex = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != soundIndex)
            {
                m_soundIndex = soundIndex;
                break;
            }
        }
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + sounds[m_soundIndex]);
        soundAudio.PlayOneShot(clip, 1);
    }

    protected virtual void Start()
    {
        // The static points at whichever page's Start ran last.
        gamePageInstance = this;
        this.StartPreLoad();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // The subscription happens here rather than in Start, so unlock events are only handled
        // once preloading has finished.
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockAds);
        this.Init();
        this.RemoveLoading();
    }

    protected abstract void Init();

    protected void RemoveLoading()
    {
        if (Loading.current)
        {
            if (Loading.current.loadingProgressIsEnd)
            {
                Loading.current.Remove();
            }
            else
            {
                // If the progress bar has not finished, removal is deferred until Loading raises
                // OnLoadEnd.
                Loading.current.OnLoadEnd += (Loading loading) =>
                {
                    Loading.current.Remove();
                };
            }
            // In both branches, OnLoadingRemoved waits for Loading to report that it has been
            // removed.
            Loading.current.OnRemoved += (Loading loading) =>
            {
                this.OnLoadingRemoved();
            };
        }
        else
        {
            this.OnLoadingRemoved();
        }
    }
    protected abstract void OnLoadingRemoved();

    protected abstract void OnUnlockAds();

    protected override void OnDestroy()
    {
        // Unsubscribing stops Messenger from calling OnUnlockAds on a destroyed page.
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockAds);
        base.OnDestroy();
    }
}
