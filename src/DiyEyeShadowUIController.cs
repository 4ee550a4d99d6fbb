/*
 * Drives the eyeshadow scene's overlay UI by sliding panels with DOTween: the finish button, a
 * timer panel, a progress bar, a bottom bar and two icon bars. ShowHiddUI brings in the timer and
 * progress bar and spawns a countdown; OnAnimationOverCallBack removes it and starts or resumes
 * the game on hiddViewController. An application pause stops the game and may show a pause popup
 * whose button brings the countdown back. The first icon bar marks each finished step and enables
 * the next; finishing the icon at sibling index 2 hides that bar and starts part two. The second
 * icon bar holds one borrowed panel at a time inside secondContent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DiyEyeShadowUIController : MonoBehaviour
{
    public Image mask;

    public Button buttonFinish;
    private Transform m_countDown;
    private Transform m_pausePop;
    public RectTransform gameTime;
    public Text timeText;
    public ProgressBar progressBar;

    public RectTransform bottomBar;

    [Header("DIY")]
    public RectTransform shimmeringIcons;
    public RectTransform firstIconBar;
    public RectTransform firstContent;
    public RectTransform secondIconBar;
    public RectTransform secondContent;

    public GameObject secondBarBackBtn;

    void Start()
    {
        // Parks the bottom bar below view; ShowHiddUI later slides it up to y 200.
        bottomBar.anchoredPosition = new Vector2(0, -100);
    }

    public void ShowFinishBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        // The button stays unclickable while it slides and is enabled again only in OnComplete.
        buttonFinish.enabled = false;
        // Stops any running hide tween so two slides don't fight over the anchored X.
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f)
          .SetEase(Ease.OutCubic)
          .OnComplete(() =>
          {
              buttonFinish.enabled = true;
          });
    }

    public void HideFinishBtn()
    {
        buttonFinish.enabled = false;
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f)
            .SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Slides the button out, saves the design and raises the map level to at least 4. It then asks
    /// whether to design another: yes calls ResetGame, and no loads MapPage through a Loading
    /// instance.
    /// </summary>
    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        buttonFinish.transform.DOKill();
        (buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f)
          .SetEase(Ease.InBack);
        buttonFinish.enabled = false;

        DiyEyeShadowManager.Instance.diyViewController.Save();

        // Only raises the level. For example, a stored level of 6 stays 6, while 2 becomes 4.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            BasePageManager.sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }

        ConfirmPopUpController dc = ConfirmPopUpController.CreateAlert();
        dc.Show("The designed eyeshadow is saved. Do you wanna design another one?", (yes) => {
            if (yes)
            {
                DiyEyeShadowManager.Instance.ResetGame();
            }
            else
            {
                Loading loading = GameObject.Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "MapPage";
            }
        });
    
    

    }

    /// <summary>
    /// The bottom bar is activated before it tweens from the -100 set in Start up to 200.
    /// </summary>
    public void ShowHiddUI()
    {
        gameTime.DOAnchorPosX(20, 0.75f)
            .SetEase(Ease.OutBack);
        ShowCountDown();
        ShowProgressBarUI();

        bottomBar.gameObject.SetActive(true);
        bottomBar.DOAnchorPosY(200, 0.75f)
            .SetEase(Ease.OutCubic);
    }

    public void HideHiddUI()
    {
        // Moves the timer back off to x -114, opposite the 20 used in ShowHiddUI; the bottom bar
        // is left where it is.
        gameTime.DOAnchorPosX(-114, 0.75f)
            .SetEase(Ease.InBack);
        HideProgressBarUI();
    }

    public void ShowProgressBarUI()
    {
        progressBar.transform.DOKill();
        (progressBar.transform as RectTransform).DOAnchorPosY(-127, 0.3f)
          .SetEase(Ease.OutBack);
        // Resets progress when the bar slides in so a previous round's value doesn't show.
        progressBar.progress = 0;
    }

    /// <summary>
    /// A positive delay postpones the slide-out; zero or negative hides it at once. Both branches
    /// move to y 50.
    /// </summary>
    public void HideProgressBarUI(float delay = 0)
    {
        progressBar.transform.DOKill();
        if (delay > 0)
        {
            (progressBar.transform as RectTransform).DOAnchorPosY(50, 0.3f)
                           .SetDelay(delay)
                           .SetEase(Ease.InBack);
        }
        else
        {
            (progressBar.transform as RectTransform).DOAnchorPosY(50, 0.3f)
                     .SetEase(Ease.InBack);
        }
    }

    public void SetProgress(float value)
    {
        // Unity object truthiness skips a destroyed or unassigned bar.
        if (progressBar)
        {
            // Clamped only from above; negative values pass through unchanged.
            if (value > 1f)
            {
                value = 1f;
            }
            // Animates from the current value, e.g. 0.4 to 0.7 over 0.15 seconds, writing each
            // step into progressBar.progress.
            DOTween.To((x) =>
            {
                progressBar.progress = x;
            }, progressBar.progress, value, 0.15f);

        }
    }

    public void ShowCountDown()
    {
        // Each call creates a new CountDown instance; the field keeps the latest one so the
        // callback or a pause can destroy it.
        m_countDown = Instantiate(Resources.Load<Transform>("CountDown"));
        m_countDown.SetParent(transform);
        m_countDown.localScale = Vector3.one;
        m_countDown.localPosition = Vector3.up * 100;
     
    }

    /// <summary>
    /// A game already running (coming back from a pause) is resumed; otherwise the first countdown
    /// leads to StartGame.
    /// </summary>
    void OnAnimationOverCallBack()
    {
        Destroy(m_countDown.gameObject);
        m_countDown = null;
        if (DiyEyeShadowManager.Instance.hiddViewController.isRunningGame)
        {
            DiyEyeShadowManager.Instance.hiddViewController.ResumeGame();
        }
        else
        {
            DiyEyeShadowManager.Instance.hiddViewController.StartGame();
        }

    }

    /// <summary>
    /// Pausing stops the game. A countdown on screen is swapped for a popup at y 100. Otherwise a
    /// popup appears at the centre only if a game is running. With neither, the game pauses without
    /// a popup.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        // The null check keeps repeated pause events from stacking popups.
        if (paused && m_pausePop == null)
        {
            DiyEyeShadowManager.Instance.hiddViewController.PauseGame();
            if (m_countDown)
            {
                Destroy(m_countDown.gameObject);
                m_countDown = null;

                m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
                m_pausePop.SetParent(transform);
                m_pausePop.localScale = Vector3.one;
                m_pausePop.localPosition = Vector3.up * 100;
                m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
            }
            else if (DiyEyeShadowManager.Instance.hiddViewController.isRunningGame)
            {
                m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
                m_pausePop.SetParent(transform);
                m_pausePop.localScale = Vector3.one;
                m_pausePop.localPosition = Vector3.zero;
                m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
            }
        }
    }

    /// <summary>
    /// Resuming goes through a new countdown rather than straight back into play.
    /// </summary>
    void OnClickResume()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Destroy(m_pausePop.gameObject);
        m_pausePop = null;
        ShowCountDown();
    }

    /// <summary>
    /// Nothing happens when hiddViewController is null.
    /// </summary>
    void OnCameraStart()
    {
        if (DiyEyeShadowManager.Instance.hiddViewController != null)
        {
            StartCoroutine(ShowPause());
        }
    }

    /// <summary>
    /// Waits two end-of-frame points before pausing. It then puts the popup at index childCount-2:
    /// with 10 children that is index 8, so the last child stays drawn above it.
    /// </summary>
    System.Collections.IEnumerator ShowPause()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        OnApplicationPause(true);
        if (m_pausePop)
        {
            m_pausePop.transform.SetSiblingIndex(transform.childCount-2);
        }

    }


    /// <summary>
    /// Marks btn done and wakes the next sibling: it becomes clickable, full opacity and shows its
    /// tip, undoing the alpha 100 dimming set in Reset.
    /// </summary>
    void ShowBtnCompleteEffect(Button btn)
    {
        btn.enabled = false;
        // Bounds check so the last icon in the bar has no next sibling to enable.
        if (btn.transform.GetSiblingIndex() + 1 < btn.transform.parent.childCount)
        {
            Transform next = btn.transform.parent.GetChild(btn.transform.GetSiblingIndex() + 1);
            if (next)
            {
                next.GetComponent<Button>().enabled = true;
                next.FindChild("Bg").GetComponent<Image>().color = Color.white;
                next.FindChild("Icon").GetComponent<Image>().color = Color.white;
                next.FindChild("Tip").gameObject.SetActive(true);
            }
        }

        // The OK mark scales from 0 to 1 with an OutBack overshoot.
        Transform okMark = btn.transform.FindChild("OK");
        okMark.gameObject.SetActive(true);
        okMark.localScale = Vector3.zero;
        okMark.DOScale(1, 0.5f)
            .SetEase(Ease.OutBack);


        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        Transform effect = Instantiate(Resources.Load<Transform>("IconParticle"));
        effect.transform.SetParent(okMark);
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;
        // The particle is removed after 3 seconds.
        GameObject.Destroy(effect.gameObject, 3);

        //完成全部添加
        if (btn.transform.GetSiblingIndex() == 2)
        {
            // Completion depends on sibling index 2, the third icon, not on the bar's child count.
            StartCoroutine(CompleteUI());
        }
    }

    /// <summary>
    /// The first second lets the OK animation play. The 0.5-second wait matches the bar's slide-out
    /// before StartPart2 runs.
    /// </summary>
    System.Collections.IEnumerator CompleteUI()
    {
        yield return new WaitForSeconds(1);
        HideFirstIconBar();
        yield return new WaitForSeconds(0.5f);
        DiyEyeShadowManager.Instance.diyViewController.StartPart2();
    }


    /// <summary>
    /// Raycasts stay off during the slide. On completion the bar shows the tip of the icon at step
    /// and plays the completion effect for the icon before it. For example, at step 2 icon 2 gets
    /// its tip and icon 1 gets its OK.
    /// </summary>
    public void ShowFirstIconBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        firstIconBar.DOKill();
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOAnchorPosX(70, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            firstIconBar.GetComponent<GraphicRaycaster>().enabled = true;
            // When step equals the child count, every icon is done and no tip is shown.
            if (DiyEyeShadowManager.Instance.diyViewController.step < firstContent.childCount)
            {
                firstContent.GetChild(DiyEyeShadowManager.Instance.diyViewController.step).FindChild("Tip").gameObject.SetActive(true); ;
            }

            // Only an icon not yet marked done plays it, so a bar shown again at the same step
            // stays quiet.
            if (DiyEyeShadowManager.Instance.diyViewController.step>0 && !firstContent.GetChild(DiyEyeShadowManager.Instance.diyViewController.step-1).FindChild("OK").gameObject.activeSelf)
            {
                ShowBtnCompleteEffect(firstContent.GetChild(DiyEyeShadowManager.Instance.diyViewController.step-1).GetComponent<Button>());
            }
        });
    }

    /// <summary>
    /// Raycasts are disabled before the slide to x -90 so the bar can't be clicked while leaving.
    /// </summary>
    public void HideFirstIconBar()
    {
        firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        firstIconBar.DOKill();
        firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Hides the current step's tip and disables its button, swaps the first bar for the second,
    /// and moves bar into secondContent as its only panel.
    /// </summary>
    public void ShowSecondIconBar(RectTransform bar)
    {
        if (bar == shimmeringIcons)
        {
            AudioManager.Instance.PlaySoundEffect("Audio/18 - Time to add some glitters");
        }

        // The step icon is touched only while step is still inside the first bar's range.
        if (DiyEyeShadowManager.Instance.diyViewController.step < firstContent.childCount)
        {
            Transform next = firstContent.GetChild(DiyEyeShadowManager.Instance.diyViewController.step);
            next.FindChild("Tip").gameObject.SetActive(false);
            next.GetComponent<Button>().enabled = false;
        }

        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        HideFirstIconBar();
        secondIconBar.gameObject.SetActive(true);
        ClearSecondbar();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        // Starts the panel one height above its slot; it drops to y 0 after a 0.4-second delay,
        // near the end of the 0.5-second bar slide.
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
        // Content height is set to one panel so the scroll area fits it exactly.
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
    /// Brings the bar back with its current panel, without sound, a clear or a DOKill.
    /// </summary>
    public void ResumeSecondIconBar()
    {
        secondIconBar.gameObject.SetActive(true);
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        secondIconBar.DOAnchorPosX(64, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }


    /// <summary>
    /// Only child 0 is moved out. It goes under this transform at (2000, 2000) and is deactivated
    /// so a later ShowSecondIconBar can reuse it.
    /// </summary>
    void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform child = (secondContent.GetChild(0) as RectTransform);
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The bar is deactivated only after its slide to x -150 finishes. Passing false leaves the
    /// first bar hidden.
    /// </summary>
    public void HideSecondBar(bool showFirstBar = true)
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        secondIconBar.DOKill();
        secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });
        if (showFirstBar)
        {
            ShowFirstIconBar();
        }
        secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
    }

    /// <summary>
    /// Restores the first step: icon 0 clickable, later icons dimmed to alpha 100 and disabled, all
    /// OK marks hidden and progress at 0.
    /// </summary>
    public void Reset()
    {
        Toggle[] toggles = shimmeringIcons.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle tog in toggles)
        {
            if (tog.isOn)
            {
                tog.isOn = false;
                // Only the first toggle found on is switched off.
                break;
            }
        }
      

        for (int i=0;i<firstContent.childCount;i++)
        {
            Transform child = firstContent.GetChild(i);
            child.FindChild("OK").gameObject.SetActive(false);
            if (i>0)
            {
                child.FindChild("Bg").GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                child.FindChild("Icon").GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                child.GetComponent<Button>().enabled = false;
            }
            else
            {
                child.GetComponent<Button>().enabled = true;
            }
        }
        progressBar.progress = 0;
    }

    public void UnlockIcons()
    {
        // Passing true includes inactive children, so every ToolIconButton under shimmeringIcons
        // is unlocked.
        ToolIconButton [] buttons=shimmeringIcons.GetComponentsInChildren<ToolIconButton>(true);
        foreach(ToolIconButton btn in buttons)
        {
            btn.Unlock();
        }
    }


}
