/*
 * Runs a staged eye shadow making animation with DOTween tweens and coroutines, driven by calls
 * from the UI controller that Init caches from DiyEyeShadowManager, so Init must run before
 * anything else. In the first part, each ingredient button method sets m_step, hides that button's
 * tip and the first icon bar, and starts a coroutine that pours the ingredient into glassBowl and
 * then shows the bar again. The second part is a chain of drag stages: StartPart2 brings in
 * glassBar, then DropToPan and OnHoverPan pour the mix into pan, and the shimmering pick is
 * followed by stickBar and yaBar. Each drag callback adds to the shared m_Progress, crossfades
 * sprites and moves the progress bar. At 100 the tool leaves and the next stage starts, until the
 * finish button appears. The powder index chosen in ShowShimmering is what Save stores.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DiyEyeShadowViewController : MonoBehaviour
{
    //上排icon
    public Transform glassBowl;
    public Transform pureglycerinBowl;
    public Transform aloeveraBowl;
    public Transform alcoholBowl;

    /// <summary>
    /// Set to 1, 2 or 3 by the ingredient buttons and used one-based to pick a child of
    /// firstContent (child m_step - 1); ResetGame sets it back to 0.
    /// </summary>
    int m_step = 0;
    //提示一下步骤索引

    //底部icon
    public Transform glassBar;
    public Transform stickBar;
    public Transform yaBar;
    public Transform pan;
    public SpriteRenderer shimmeringBox;

    public GameObject rotateTip;
    public GameObject dragToPanTip;

    /// <summary>
    /// Raw drag progress on a 0 to 100 scale, divided by 100 for alpha and the progress bar; each
    /// drag stage resets it to 0 before its tool appears.
    /// </summary>
    private float m_Progress = 0;
    DiyEyeShadowUIController _uiController;
    /// <summary>
    /// One-based powder index as a string, set in ShowShimmering and pushed into the saved list by
    /// Save.
    /// </summary>
    string m_eyeshadowIdx;

    public int step
    {
        get { return m_step; }
    }

    /// <summary>
    /// Starts the bowl at x 5.5 with its shadow fully transparent, hops it to x 0 (one jump, 1.2
    /// high, 1 second), then fades the shadow in and shows the first icon bar.
    /// </summary>
    public void Init()
    {
        _uiController = DiyEyeShadowManager.Instance.uiController;

        glassBowl.localPosition = new Vector3(5.5f, -2f, 0);
        glassBowl.gameObject.SetActive(true);

        SpriteRenderer shadow = glassBowl.FindChild("glassbowl_shadow").GetComponent<SpriteRenderer>();
        shadow.gameObject.SetActive(true);
        shadow.color = new Color(1, 1, 1, 0);

        Vector3 v3 = glassBowl.localPosition;
        v3.x = 5.5f;
        glassBowl.localPosition = v3;
        // Only x changes for the target, so the bowl lands at (0, -2, 0), keeping the y set above.
        v3.x = 0;
        glassBowl.DOLocalJump(v3, 1.2f, 1, 1f).OnComplete(() =>
        {
            shadow.DOFade(1, 0.5f);
            AudioManager.Instance.PlaySoundEffect("Audio/16 - Slowly put everything into the bowl");
            _uiController.ShowFirstIconBar();
        });
    }

    /// <summary>
    /// Step 1 hides the Tip under child 0 of firstContent; the icon bar stays hidden until the
    /// coroutine shows it again at the end.
    /// </summary>
    public void ShowPureglycerin()
    {
        m_step = 1;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        _uiController.firstContent.GetChild(m_step - 1).FindChild("Tip").gameObject.SetActive(false);
        _uiController.HideFirstIconBar();
        StartCoroutine(ShowPurglycerinAnim());
    }

    /// <summary>
    /// The 90 degree tilt starts 0.5 seconds into the 1 second slide to x 1.55, so it finishes as
    /// the bowl arrives. The liquid then fades in over 3 seconds while particles and the pour loop
    /// play. Afterwards the bowl leaves to x 5.6 and is deactivated, and the finish particle plays
    /// before the bar returns.
    /// </summary>
    IEnumerator ShowPurglycerinAnim()
    {
        pureglycerinBowl.gameObject.SetActive(true);
        Transform gai = pureglycerinBowl.FindChild("pureglycerin_g");
        gai.gameObject.SetActive(false);
        SpriteRenderer liquid = glassBowl.FindChild("Content/pureglycerin").GetComponent<SpriteRenderer>();
        // The liquid starts transparent, so the fade always runs from 0 to 1 even if this step is
        // repeated.
        liquid.color = new Color(1, 1, 1, 0);
        pureglycerinBowl.DOLocalRotate(new Vector3(0, 0, 90), 0.5f).SetDelay(0.5f).SetEase(Ease.OutCirc);
        yield return pureglycerinBowl.DOLocalMoveX(1.55f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        gai.gameObject.SetActive(true);
        // The pour sound goes through PlayMusic, so it has to be stopped by path once the fade
        // completes.
        AudioManager.Instance.PlayMusic("Tools/pourwater");
        ParticleSystem particle = pureglycerinBowl.GetComponentInChildren<ParticleSystem>();
        particle.Play();
        yield return liquid.DOFade(1, 3).WaitForCompletion();
        particle.Stop();
        AudioManager.Instance.StopMusicByPath("Tools/pourwater");
        pureglycerinBowl.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetDelay(0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        gai.gameObject.SetActive(false);
        yield return pureglycerinBowl.DOLocalMoveX(5.6f, 0.5f).SetEase(Ease.InCirc).SetDelay(1f).WaitForCompletion();
        pureglycerinBowl.gameObject.SetActive(false);

        glassBowl.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.5f);
        _uiController.ShowFirstIconBar();
    }

    /// <summary>
    /// Step 2 hides the Tip under child 1 of firstContent and runs the aloe vera pour.
    /// </summary>
    public void ShowAloevera()
    {
        m_step = 2;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        _uiController.firstContent.GetChild(m_step - 1).FindChild("Tip").gameObject.SetActive(false);
        _uiController.HideFirstIconBar();
        StartCoroutine(ShowAloeveraAnim());
    }

    /// <summary>
    /// Same shape as the glycerin pour, with three differences: the child aloevera_g is raised 1.5
    /// units before the particles and lowered after, a single Drop effect replaces the looping pour
    /// sound, and the fade takes 1.5 seconds.
    /// </summary>
    IEnumerator ShowAloeveraAnim()
    {
        aloeveraBowl.gameObject.SetActive(true);
        Transform gai = aloeveraBowl.FindChild("aloevera_g");
        SpriteRenderer liquid = glassBowl.FindChild("Content/aloeveragel").GetComponent<SpriteRenderer>();
        liquid.color = new Color(1, 1, 1, 0);
        aloeveraBowl.DOLocalRotate(new Vector3(0, 0, 90), 0.5f).SetDelay(0.5f).SetEase(Ease.OutCirc);
        yield return aloeveraBowl.DOLocalMoveX(1.55f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        yield return gai.DOLocalMoveY(gai.localPosition.y + 1.5f, 0.5f).WaitForCompletion();
        AudioManager.Instance.PlaySoundEffect("Tools/Drop");

        ParticleSystem particle = aloeveraBowl.GetComponentInChildren<ParticleSystem>();
        particle.Play();
        yield return liquid.DOFade(1, 1.5f).WaitForCompletion();
        particle.Stop();
        // Computed from the raised position, so this lowers the child back exactly to where it
        // started.
        yield return gai.DOLocalMoveY(gai.localPosition.y - 1.5f, 0.5f).SetDelay(0.25f).WaitForCompletion();
        aloeveraBowl.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        yield return aloeveraBowl.DOLocalMoveX(5.6f, 0.5f).SetEase(Ease.InCirc).SetDelay(0.5f).WaitForCompletion();
        aloeveraBowl.gameObject.SetActive(false);

        glassBowl.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.5f);
        _uiController.ShowFirstIconBar();
    }

    /// <summary>
    /// Step 3 hides the Tip under child 2 of firstContent and runs the alcohol pour.
    /// </summary>
    public void ShowAlcoholBowl()
    {
        m_step = 3;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        _uiController.firstContent.GetChild(m_step - 1).FindChild("Tip").gameObject.SetActive(false);
        _uiController.HideFirstIconBar();
        StartCoroutine(ShowAlcoholAnim());
    }

    /// <summary>
    /// Combines the 3 second looping pour of the glycerin step with the raise and lower of the
    /// child alcohol_g.
    /// </summary>
    IEnumerator ShowAlcoholAnim()
    {
        alcoholBowl.gameObject.SetActive(true);
        Transform gai = alcoholBowl.FindChild("alcohol_g");
        SpriteRenderer liquid = glassBowl.FindChild("Content/alcohol").GetComponent<SpriteRenderer>();
        liquid.color = new Color(1, 1, 1, 0);
        alcoholBowl.DOLocalRotate(new Vector3(0, 0, 90), 0.5f).SetDelay(0.5f).SetEase(Ease.OutCirc);
        yield return alcoholBowl.DOLocalMoveX(1.55f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        gai.DOLocalMoveY(gai.localPosition.y + 1.5f, 0.5f).WaitForCompletion();
        AudioManager.Instance.PlayMusic("Tools/pourwater");
        ParticleSystem particle = alcoholBowl.GetComponentInChildren<ParticleSystem>();
        particle.Play();
        yield return liquid.DOFade(1, 3).WaitForCompletion();
        particle.Stop();
        AudioManager.Instance.StopMusicByPath("Tools/pourwater");
        yield return gai.DOLocalMoveY(gai.localPosition.y - 1.5f, 0.5f).SetDelay(0.25f).WaitForCompletion();
        alcoholBowl.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        yield return alcoholBowl.DOLocalMoveX(5.6f, 0.5f).SetEase(Ease.InCirc).SetDelay(0.5f).WaitForCompletion();
        alcoholBowl.gameObject.SetActive(false);
        glassBowl.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.5f);
        _uiController.ShowFirstIconBar();
    }

    public void StartPart2()
    {
        // Progress starts at zero so the ingredient layers begin fully visible and allmix1 fully
        // hidden.
        m_Progress = 0;
        StartCoroutine(ShowGlassBar());
    }

    /// <summary>
    /// The collider is off while the bar slides in to x 0.68 and drops 1.2. It comes back on
    /// together with the drag components and drag zone once the bar has settled, and the rotate tip
    /// is then shown.
    /// </summary>
    IEnumerator ShowGlassBar()
    {
        glassBar.localPosition = new Vector3(5.38f, 0.91f, 0);
        glassBar.gameObject.SetActive(true);
        glassBar.GetComponent<Collider2D>().enabled = false;
        _uiController.ShowProgressBarUI();
        yield return glassBar.DOLocalMoveX(0.68f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        AudioManager.Instance.PlaySoundEffect("Audio/17 - mixing mixing");
        yield return glassBar.DOLocalMoveY(glassBar.localPosition.y - 1.2f, 0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        glassBar.GetComponent<Collider2D>().enabled = true;
        glassBar.GetComponent<SpriteDrag>().enabled = true;
        glassBar.GetComponent<SpriteDragTool>().enabled = true;
        glassBar.GetComponent<SpriteDragTool>().dragZone.enabled = true;
        rotateTip.SetActive(true);
    }

    /// <summary>
    /// Each drag callback adds 0.2, so about 500 calls reach 100. At 250 calls m_Progress is 50, so
    /// progress is 0.5: each ingredient layer sits at alpha 0.5 and allmix1 at 0.5.
    /// </summary>
    public void OnMoveGlassBar()
    {
        m_Progress += 0.2f;
        float progress = m_Progress / 100f;
        progress = Mathf.Clamp(progress, 0f, 1f);

        // The three ingredient layers fade out by the same amount that allmix1 fades in, so the
        // bowl reads as one mixture at full progress.
        SpriteRenderer sr = glassBowl.FindChild("Content/pureglycerin").GetComponent<SpriteRenderer>();
        Color c = sr.color;
        c.a = 1 - progress;
        sr.color = c;
        sr = glassBowl.FindChild("Content/aloeveragel").GetComponent<SpriteRenderer>();
        c = sr.color;
        c.a = 1 - progress;
        sr.color = c;
        sr = glassBowl.FindChild("Content/alcohol").GetComponent<SpriteRenderer>();
        c = sr.color;
        c.a = 1 - progress;
        sr.color = c;

        sr = glassBowl.FindChild("Content/allmix1").GetComponent<SpriteRenderer>();
        c = sr.color;
        c.a = progress;
        sr.color = c;

        _uiController.SetProgress(progress);

        // At 100, input is switched off first. The bar then rises to y 0.9 after 0.5 seconds,
        // slides off to x 5.5, is deactivated, and DropToPan starts.
        if (m_Progress >= 100)
        {
            glassBar.GetComponent<Collider2D>().enabled = false;
            glassBar.GetComponent<SpriteDrag>().enabled = false;
            glassBar.GetComponent<SpriteDragTool>().dragZone.enabled = false;
            glassBar.GetComponent<SpriteDragTool>().enabled = false;
            glassBowl.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            _uiController.HideProgressBarUI();
            glassBar.DOLocalMoveY(0.9f, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
            {
                glassBar.DOLocalMoveX(5.5f, 1f).SetEase(Ease.InOutCirc).OnComplete(() =>
                {
                    glassBar.gameObject.SetActive(false);
                    StartCoroutine(DropToPan());
                });;
            });
        }
    }

    /// <summary>
    /// The bowl shifts right to x 1.9 while the pan jumps in to x -1.32. Only after the jump does
    /// the bowl become draggable and the drag tip appear; the pan collider is enabled for the
    /// hover.
    /// </summary>
    IEnumerator DropToPan()
    {
        glassBowl.DOLocalMoveX(1.9f, 0.5f).SetEase(Ease.OutCirc);

        pan.gameObject.SetActive(true);
        pan.GetComponent<Collider2D>().enabled = true;

        Vector3 v = pan.localPosition;
        v.x = -1.32f;
        yield return pan.DOLocalJump(v, 1.2f, 1, 1f).WaitForCompletion();

        glassBowl.GetComponent<Collider2D>().enabled = true;
        glassBowl.GetComponent<SpriteDrag>().enabled = true;

        dragToPanTip.SetActive(true);
    }

    /// <summary>
    /// Dragging and both colliders are switched off before StartDrop, so the pour sequence starts
    /// from a fixed state and the bowl can't be dragged during it.
    /// </summary>
    public void OnHoverPan()
    {
        glassBowl.GetComponent<Collider2D>().enabled = false;
        glassBowl.GetComponent<SpriteDrag>().enabled = false;
        pan.GetComponent<Collider2D>().enabled = false;

        StartCoroutine(StartDrop());
    }

    /// <summary>
    /// Tilts the bowl 30 degrees and moves it to the pan position plus (2, 1). The pan's allmix
    /// then fades in over 3 seconds with particles and the pour loop. The bowl is righted and sent
    /// off to x 5.5, the pan recentres at x 0, and the shimmering icons are offered.
    /// </summary>
    IEnumerator StartDrop()
    {
        glassBowl.DOLocalRotate(new Vector3(0, 0, 30), 0.5f).SetDelay(0.2f).SetEase(Ease.InOutCirc);
        yield return glassBowl.DOLocalMove(pan.localPosition + new Vector3(2, 1.0f, 0), 0.5f).WaitForCompletion();

        Transform mix1 = glassBowl.FindChild("Content/allmix1");
        Transform mix2 = glassBowl.FindChild("Content/allmix2");
        // allmix2 stands in for allmix1 only while the bowl is tilted; the swap is undone after it
        // is rotated back.
        mix1.gameObject.SetActive(false);
        mix2.gameObject.SetActive(true);
        SpriteRenderer sr = pan.FindChild("allmix").GetComponent<SpriteRenderer>();
        AudioManager.Instance.PlayMusic("Tools/pourwater");
        ParticleSystem ps = glassBowl.FindChild("WaterDropParticle").GetComponent<ParticleSystem>();
        ps.Play();
        yield return sr.DOFade(1, 3).WaitForCompletion();
        AudioManager.Instance.StopMusicByPath("Tools/pourwater");
        ps.Stop();

        yield return glassBowl.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetDelay(0.75f).SetEase(Ease.OutCirc).WaitForCompletion();
        mix1.gameObject.SetActive(true);
        mix2.gameObject.SetActive(false);
        glassBowl.DOLocalMoveX(5.5f, 1f).SetEase(Ease.InOutCirc);
        yield return pan.DOLocalMoveX(0, 0.5f).SetEase(Ease.InOutCirc).SetDelay(0.75f).SetEase(Ease.OutCirc).WaitForCompletion();
        pan.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(0.5f);
        glassBowl.gameObject.SetActive(false);
        _uiController.ShowSecondIconBar(_uiController.shimmeringIcons);

        // The first child is lifted to y 1.5 and scaled to 1.3 for the shimmering stages;
        // OnMoveYaBar's last callback and ResetGame put it back to y 0 and scale 1.
        transform.GetChild(0).DOLocalMoveY(1.5f, 1f).SetEase(Ease.InOutCirc);
        transform.GetChild(0).DOScale(1.3f, 1f).SetEase(Ease.InOutCirc);
    }

    /// <summary>
    /// Takes a one-based index string. For "3" it loads shimmering-powder_3.png into shimmeringBox
    /// and yanying_3.png into the pan's Shimmering, and the animation later uses colour slot 2.
    /// Both loads run side by side, and the animation starts only if the box texture loaded.
    /// </summary>
    public void ShowShimmering(string i)
    {
        m_eyeshadowIdx = i;
        shimmeringBox.gameObject.SetActive(true);
        string url = "Module3/shimmering_bowl/shimmering-powder_" + i + ".png";
        StartCoroutine(LoadTexture(url, shimmeringBox, (loaded) =>
        {
            if (loaded) StartCoroutine(ShowShimmeringAnim(i));
        }));

        SpriteRenderer shimmer = pan.FindChild("Shimmering").GetComponent<SpriteRenderer>();
        SpriteRenderer shimmerDui = pan.FindChild("ShimmeringDui").GetComponent<SpriteRenderer>();
        url = "Module3/yanying_box/yanying_" + i + ".png";
        StartCoroutine(LoadTexture(url, shimmer, (loaded) =>
        {
            // The flag is ignored here, so ShimmeringDui copies Shimmering's sprite whether that
            // load succeeded or not.
            shimmerDui.sprite = shimmer.sprite;
        }));
    }

    /// <summary>
    /// Hides the second bar, tints the box particles and clears ShimmeringDui. The box then slides
    /// to 1.2 right of the pan and tips 90 degrees, and ShimmeringDui fades in over 0.5 seconds
    /// after 0.3. The box rights itself, leaves to x 5.5, and the back button and second bar
    /// return.
    /// </summary>
    IEnumerator ShowShimmeringAnim(string index)
    {
        GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
        _uiController.HideSecondBar(false);
        SpriteRenderer shimmer = pan.FindChild("Shimmering").GetComponent<SpriteRenderer>();
        SpriteRenderer shimmerDui = pan.FindChild("ShimmeringDui").GetComponent<SpriteRenderer>();
        ParticleSystem particle = shimmeringBox.GetComponentInChildren<ParticleSystem>();
        // The index must parse as an integer from 1 up to the number of shimmering colours;
        // int.Parse throws on other text, and any value outside that range is out of bounds for
        // the array.
        particle.startColor = (GameManager.Instance.shimmeringColors[int.Parse(index) - 1]);
        shimmerDui.color = new Color(1, 1, 1, 0);

        yield return shimmeringBox.transform.DOLocalMoveX(pan.localPosition.x + 1.2f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        yield return shimmeringBox.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        particle.Play();
        AudioManager.Instance.PlaySoundEffect("Tools/magic");

        yield return shimmerDui.DOFade(1, 0.5f).SetDelay(0.3f).WaitForCompletion();
        pan.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
        yield return shimmeringBox.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutCirc).WaitForCompletion();

        yield return shimmeringBox.transform.DOLocalMoveX(5.5f, 1f).SetEase(Ease.InOutCirc).WaitForCompletion();

        shimmeringBox.gameObject.SetActive(false);
        DiyEyeShadowManager.Instance.uiController.secondBarBackBtn.SetActive(true);
        DiyEyeShadowManager.Instance.uiController.ResumeSecondIconBar();
    }

    public void StartMixShimmer()
    {
        StartCoroutine(ShowStick());
    }

    /// <summary>
    /// After a 0.5 second pause it works like ShowGlassBar, but the stick enters at y -0.61 and
    /// drops 0.8.
    /// </summary>
    IEnumerator ShowStick()
    {
        yield return new WaitForSeconds(0.5f);
        m_Progress = 0;
        stickBar.localPosition = new Vector3(5.38f, -0.61f, 0);
        stickBar.gameObject.SetActive(true);
        stickBar.GetComponent<Collider2D>().enabled = false;
        _uiController.ShowProgressBarUI();
        yield return stickBar.DOLocalMoveX(0.68f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        AudioManager.Instance.PlaySoundEffect("Audio/17 - mixing mixing");
        yield return stickBar.DOLocalMoveY(stickBar.localPosition.y - 0.8f, 0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        stickBar.GetComponent<Collider2D>().enabled = true;
        stickBar.GetComponent<SpriteDrag>().enabled = true;
        stickBar.GetComponent<SpriteDragTool>().enabled = true;
        stickBar.GetComponent<SpriteDragTool>().dragZone.enabled = true;
        rotateTip.SetActive(true);
    }

    /// <summary>
    /// Uses the same 0.2 step as the glass bar, crossfading ShimmeringDui out and Shimmering in;
    /// when both are at alpha 0.5, m_Progress is 50.
    /// </summary>
    public void OnMoveStickBar()
    {
        m_Progress += 0.2f;
        float progress = m_Progress / 100f;
        progress = Mathf.Clamp(progress, 0f, 1f);

        SpriteRenderer sr = pan.FindChild("ShimmeringDui").GetComponent<SpriteRenderer>();
        Color c = sr.color;
        c.a = 1 - progress;
        sr.color = c;
        sr = pan.FindChild("Shimmering").GetComponent<SpriteRenderer>();
        c = sr.color;
        c.a = progress;
        sr.color = c;

        _uiController.SetProgress(progress);

        // On completion the stick exits like the glass bar, to y 0.5 and then x 5.5, and ShowYa
        // starts the last stage.
        if (m_Progress >= 100)
        {
            stickBar.GetComponent<Collider2D>().enabled = false;
            stickBar.GetComponent<SpriteDrag>().enabled = false;
            stickBar.GetComponent<SpriteDragTool>().enabled = false;
            stickBar.GetComponent<SpriteDragTool>().dragZone.enabled = false;
            pan.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            _uiController.HideProgressBarUI();
            stickBar.DOLocalMoveY(0.5f, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
            {
                stickBar.DOLocalMoveX(5.5f, 1f).SetEase(Ease.InOutCirc).OnComplete(() =>
                {
                    stickBar.gameObject.SetActive(false);
                    StartCoroutine(ShowYa());
                });;
            });
        }
    }

    /// <summary>
    /// Resets progress, slides yaBar in to x 0 and lowers it 0.4 before enabling the collider,
    /// SpriteDrag and the drag zone.
    /// </summary>
    IEnumerator ShowYa()
    {
        m_Progress = 0;
        yaBar.localPosition = new Vector3(5.38f, -0.85f, 0);
        yaBar.gameObject.SetActive(true);
        yaBar.GetComponent<Collider2D>().enabled = false;
        _uiController.ShowProgressBarUI();
        yield return yaBar.DOLocalMoveX(0f, 1f).SetEase(Ease.OutCirc).WaitForCompletion();
        yield return yaBar.DOLocalMoveY(yaBar.localPosition.y - 0.4f, 0.5f).SetEase(Ease.OutCirc).WaitForCompletion();
        yaBar.GetComponent<Collider2D>().enabled = true;
        yaBar.GetComponent<SpriteDrag>().enabled = true;
        yaBar.GetComponent<SpriteDragTool>().dragZone.enabled = true;
        rotateTip.SetActive(true);
    }

    /// <summary>
    /// Adds 0.5 per call, so 200 calls reach 100; this stage only moves the progress bar and fades
    /// no sprites.
    /// </summary>
    public void OnMoveYaBar()
    {
        m_Progress += 0.5f;
        float progress = m_Progress / 100f;
        progress = Mathf.Clamp(progress, 0f, 1f);

        _uiController.SetProgress(progress);

        if (m_Progress >= 100)
        {
            pan.FindChild("FinishParticle").GetComponent<ParticleSystem>().Play();
            yaBar.GetComponent<Collider2D>().enabled = false;
            yaBar.GetComponent<SpriteDrag>().enabled = false;
            yaBar.GetComponent<SpriteDragTool>().dragZone.enabled = false;
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            _uiController.HideProgressBarUI();
            // After leaving the screen it shows the finish button and returns the first child to y
            // 0 and scale 1, undoing the lift made in StartDrop.
            yaBar.DOLocalMoveY(0.4f, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
            {
                yaBar.DOLocalMoveX(5.5f, 1f).SetEase(Ease.InOutCirc).OnComplete(() =>
                {
                    yaBar.gameObject.SetActive(false);
                    _uiController.ShowFinishBtn();
                    transform.GetChild(0).DOLocalMoveY(0f, 1f).SetEase(Ease.InOutCirc);
                    transform.GetChild(0).DOScale(1.0f, 1f).SetEase(Ease.InOutCirc);
                });;
            });
        }
    }

    /// <summary>
    /// Reads the file under FileUtil.streamingAssetPath and replaces the renderer's sprite with a
    /// centred one at 100 pixels per unit. The callback gets true on success and false on error,
    /// and the request is always disposed.
    /// </summary>
    private IEnumerator LoadTexture(string url, SpriteRenderer sr, System.Action<bool> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // Only an unpacked sprite with a texture, such as one made by an earlier call here, is
            // destroyed along with its texture, so repeated loads into the same renderer release
            // the previous one.
            if (sr.sprite != null && !sr.sprite.packed && sr.sprite.texture != null)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D t2d = www.textureNonReadable;
                t2d.wrapMode = TextureWrapMode.Clamp;
                sr.sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
                if (callBack != null) callBack(true);
            }
            else
            {
                if (callBack != null) callBack(false);
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Puts the pan back at (-5.22, -2.4, 1), resets the first child, and makes Shimmering, the
    /// pan's allmix and allmix1 transparent. Bowl, pan and yaBar are set to scale 0.6. m_Progress
    /// and m_eyeshadowIdx are left as they are.
    /// </summary>
    public void ResetGame()
    {
        m_step = 0;
        pan.localPosition = new Vector3(-5.22f, -2.4f, 1f);
        transform.GetChild(0).localPosition = Vector3.zero;
        transform.GetChild(0).localScale = Vector3.one;
        SpriteRenderer shimmer = pan.FindChild("Shimmering").GetComponent<SpriteRenderer>();
        Color c = Color.white;
        c.a = 0;
        shimmer.color = c;
        SpriteRenderer m = pan.FindChild("allmix").GetComponent<SpriteRenderer>();
        c = m.color;
        c.a = 0;
        m.color = c;
        m = glassBowl.FindChild("Content/allmix1").GetComponent<SpriteRenderer>();
        c = m.color;
        c.a = 0;
        m.color = c;

        glassBowl.localScale = Vector3.one * 0.6f;
        pan.localScale = Vector3.one * 0.6f;
        yaBar.localScale = Vector3.one * 0.6f;
    }

    /// <summary>
    /// Inserts the chosen index at the front with no duplicate check, then drops the last entry if
    /// the list is longer than 8. A list of 8 grows to 9 and loses its oldest item, so at most 8
    /// are kept when starting from 8 or fewer.
    /// </summary>
    public void Save()
    {
        GameManager.Instance.diyEyeshadows.Insert(0,m_eyeshadowIdx);
        if (GameManager.Instance.diyEyeshadows.Count > 8)
        {
            GameManager.Instance.diyEyeshadows.RemoveAt(GameManager.Instance.diyEyeshadows.Count - 1);
        }
    }
}
