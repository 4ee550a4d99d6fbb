using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Rate-us pop-up: the rate button opens the store page, the close button closes it. It opens by
/// itself once placed on the canvas.
/// </summary>
public class RateUsPopUp : MonoBehaviour
{
    // Placeholder store page address.
    public const string STORE_URL = "http://www.studio.example/rate/";

    public Image mask;
    public RectTransform container;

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

    public void OnClickRate()
    {
        // enabled is cleared when closing starts, so taps during the closing animation are ignored.
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0f);
            Application.OpenURL(STORE_URL);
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
