/*
 * Drives the design screen's sliding UI with DOTween: a finish button, a first icon bar, a second
 * icon bar that holds one icon group at a time, six icon groups and two bottom bars. Each show or
 * hide kills any running tween on the same RectTransform before starting a new one. It also turns
 * off the bar's GraphicRaycaster or the button while the element moves, so nothing can be clicked
 * mid-slide. The view controller writes currentPbIcons when a style is picked, and
 * CancelPrevPbSelected reads it. Finishing either hands off to the design manager's
 * StartHangCurtain or raises the map level and loads the map scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PhotoBoothDesignUIController : MonoBehaviour
{
    /// <summary>
    /// Disabled during each slide; only ShowFinishBtn turns it back on, and only when its slide-in
    /// completes.
    /// </summary>
    public Button buttonFinish;

    public RectTransform firstIconBar;
    public RectTransform secondIconBar;
    public RectTransform secondContent;

    /// <summary>
    /// Six icon groups, each hidden in Awake and shown only when passed to ShowSecondIconBar;
    /// UnlockIcons walks all six.
    /// </summary>
    public RectTransform pb1Icons;
    public RectTransform pb2Icons;
    public RectTransform pb3Icons;
    public RectTransform pb4Icons;
    public RectTransform pb5Icons;
    public RectTransform pb6Icons;
    /// <summary>
    /// Group whose toggles hold the current pick; the view controller assigns it and
    /// CancelPrevPbSelected reads it. It is null until the first pick, and then cancelling does
    /// nothing.
    /// </summary>
    [HideInInspector]
    public RectTransform currentPbIcons;//current type

    public RectTransform bottomBarLeft;
    public RectTransform bottomBarRight;

    /// <summary>
    /// Hides every icon group and both bottom bars up front, so each one appears only through its
    /// Show method.
    /// </summary>
    private void Awake()
    {
        pb1Icons.gameObject.SetActive(false);
        pb2Icons.gameObject.SetActive(false);
        pb3Icons.gameObject.SetActive(false);
        pb4Icons.gameObject.SetActive(false);
        pb5Icons.gameObject.SetActive(false);
        pb6Icons.gameObject.SetActive(false);

        bottomBarLeft.gameObject.SetActive(false);
        bottomBarRight.gameObject.SetActive(false);
    }

    private void Start()
    {


    }
    #region Finish Button
    public void ShowFinishBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/show", 1f, 0f);
   

        buttonFinish.enabled = false;

        // Killing the running tween first keeps a half-finished hide from fighting this slide, and
        // its pending OnComplete is dropped.
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            buttonFinish.enabled = true;
        });
    }

    public void HideFinishBtn()
    {
        buttonFinish.enabled = false;

        // No OnComplete here, so the button stays disabled until the next ShowFinishBtn finishes
        // sliding in.
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
    }
    /// <summary>
    /// Ends the design step: the finish button and both icon bars slide out with input off, then
    /// control goes either to the curtain step or to the map scene.
    /// </summary>
    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;

        firstIconBar.DOKill();
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);

        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        (secondIconBar.DOAnchorPosX(-150, 0.5f)).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });

        // With a view controller present, the flow stays in this scene through StartHangCurtain;
        // otherwise the screen ends by unlocking and loading.
        if (PhotoBoothDesignManager.Instance.viewController != null)
        {
            PhotoBoothDesignManager.Instance.StartHangCurtain();
        }
        else
        {
            //UnlockPhotoBooth
            if (UnlockManager.instance.GetUnlockMapLevel() < 2)
            {
                BasePageManager.sharedData["UnlockedMap"] = 2;
                UnlockManager.instance.SetMapLevel(2);
            }
 

            // The Loading prefab from Resources is instantiated and told by name which scene comes
            // next.
            Loading load = Instantiate(Resources.Load<Loading>("Loading"));
            load.nextScene = "MapPage";

        }
    }
    #endregion

    #region First Icon Bar
    /// <summary>
    /// Raycasts stay off until the bar reaches x = 70, so icons cannot be tapped while it is still
    /// sliding in.
    /// </summary>
    public void ShowFirstIconBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
        firstIconBar.DOKill();
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOAnchorPosX(70, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firstIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });

    }

    /// <summary>
    /// Raycasts go off before the slide so the bar stops taking input at once; x = -90 is also
    /// where OnClickFinish parks it.
    /// </summary>
    public void HideFirstIconBar()
    {
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;

        firstIconBar.DOKill();
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);
    }
    #endregion

    #region Second Icon Bar
    /// <summary>
    /// Swaps the first bar for the second and puts the given icon group into it. ClearSecondbar
    /// must run before the new group is parented, because it removes whatever is child 0. After the
    /// call, secondContent holds just this group.
    /// </summary>
    public void ShowSecondIconBar(RectTransform bar)
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
        HideFirstIconBar();

        secondIconBar.gameObject.SetActive(true);
        ClearSecondbar();

        bar.gameObject.SetActive(true);

        bar.SetParent(secondContent);
        // Starts the group one full height above its place; for example, a group 300 high starts
        // at y = 300 and later drops to 0.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
        // Content height is set to the group's height and the scroll position is reset, so the
        // last group's size or scroll does not carry over.
        secondContent.sizeDelta = new Vector2(secondContent.sizeDelta.x, bar.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(64, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });

        bar.DOKill();
        // The 0.4 s delay makes the group drop in as the 0.5 s bar slide is nearly done.
        bar.DOAnchorPosY(0, 0.5f).SetDelay(0.4f);

    }

    /// <summary>
    /// Sends the group at child 0 back under this object, parks it off-screen at (2000, 2000) and
    /// deactivates it for later reuse. When the content is empty, nothing happens.
    /// </summary>
    private void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Reverse of ShowSecondIconBar: the second bar slides out and is deactivated at the end, while
    /// the first bar slides back in at the same time.
    /// </summary>
    public void HideSecondBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });

        ShowFirstIconBar();
    }
    #endregion

    /// <summary>
    /// Turns off the first Toggle that is on in currentPbIcons, inactive children included; the
    /// loop stops there, so at most one toggle changes.
    /// </summary>
    public void CancelPrevPbSelected()
    {
        if (currentPbIcons)
        {

            foreach (Toggle t in currentPbIcons.GetComponentsInChildren<Toggle>(true))
            {
                if (t.isOn)
                {
                    t.isOn = false;
                    break;
                }
            }
        }
    }
    #region IAP
    /// <summary>
    /// Calls Unlock on every ToolIconButton in all six groups, inactive ones included through the
    /// true argument, so groups not yet shown are unlocked too.
    /// </summary>
    public void UnlockIcons()
    {
        foreach (ToolIconButton button in pb1Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock();
        }

        foreach (ToolIconButton button in pb2Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock();
        }
        foreach (ToolIconButton button in pb3Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock();
        }

        foreach (ToolIconButton button in pb4Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock();
        }
        foreach (ToolIconButton button in pb5Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock();
        }
        foreach (ToolIconButton button in pb6Icons.GetComponentsInChildren<ToolIconButton>(true))
        {
            button.Unlock();
        }
    }

    #endregion

    #region ShowBottomBar
    /// <summary>
    /// Rises to y = 270 after a 0.5 s delay with an overshoot. Only after it lands is dragging
    /// enabled on child "Item1", which then pulses between its scale and 0.9 without end (-1 loops,
    /// yoyo).
    /// </summary>
    public void ShowBottomBarLeft()
    {
        bottomBarLeft.gameObject.SetActive(true);
        bottomBarLeft.DOAnchorPosY( 270, 0.75f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            bottomBarLeft.FindChild("Item1").GetComponent<UGUIDrag>().enabled = true;
            bottomBarLeft.FindChild("Item1").DOScale(0.9f, 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        });
    }
    /// <summary>
    /// Drops to y = -180 and destroys the bar's GameObject at the end, so this is one-way: neither
    /// Show nor Hide can be used on the bar afterward.
    /// </summary>
    public void HideBottomBarLeft()
    {
        bottomBarLeft.DOAnchorPosY(-180, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(bottomBarLeft.gameObject);
        });
    }
   



    /// <summary>
    /// Same as the left bar, but with no start delay.
    /// </summary>
    public void ShowBottomBarRight()
    {
        bottomBarRight.gameObject.SetActive(true);
        bottomBarRight.DOAnchorPosY(270, 0.75f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            bottomBarRight.FindChild("Item1").GetComponent<UGUIDrag>().enabled = true;
            bottomBarRight.FindChild("Item1").DOScale(0.9f, 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        });
    }
    public void HideBottomBarRight()
    {
        bottomBarRight.DOAnchorPosY(-180, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(bottomBarRight.gameObject);
        });
    }
    #endregion
}
