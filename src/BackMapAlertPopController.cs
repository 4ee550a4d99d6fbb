/*
 * Shows a yes/no alert that fades in a half-transparent mask and scales its panel in, then passes
 * the choice to a caller's handler. CreateAlert creates the popup under the Canvas-tagged object,
 * and the caller then hands its handler to Show. Either button stores m_result and calls Close.
 * Close invokes the handler only after the panel has shrunk, then destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class BackMapAlertPopController : MonoBehaviour
{     
    public static BackMapAlertPopController instance;
    public Image mask;   
    public RectTransform container;
    public event Action<bool> OnCallBack;
    private bool m_result;
    void Awake()
    {
        Color color = mask.color;
       color.a = 0;
       mask.color = color;
       container.localScale = Vector3.zero;
    }


    public void Show(Action<bool> callBack)
    {
        Messenger.DispatchEvent("event_popup");
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        if(canvas)
        {
            // DontRequireReceiver lets the message go out without error when no component on the
            // canvas has an OnCameraStart method.
            canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        }
        mask.DOFade(0.5f,0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open",1,0f);
        // The panel waits 0.2 s and then grows for 0.3 s, so it is fully open 0.5 s after Show.
        container.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
        OnCallBack += callBack;
    }

    public void OnClickYES()
    {
        // Close clears enabled, so this check ignores further taps while the closing tween plays,
        // and the handler runs only once.
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0f);
            m_result = true;
            Close();
        }        
    }

    public void OnClickNO()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0f);
            m_result = false;
            Close();
        }
    }

    void Close()
    {
        enabled = false;
        mask.DOFade(0f,0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close",1,0f);
        container.DOScale(Vector3.zero,0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if(OnCallBack != null)
            {
                OnCallBack(m_result);
            }
            OnCallBack = null;
            Destroy(gameObject);
        });
    }

    public static BackMapAlertPopController CreateAlert()
    {
        RectTransform pfPop = Resources.Load<RectTransform>("BackMapAlertPop");
        if(pfPop)
        {
            RectTransform pop = GameObject.Instantiate(pfPop);
            pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            pop.localScale = Vector3.one;
            pop.localPosition = Vector3.zero;
            return pop.GetComponent<BackMapAlertPopController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
