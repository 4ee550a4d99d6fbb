/*
 * Shows a yes/no confirmation with optional message text and gives the answer to a caller's
 * handler once the closing animation ends. CreateAlert builds the popup under the root object
 * named Canvas. Show fills in the text, fades the mask to alpha 0.5 and grows the panel. Either
 * button stores m_result and calls Close, which blocks further clicks, shrinks the panel, invokes
 * and clears the handler, then destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ConfirmPopUpController : MonoBehaviour
{     
    public static ConfirmPopUpController instance;
    public Image mask;   
    public RectTransform container;
    public Text txtInfo;
    public event Action<bool> OnCallBack;
    private bool m_result;
    void Awake()
    {
       instance = this;
       Color color = mask.color;
       color.a = 0;
       mask.color = color;
       container.localScale = Vector3.zero;
    }


    public void Show(string info,Action<bool> callBack)
    {
        // A null or empty message leaves the text already set in the prefab.
        if(!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        Messenger.DispatchEvent("event_popup");
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open",1,0f);
        // Resetting the scale to zero makes a repeated Show replay the pop-in from nothing.
        container.localScale = Vector3.zero;
         OnCallBack += callBack;
        mask.DOFade(0.5f,0.25f);
        container.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    public void OnClickYES()
    {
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
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close",1,0f);
        enabled = false;
        mask.DOFade(0,0.25f);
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

    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform pfPop = Resources.Load<RectTransform>("ConfirmPopUp");
        if(pfPop)
        {
            RectTransform pop = GameObject.Instantiate(pfPop);
            // SetParent keeps world position by default, so the next lines reset local scale and
            // position to place the popup at the canvas centre at full size.
            pop.SetParent(GameObject.Find("/Canvas").transform);
            pop.localScale = Vector3.one;
            pop.localPosition = Vector3.zero;
            return pop.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
