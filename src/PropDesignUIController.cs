/*
 * Drives the prop-design screen's UI: a progress bar, a finish button and two sliding icon bars,
 * all animated with DOTween tweens on anchored positions. The first bar lists one button per
 * design step, and picking one calls ShowSecondIconBar, which hides the first bar and moves one of
 * three tool-icon groups into the second bar's content. OnClickFinish hides both bars, then either
 * reopens the first bar or, at step 4, saves the design and asks whether to start another. When
 * reopened, the first bar marks the previous step done and enables the next one. The current step
 * comes from PropDesignManager.Instance.viewController.step and indexes the children of
 * firstContent. Most show/hide methods kill running tweens on their target first, so a new slide
 * replaces one in progress, and turn the bar's GraphicRaycaster off while it moves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PropDesignUIController : MonoBehaviour
{
    public Button buttonFinish;

    public RectTransform firstIconBar;
    /// <summary>
    /// Children are the step buttons in order; each needs a Button and children named "OK", "Bg",
    /// "Icon" and "Tip", since Reset, ShowFirstIconBar and ShowBtnCompleteEffect look them up by
    /// name.
    /// </summary>
    public RectTransform firstContent;

    public RectTransform secondIconBar;
    /// <summary>
    /// ShowSecondIconBar clears child 0 before adding a group, so with only this class adding, it
    /// holds one group at a time.
    /// </summary>
    public RectTransform secondContent;

    public RectTransform photoboothIcons;   //拍立得类型的道具
    public RectTransform shimmeringIcons;   //闪粉类
    public RectTransform woodIcons;           //贴纸类

    public ProgressBar progressBar;

    /// <summary>
    /// Hides all three groups so none is visible until ShowSecondIconBar activates one.
    /// </summary>
    private void Awake()
    {
        photoboothIcons.gameObject.SetActive(false);
        shimmeringIcons.gameObject.SetActive(false);
        woodIcons.gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {

    }

    #region changing page 1 process bar

    /// <summary>
    /// DOKill first stops a pending hide from pulling the bar back up; the bar drops to y -127 with
    /// an overshoot ease, while progress resets to 0 at once rather than tweening.
    /// </summary>
    public void ShowProgressBarUI()
    {
        progressBar.transform.DOKill();
        ((RectTransform)(progressBar.transform)).DOAnchorPosY(-127, 0.3f).SetEase(Ease.OutBack);

        progressBar.progress = 0;
    }

    public void HideProgressBarUI(float delay = 0)
    {
        progressBar.transform.DOKill();

        // Both branches slide to y 50; a delay of 0 or less simply adds no SetDelay.
        if (delay > 0)
        {
            ((RectTransform)(progressBar.transform)).DOAnchorPosY(50, 0.3f).SetDelay(delay).SetEase(Ease.InBack);
        }
        else
        {
            ((RectTransform)(progressBar.transform)).DOAnchorPosY(50, 0.3f).SetEase(Ease.InBack);
        }
    }

    /// <summary>
    /// Clamps only from above, so negative values pass through; e.g. progress 0.4 with value 1.3
    /// tweens from 0.4 to 1 over 0.15 s. Nothing happens when progressBar is unassigned.
    /// </summary>
    public void SetProgress(float value)
    {
        if (progressBar)
        {
            if (value > 1.0f)
            {
                value = 1;
            }
            DOTween.To(x => progressBar.progress = x, progressBar.progress, value, 0.15f);
        }
    }
    #endregion

    /// <summary>
    /// 重置界面
    /// </summary>
    public void Reset()
    {
        progressBar.progress = 0;
        // Passing true includes inactive objects, which matters because the groups are usually
        // hidden.
        var toggles = photoboothIcons.GetComponentsInChildren<Toggle>(true);

        // Stops at the first toggle that is on, so only one toggle per group is cleared.
        foreach (var item in toggles)
        {
            if (item.isOn)
            {
                item.isOn = false;
                break;
            }
        }

        toggles = shimmeringIcons.GetComponentsInChildren<Toggle>(true);

        foreach (var item in toggles)
        {
            if (item.isOn)
            {
                item.isOn = false;
                break;
            }
        }

        toggles = woodIcons.GetComponentsInChildren<Toggle>(true);

        foreach (var item in toggles)
        {
            if (item.isOn)
            {
                item.isOn = false;
                break;
            }
        }

        // All step buttons lose their OK mark; only the first stays clickable, the rest are dimmed
        // to alpha 100 of 255 and their buttons disabled until ShowBtnCompleteEffect restores
        // them.
        for (int i = 0; i < firstContent.childCount; i++)
        {
            var item = firstContent.GetChild(i);
            item.FindChild("OK").gameObject.SetActive(false);

            if (i > 0)
            {
                item.FindChild("Bg").GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                item.FindChild("Icon").GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                item.GetComponent<Button>().enabled = false;
            }
            else
                item.GetComponent<Button>().enabled = true;
        }
    }

    #region Finish bar
    public void ShowFinishBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/show");
        // Clicks are ignored during the 0.5 s slide; if HideFinishBtn kills this tween, OnComplete
        // does not run and the button stays disabled.
        buttonFinish.enabled = false;

        buttonFinish.transform.DOKill();
        ((RectTransform)(buttonFinish.transform)).DOAnchorPosX(-60f, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            buttonFinish.enabled = true;
        });
    }

    public void HideFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        ((RectTransform)(buttonFinish.transform)).DOAnchorPosX(60f, 0.5f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Hides the finish button and both bars, then branches on the step: at step 4 it completes the
    /// design, otherwise it reopens the first bar, which marks the last step done.
    /// </summary>
    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        buttonFinish.transform.DOKill();
        ((RectTransform)(buttonFinish.transform)).DOAnchorPosX(60f, 0.5f).SetEase(Ease.InBack);
        buttonFinish.enabled = false;

        //隐藏第一栏
        firstIconBar.DOKill();
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);

        //隐藏第二栏
        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });

        if (PropDesignManager.Instance.viewController.step == 4)
        {
            // At step 4 this marks child 3 done; ShowBtnCompleteEffect only touches a next sibling
            // if one exists.
            ShowBtnCompleteEffect(firstContent.GetChild(PropDesignManager.Instance.viewController.step - 1).GetComponent<Button>());

            PropDesignManager.Instance.viewController.Save();

            // Raises the unlocked map level to 3 only when it is lower, so a higher level is never
            // lowered.
            if (UnlockManager.instance.GetUnlockMapLevel() < 3)
            {
                BasePageManager.sharedData["UnlockedMap"] = 3;
                UnlockManager.instance.SetMapLevel(3);
            }

            ConfirmPopUpController popup = ConfirmPopUpController.CreateAlert();
            popup.Show("The designed prop is saved. Do you wanna design another one?"
                    ,
                        (bool yes) =>
                        {
                            // Yes restarts through ResetGame; no loads the "Loading" prefab and
                            // points it at the "MapPage" scene.
                            if (yes)
                            {
                                PropDesignManager.Instance.ResetGame();
                            }
                            else
                            {
                                var loading = Instantiate(Resources.Load<Loading>("Loading"));
                                loading.nextScene = "MapPage";
                            }
                        });
        }
        else
        {
            ShowFirstIconBar();
        }
    }
    #endregion

    /// <summary>
    /// Marks btn done and readies the following step button. The sibling-count check avoids an
    /// out-of-range GetChild when btn is the last child.
    /// </summary>
    private void ShowBtnCompleteEffect(Button btn)
    {
        if (btn.transform.GetSiblingIndex() + 1 < btn.transform.parent.childCount)
        {
            var nextbtn = btn.transform.parent.GetChild(btn.transform.GetSiblingIndex() + 1);

            if (nextbtn)
            {
                nextbtn.GetComponent<Button>().enabled = true;
                nextbtn.FindChild("Bg").GetComponent<Image>().color = Color.white;
                nextbtn.FindChild("Icon").GetComponent<Image>().color = Color.white;

                nextbtn.FindChild("Tip").gameObject.SetActive(true);
            }
        }

        var icon = btn.transform.FindChild("OK");
        icon.gameObject.SetActive(true);
        // The OK mark pops from scale 0 to 1 with an overshoot ease.
        icon.localScale = Vector3.zero;
        icon.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("UI/congratulations");

        // The particle effect is parented to the OK mark, centred on it, and destroyed after 3 s.
        var effect = Instantiate(Resources.Load<Transform>("IconParticle"));
        effect.transform.SetParent(icon);
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;
        Destroy(effect.gameObject, 3.0f);
    }

    /// <summary>
    /// Brings the second bar back with its BtnBack visible, unlike ShowSecondIconBar, and keeps
    /// whatever group is already in secondContent.
    /// </summary>
    public void ResumeSecondIconBar()
    {
        secondIconBar.FindChild("BtnBack").gameObject.SetActive(true);
        secondIconBar.gameObject.SetActive(true);

        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(64, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }
    #region 第一栏的显示和隐藏

    public void ShowFirstIconBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");

        firstIconBar.DOKill();
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOAnchorPosX(70, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firstIconBar.GetComponent<GraphicRaycaster>().enabled = true;

            // Runs after the slide ends; step must be below firstContent.childCount or GetChild
            // throws.
            firstContent.GetChild(PropDesignManager.Instance.viewController.step).FindChild("Tip").gameObject.SetActive(true);

            //一个过场完成的特效
            // Only an icon not yet marked done plays it, so a bar shown again at the same step
            // stays quiet.
            if (PropDesignManager.Instance.viewController.step > 0 && !firstContent.GetChild(PropDesignManager.Instance.viewController.step - 1).FindChild("OK").gameObject.activeSelf)
            {
                ShowBtnCompleteEffect(firstContent.GetChild(PropDesignManager.Instance.viewController.step - 1).GetComponent<Button>());
            }
        });


    }

    /// <summary>
    /// Unlike ShowFirstIconBar this plays no sound and the raycaster stays off until the bar is
    /// shown again.
    /// </summary>
    public void HideFirstIconBar()
    {
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOKill();
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);
    }
    #endregion

    #region 第二栏的显示和隐藏

    public void ShowSecondIconBar(RectTransform bar)
    {
        secondIconBar.FindChild("BtnBack").gameObject.SetActive(false);

        // Only the photobooth and shimmering groups have voice lines; the wood group gets just the
        // menu_open sound.
        if (bar == photoboothIcons)
            AudioManager.Instance.PlaySoundEffect("Audio/13 - Which one I want");
        else if (bar == shimmeringIcons)
            AudioManager.Instance.PlaySoundEffect("Audio/14 - Wow, glitters glitters");

        // The chosen step's Tip is hidden and its button disabled, so it cannot be picked again
        // while the second bar is open.
        var btn = firstContent.GetChild(PropDesignManager.Instance.viewController.step);

        btn.FindChild("Tip").gameObject.SetActive(false);
        btn.GetComponent<Button>().enabled = false;

        AudioManager.Instance.PlaySoundEffect("UI/menu_open");

        HideFirstIconBar();

        secondIconBar.gameObject.SetActive(true);

        // Clearing before reparenting bar keeps child 0 the previous group; if bar itself is
        // already there it is removed and reactivated next.
        ClearSecondbar();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);


        // The group starts one height above its slot and drops to y 0 after a 0.4 s delay, while
        // the second bar slides in over 0.5 s; secondContent is resized to the group's height.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
        secondContent.sizeDelta = new Vector2(secondContent.sizeDelta.x, bar.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;

        secondIconBar.DOKill();
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(64, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });

        bar.DOKill();
        bar.DOAnchorPosY(0, 0.5f).SetDelay(0.4f);
    }

    /// <summary>
    /// Parks the current group under this object at (2000, 2000) and deactivates it, so it is off
    /// screen and out of secondContent.
    /// </summary>
    void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void HideSecondBar(bool showFirstBar = true)
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");

        secondIconBar.DOKill();
        secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });

        // When showFirstBar is false, only the second bar closes. ShowJianDao and ChangeColor rely
        // on this to handle their own flow.
        if (showFirstBar)
            ShowFirstIconBar();


        // Disabled at once, so the bar ignores clicks during its slide out; it is deactivated only
        // when the slide completes.
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
    }

    #endregion

    /// <summary>
    /// Calls Unlock on every ToolIconButton in all three groups, inactive ones included.
    /// </summary>
    public void UnlockIcons()
    {
        var icons = photoboothIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var item in icons)
        {
            item.Unlock();
        }

        icons = shimmeringIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var item in icons)
        {
            item.Unlock();
        }

        icons = woodIcons.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var item in icons)
        {
            item.Unlock();
        }
    }
}
