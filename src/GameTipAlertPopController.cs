/*
 * Shows a single-button tip popup whose text comes from Show, and runs a parameterless handler
 * after it closes. CreateAlert creates the popup under the Canvas-tagged object. Awake records it
 * as instance and hides the mask and panel. The close button blocks further clicks, fades the mask
 * and shrinks the panel over 0.3 s, then calls the handler and destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class GameTipAlertPopController : MonoBehaviour
{     
    public static GameTipAlertPopController instance;
    public Image mask;   
    public RectTransform container;
    public Text word;
    public event Action OnCallBack;

    void Awake()
    {
       instance = this;
       Color color = mask.color;
       color.a = 0;
       mask.color = color;
       container.localScale = Vector3.zero;
    }
    
    public void Show(string tip, Action callBack)
    {
        Messenger.DispatchEvent("event_popup");
        word.text = tip;
        mask.DOFade(0.5f,0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open",1,0f);
        container.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
        // Handlers accumulate with +=. Close does not clear them, but the popup is destroyed right
        // after they run.
        OnCallBack += callBack;
    }
    
    public void OnClickClose()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0f);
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
                OnCallBack();
            }
            Destroy(gameObject);
        });
    }

    public static GameTipAlertPopController CreateAlert()
    {
        RectTransform pfPop = Resources.Load<RectTransform>("GameTipAlertPop");
        if(pfPop)
        {
            RectTransform pop = GameObject.Instantiate(pfPop);
            pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            pop.localScale = Vector3.one;
            pop.localPosition = Vector3.zero;
            return pop.GetComponent<GameTipAlertPopController>();
        }
        // Returns null when no GameTipAlertPop prefab is found under Resources.
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
