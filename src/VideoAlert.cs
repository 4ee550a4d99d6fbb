using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Pop-up offering a rewarded video for a locked tool. Only a video watched to its end unlocks it.
/// </summary>
public class VideoAlert : MonoBehaviour
{
    public Image mask;
    public RectTransform container;
    Action m_onUnlock;

    void Awake()
    {
        Color color = mask.color;
        color.a = 0;
        mask.color = color;
        container.localScale = Vector3.zero;
    }

    void Start()
    {
        Messenger.DispatchEvent("event_popup");
        mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0f);
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    /// <summary>
    /// id names the locked tool; onUnlock runs once its video has been watched.
    /// </summary>
    public void SetVideoUnlockCallback(string id, Action onUnlock)
    {
        m_onUnlock = onUnlock;
    }

    public void OnClickWatch()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0f);
            PluginManager.Instance.ShowRewardVideo(OnVideoFinished);
        }
    }

    void OnVideoFinished(bool completed)
    {
        // A skipped video, or one ending after the pop-up was closed, unlocks nothing.
        if (completed && this && enabled)
        {
            m_onUnlock();
            Close();
        }
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0f);
            Close();
        }
    }

    void Close()
    {
        enabled = false;
        mask.DOFade(0f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0f);
        container.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
