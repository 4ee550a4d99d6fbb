/*
 * Runs the dress-up screen's sliding UI: a finish button, a first icon bar, and a second icon bar
 * whose scrolling content shows one category panel at a time. Awake hides every panel, Init fills
 * the diy panel from GameManager's diyProps, and ShowSecondIconBar swaps the chosen panel into
 * secondContent while ClearSecondbar parks the previous one back under this object. Each slide
 * kills the target's running tween first, and shown bars keep their GraphicRaycaster off until the
 * slide completes. OnClickFinish saves, raises the unlocked map level to at least 6 and loads
 * MapPage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DressupUIController : MonoBehaviour
{
    public Button buttonFinish;

    public RectTransform firstIconBar;
    public RectTransform secondIconBar;
    public RectTransform secondContent;

    public RectTransform diyPropIcons;
    public RectTransform diyPropIconPrefab;

    public RectTransform propIcons;
    public RectTransform headwearIcons;
    public RectTransform earringsIcons;
    public RectTransform nectlaceIcons;
    public RectTransform handwearIcons;
    public RectTransform shoeIcons;
    public RectTransform dressTopIcons;
    public RectTransform dressBottomIcons;
    public RectTransform skirIcons;

    /// <summary>
    /// Makes ShowFinishBtn run only once; HideFinishBtn never clears it, so after a hide the button
    /// cannot be shown again.
    /// </summary>
    bool m_ShowedFinised;

    void Awake()
    {
        // All panels start hidden; ShowSecondIconBar activates the one being shown.
        diyPropIcons.gameObject.SetActive(false);
        propIcons.gameObject.SetActive(false);
        headwearIcons.gameObject.SetActive(false);
        earringsIcons.gameObject.SetActive(false);
        nectlaceIcons.gameObject.SetActive(false);
        handwearIcons.gameObject.SetActive(false);
        shoeIcons.gameObject.SetActive(false);
        dressTopIcons.gameObject.SetActive(false);
        dressBottomIcons.gameObject.SetActive(false);
        skirIcons.gameObject.SetActive(false);
    }

    public void Init()
    {
        var group = diyPropIcons.GetComponent<ToggleGroup>();

        var count = GameManager.Instance.diyProps.Count;
        // The panel height is 100 per prop, so 3 props give a 100 by 300 panel.
        diyPropIcons.sizeDelta = new Vector2(100, 100 * count);
        for (int i = 0; i < count; i++)
        {
            var diyProp = GameManager.Instance.diyProps[i];
            // Items are numbered from one: Item1, Item2 and so on.
            CreateItem(group, diyProp, (i + 1) + string.Empty);
        }
    }

    void CreateItem(ToggleGroup group, GameManager.DiyProp diyProp, string s)
    {
        var obj = Instantiate(diyPropIconPrefab);
        obj.gameObject.SetActive(true);
        obj.SetParent(diyPropIcons);
        // SetParent keeps the world transform by default, which can change the local scale, so the
        // scale is reset.
        obj.localScale = Vector3.one;
        obj.name = "Item" + s;

        // With style "a" and color "b" the key is "Module5/diyIcons/a_b.png"; both sprite keys
        // must already be in BasePageManager.cacheSprite.
        var resName = "Module5/diyIcons/" + diyProp.style + "_" + diyProp.color + ".png";
        obj.FindChild("Style").GetComponent<Image>().sprite = BasePageManager.cacheSprite[resName];
        resName = "Module5/diyIcons/" + diyProp.stick + ".png";
        obj.FindChild("Stick").GetComponent<Image>().sprite = BasePageManager.cacheSprite[resName];

        // diyProp is captured per call, so each icon applies its own prop; a regular prop
        // selection is cleared first so only one kind stays selected.
        obj.GetComponent<ToolIconButton>().onClickEvent.AddListener(() =>
        {
            CancelPropSelected();
            DressupManager.Instance.viewController.ChangeDiyProp(diyProp);
        });
        // Sharing the ToggleGroup keeps at most one diy icon on.
        obj.GetComponent<Toggle>().group = group;
    }

    public void CancelPropSelected()
    {
        // Passing true also finds toggles in hidden panels; the loop stops at the first one on,
        // assuming the group allows only one.
        var toggs = propIcons.GetComponentsInChildren<Toggle>(true);
        foreach (var tog in toggs)
        {
            if (tog.isOn)
            {
                tog.isOn = false;
                break;
            }
        }
    }

    public void CancelDiyPropSelected()
    {
        var toggs = diyPropIcons.GetComponentsInChildren<Toggle>(true);
        foreach (var tog in toggs)
        {
            if (tog.isOn)
            {
                tog.isOn = false;
                break;
            }
        }
    }

    public void ShowFinishBtn()
    {
        if (m_ShowedFinised)
        {
            return;
        }
        m_ShowedFinised = true;
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        // The button cannot be clicked while sliding in and is re-enabled only when the tween
        // completes.
        buttonFinish.enabled = false;
        // DOKill stops a running slide without completing it, so an interrupted tween's OnComplete
        // never fires.
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            buttonFinish.enabled = true;
        });
    }

    public void HideFinishBtn()
    {
        // Disabling first also covers a show tween whose re-enable callback is killed on the next
        // line.
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
    }

    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;
        firstIconBar.DOKill();
        // Raycasters stay off because the scene is being left; nothing here turns them back on.
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);

        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });

        DressupManager.Instance.viewController.Save();

        // The level is only raised, never lowered: 3 becomes 6, while 8 stays 8.
        if (UnlockManager.instance.GetUnlockMapLevel() < 6)
        {
            BasePageManager.sharedData["UnlockedMap"] = 6;

            UnlockManager.instance.SetMapLevel(6);
        }

        Loading loader = Instantiate(Resources.Load<Loading>("Loading"));
        loader.nextScene = "MapPage";
        // The 0.5 second delay matches the length of the bar slides above.
        loader.delay = 0.5f;
    }

    public void ShowFirstIconBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        firstIconBar.DOKill();
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        // x 73 is the on-screen position and -90 the hidden one used by HideFirstIconBar.
        firstIconBar.DOAnchorPosX(73, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firstIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }

    public void HideFirstIconBar()
    {
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOKill();
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);
    }

    public void ShowSecondIconBar(RectTransform bar)
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        HideFirstIconBar();
        secondIconBar.gameObject.SetActive(true);

        // Empties the content first so it holds only the new panel.
        ClearSecondbar();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);

        // The panel starts one height above its place, for example y 600 for a 600-tall panel, and
        // drops to 0 after a 0.4 second delay, near the end of the 0.5 second bar slide.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
        // Matching the content height to the panel sets the scroll range, and the position reset
        // scrolls back to the top.
        secondContent.sizeDelta = new Vector2(secondContent.sizeDelta.x, bar.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(66, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.5f).SetDelay(0.4f);
    }

    void ClearSecondbar()
    {
        // Only child 0 is removed, so the content is expected to hold at most one panel.
        if (secondContent.childCount > 0)
        {
            var child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            // The panel is kept under this object, moved far off screen and deactivated, ready to
            // be shown again.
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void HideSecondBar()
    {
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        secondIconBar.DOKill();
        // The bar is deactivated only after it has slid out.
        secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });

        ShowFirstIconBar();
    }

    public void UnlockIcons()
    {
        // Passing true reaches panels Awake deactivated; buttons in the nine category panels are
        // unlocked, while diyPropIcons is left out.
        var toolIconButtons = propIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = headwearIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = earringsIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = nectlaceIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = handwearIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = shoeIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = dressTopIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = dressBottomIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }

        toolIconButtons = skirIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var toolIconButton in toolIconButtons)
        {
            toolIconButton.Unlock();
        }
    }
}
