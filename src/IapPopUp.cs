/*
 * Runs the purchase popup. It animates two panels and two pulsing buy buttons in, starts purchases
 * or a restore through PluginManager, and applies unlocks when the store reports success. Start
 * subscribes to PluginManager's purchase, restore and request events, and OnDestroy unsubscribes,
 * so the handlers stay attached for the popup's lifetime. When a request begins a BlockLayer is
 * shown, and when it ends the layer is removed. Successful ids are matched against UnlockManager's
 * two ids, and each unlock is saved and announced only the first time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class IapPopUp : MonoBehaviour
{
    public Button btnClose;
    public Image mask;
    public Transform container;
    public Transform p1;
    public Transform p2;
    public Transform btn1;
    public Transform btn2;
    private System.Action callBack;
	void Start ()
    {
        Messenger.DispatchEvent("event_popup"); 
        AddIapListener();
        mask.color = new Color(0,0,0,0f);
        p1.localScale = Vector3.zero;
        p2.localScale = Vector3.zero;
        btn1.localScale = Vector3.zero;
        btn2.localScale = Vector3.zero;
        btnClose.transform.localScale = Vector3.zero;
        // Everything else waits for the 0.2 s mask fade. After that, p2 trails p1 by 0.2 s, and
        // the buttons follow at 0.5 s and 0.7 s.
        mask.DOFade(0.6f,0.2f).OnComplete(() => {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open",1,0.2f);
            p1.DOScale(1,0.75f).SetEase(Ease.OutBack);
            p2.DOScale(1,0.75f).SetDelay(0.2f).SetEase(Ease.OutBack);

            // After reaching 0.7, each button loops forever between 0.7 and 0.8, taking 0.5 s each
            // way. The close button appears only when btn1 finishes its first tween, about 0.2 +
            // 0.5 + 0.5 = 1.2 s after Start.
            btn1.DOScale(0.7f,0.5f).SetDelay(0.5f).SetEase(Ease.Linear).OnComplete(() =>{
                btn1.DOScale(0.8f,0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
                btnClose.transform.DOScale(0.6f,0.5f).SetEase(Ease.OutBack);
            });

            btn2.DOScale(0.7f,0.5f).SetDelay(0.7f).SetEase(Ease.Linear).OnComplete(() =>{
                btn2.DOScale(0.8f,0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
            });
            
        });
    }

    public void OnClickGetFullVersion()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            // If the full version is already owned, a notice is shown instead of starting a new
            // purchase.
            if(UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                PluginManager.Instance.PurchaseById(UnlockManager.full_version);
            }           
        }
    }

    public void OnClickGetAllContent()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            if(UnlockManager.instance.GetUnlockAllContent())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                PluginManager.Instance.PurchaseById(UnlockManager.all_content);
            }           
        }
    }

    public void OnClickRestore()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            // Restore is skipped with the same notice only when the full version is owned. Owning
            // just all content still allows a restore.
            if(UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                PluginManager.Instance.RestoreAllPurchases();
            }            
        }
    }

    public void OnClickClose()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            Close();
        }
    }

    void Close()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close",1,0);
        callBack = null;
        enabled = false;
        // The panel shrinks over 0.5 s while the mask fade starts at 0.4 s and lasts 0.3 s, so the
        // object is destroyed about 0.7 s after Close.
        container.DOScale(0f,0.5f).SetEase(Ease.InBack);
         mask.DOFade(0f,0.3f).SetDelay(0.4f).OnComplete(() => {
             Destroy(gameObject);
        });
    }

    void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess; 
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    void OnPurchaseSuccess(string iapId)
    {
        // Ids other than UnlockManager's two ids are ignored.
        if(iapId.Equals(UnlockManager.full_version))
        {           
            UnlockedFullVersion();
        }
        else if(iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
    }

    void OnPurchaseFailed(string iapId)
    {
    }

    void OnPurchaseCancelled(string iapId)
    {
    }
   

    void OnRestoreFailed(string iapId)
    {
    }

    void OnRestoreQuerySuccess(string[] iapIds)
    {
        if(iapIds != null)
        {
            if(iapIds.Length > 0)
            {
                // The loop stops at the first full-version id, so only all-content ids listed
                // before it are applied. For example, {all_content, full_version} unlocks both,
                // while {full_version, all_content} unlocks only the full version.
                for(int i = 0;i<iapIds.Length;i++)
                {
                    string id = iapIds[i];
                    if(id.Equals(UnlockManager.full_version))
                    {
                        UnlockedFullVersion();
                        break;
                    }
                    else if(id.Equals(UnlockManager.all_content))
                    {
                        UnlockAllContent();
                    }
                }
            }
        }
    }

    void OnProductRequestBegin()
    {
        BlockLayer.Show("BlockLayer");
    }

    void OnProductRequestEnd()
    {
        // The overlay stays for 2 s after the request ends before it is disposed.
        BlockLayer.Remove(2f);
    }

    void OnProductsNotReady()
    {
    }

    void UnlockedFullVersion()
    {        
        // This guard stops a purchase followed by a restore from saving twice and dispatching
        // event_unlock_content twice.
        if(!UnlockManager.instance.GetUnlockFullVersion())
        {       
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent("event_unlock_content");
        }
    }

    void UnlockAllContent()
    {
        if(!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent("event_unlock_content");
        }
    }
    
    void OnDestroy()
    {
        RemoveIapListener();
    }
}
