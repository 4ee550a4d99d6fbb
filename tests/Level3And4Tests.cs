/*
 * Drives level 3 (the timed ingredient hunt, then eyeshadow mixing) and level 4 (makeup) through
 * simulated time and input, in scenes that BuildEyeShadow and BuildMakeup assemble in code and
 * that Enter opens. StartHunt and OpenMakeup play each page's opening dialogue and return its
 * manager, ready for a test's player steps. Tap, Answer and Resume advance time before they click
 * and assert that the click was handled. The Looks table drives both sides of level 4: BuildMakeup
 * wires one category bar per row by reflection, and the makeup tests pick and cancel through the
 * same rows. GameManager.Instance and PlayerPrefs carry state from one step to the next, such as
 * saved shimmers, the unlocked map level and the saved Jasmine.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level 3 (find the ingredients, mix the eyeshadow) and level 4 (makeup), each from its page
/// manager's Start through the Loading removal, the dialogue and the player's steps.
/// </summary>
public class Level3And4Tests : GameTest
{
    // Makeup items: UI bar field (and category button name), pick and cancel methods as the scene
    // wires them, the BodyPart renderer that shows the item, and its picture under Module4/.
    static readonly string[][] Looks =
    {
        new[] { "blushIcons", "ChangeBlusher", "CancelBlusher", "blush", "blusher/blusher_1" },
        new[] { "eyeBrowIcons", "ChangeEyebrow", null, "browR", "brow/brow_r_1" },
        new[] { "eyelinerIcons", "ChangeEyeliner", "CancelEyeliner", "eyeliner", "eyeliners/eyeliners_1" },
        new[] { "earringsIcons", "ChangeEarrings", "CancelEarrings", "earringR", "earrings/earrings_l_1" },
        new[] { "eyeshadowIcons", "ChangeEyeshadow", null, "eyeshadow_c", "eyeshadow/norm_c/eyeshadow_c_1" },
        new[] { "diyEyeshadowIcons", null, null, "eyeShadow", "eyeshadow/DIY/eyeshadow_DIY_1" },
        new[] { "eyelashIcons", "ChangeEyelash", null, "eyelash", "eyelash/eyelash_1" },
        new[] { "hairIcons", "ChangeHair", "CancelHair", "hair_back", "hair/h_1" },
        new[] { "headwearIcons", "ChangeHeadwear", "CancelHeadwear", "headwear", "headwear/headwear_1" },
        new[] { "nectlaceIcons", "ChangeNecklace", "CancelNecklace", "necklace", "necklace/necklace_1" },
        new[] { "lipsticIcons", "ChangeMouth", null, "mouth_top_2", "mouth/1/1u" },
    };

    /// <summary>
    /// A full hunt: one find is timed and checked alone, then the other five finish the round, and
    /// the page switches from the hunt to the mixing view.
    /// </summary>
    [Fact]
    public void FindingTheSixIngredientsInTimeWinsAndOpensTheMixingView()
    {
        // The clip is registered under its path so that AudioSource.allPlayed can later show it by
        // name.
        Host.RegisterAsset("Audio/8 - Great", AudioClip.Create("8 - Great", 1, 1, 1, false));
        DiyEyeShadowManager m = StartHunt();
        HiddViewController h = m.hiddViewController;
        DiyEyeShadowUIController ui = m.uiController;
        // Ending the countdown animation at once is what starts the round's timer.
        CountDown().OnAnimationOver();
        Host.Run(1);
        // The clock starts at "30" (StartHunt checks this), so one second of running time reads
        // "29".
        Assert.Equal("29", ui.timeText.text);

        Transform[] items = Items(h);
        Press(items[0]);
        Host.Run(1.2f);
        Assert.Equal(Vector3.zero, items[0].localScale);
        Assert.False(items[0].GetComponent<Collider2D>().enabled);
        Assert.True(h.hiddIcons.Find(items[0].name + "/OK").gameObject.activeSelf);
        // Progress is found items over six, so one find gives 1/6 ≈ 0.1667, compared to four
        // decimals.
        Assert.Equal(1 / 6f, ui.progressBar.progress, 4);

        // The other five are pressed in the same frame, so a single 1.2 s run completes all of
        // them.
        foreach (Transform t in items.Skip(1))
        {
            Press(t);
        }
        Host.Run(1.2f);
        Assert.Equal(1, ui.progressBar.progress, 4);
        Assert.False(h.isRunningGame);
        Assert.Contains(AudioSource.allPlayed, c => c.name == "8 - Great");
        // Together with the next line, this brackets when the mixing view appears: not within 1.9
        // s of the win, but within another 1.5 s.
        Host.Run(1.9f);
        Assert.False(m.diyViewController.gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => m.diyViewController.gameObject.activeSelf, 1.5f));
        Host.Step();
        // Unity's bool conversion is false for a destroyed object, so this checks that the hunt
        // view is gone one frame after the switch.
        Assert.False(h);
    }

    [Fact]
    public void MixingPoursStirsPoursToThePanPicksAShimmerPressesAndSavesIt()
    {
        // Eight saved shimmers fill the list, so saving at Finish shows the cap: the new id goes
        // to the front and the last one ("9") drops.
        GameManager.Instance.diyEyeshadows.AddRange(new[] { "1", "2", "4", "5", "6", "7", "8", "9" });
        DiyEyeShadowManager m = StartHunt();
        DiyEyeShadowViewController v = m.diyViewController;
        DiyEyeShadowUIController ui = m.uiController;
        CountDown().OnAnimationOver();
        foreach (Transform t in Items(m.hiddViewController))
        {
            Press(t);
        }

        // The three liquids, in icon order: each icon is tappable once the bar is back in.
        GraphicRaycaster firstBar = ui.firstIconBar.GetComponent<GraphicRaycaster>();
        // The liquids are poured in icon order, and each icon's Tip shows before it can be
        // clicked. The button's enabled flag set by the builder allows only the first at the
        // start.
        for (int i = 0; i < 3; i++)
        {
            Transform icon = ui.firstContent.GetChild(i);
            // Each icon waits for its Tip and for the bar's raycaster to be back on, with up to 12
            // s for each pour's animation.
            Assert.True(Host.RunUntil(() => icon.Find("Tip").gameObject.activeSelf && firstBar.enabled, 12));
            Assert.True(EventSystem.Click(icon.gameObject));
        }
        // After three pours the glass bar's collider comes on and the view's step reads 3.
        Assert.True(Host.RunUntil(() => Ready(v.glassBar), 15));
        Assert.Equal(3, v.step);
        Assert.All(ui.firstContent.Cast<Transform>(), t => Assert.True(t.Find("OK").gameObject.activeSelf));

        // Stirring swaps the bowl contents: the mix sprite becomes opaque and the alcohol sprite
        // clears.
        Stir(v.glassBar);
        Transform content = v.glassBowl.Find("Content");
        Assert.Equal(1, content.Find("allmix1").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0, content.Find("alcohol").GetComponent<SpriteRenderer>().color.a);

        // Drag the bowl over the pan: it pours, then the shimmer bar opens.
        Assert.True(Host.RunUntil(() => Ready(v.glassBowl), 5));
        // A 20-move drag from the bowl's screen position to the pan's; the bowl's SpriteDrag is
        // off right after the drop, so it can't be dragged again.
        EventSystem.Drag(v.glassBowl.gameObject, Px(v.glassBowl), Px(v.pan), 20);
        Assert.False(v.glassBowl.GetComponent<SpriteDrag>().enabled);
        GraphicRaycaster secondBar = ui.secondIconBar.GetComponent<GraphicRaycaster>();
        // The shimmer icons are moved under the second bar's content, and the bar takes clicks
        // again once its raycaster is on.
        Assert.True(Host.RunUntil(() => ui.shimmeringIcons.parent == ui.secondContent && secondBar.enabled, 10));

        ParticleSystem powder = v.shimmeringBox.GetComponentInChildren<ParticleSystem>(true);
        // Index 2 is "Shimmer3", which calls ShowShimmering("3"); the powder colour must match
        // shimmeringColors[2], and "3" is the id saved at Finish.
        Assert.True(EventSystem.Click(ui.shimmeringIcons.GetChild(2).gameObject));
        Host.Step();
        Assert.Equal((Color)GameManager.Instance.shimmeringColors[2], powder.startColor);
        Assert.True(v.pan.Find("ShimmeringDui").GetComponent<SpriteRenderer>().sprite);
        // The back button, wired in BuildEyeShadow, first hides the second bar and then calls
        // StartMixShimmer.
        Assert.True(Host.RunUntil(() => ui.secondBarBackBtn.activeSelf && secondBar.enabled, 6));
        Assert.True(EventSystem.Click(ui.secondBarBackBtn));

        // Stick and then ya bar: each becomes ready only after the step before it, and the ya bar
        // hides once its stirring is done.
        Assert.True(Host.RunUntil(() => Ready(v.stickBar), 3));
        Stir(v.stickBar);
        Assert.Equal(1, v.pan.Find("Shimmering").GetComponent<SpriteRenderer>().color.a);
        Assert.True(Host.RunUntil(() => Ready(v.yaBar), 5));
        Stir(v.yaBar);
        Assert.True(Host.RunUntil(() => !v.yaBar.gameObject.activeSelf, 3));

        // Finish: the shimmer is saved first (eight at most), the map opens level 4, and Yes plays again.
        Host.Run(0.6f);
        Assert.True(EventSystem.Click(ui.buttonFinish.gameObject));
        // Worked example: with {1,2,4,5,6,7,8,9} saved, adding "3" gives {3,1,2,4,5,6,7,8}.
        Assert.Equal(new[] { "3", "1", "2", "4", "5", "6", "7", "8" }, GameManager.Instance.diyEyeshadows);
        // Level 4 is unlocked both in PlayerPrefs and in the shared data that the map reads.
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.Equal(4, BasePageManager.sharedData["UnlockedMap"]);
        // Yes resets the mixing page: progress, the toggle, every OK mark, the second liquid's
        // button and the view's step all go back to where they started, and the first Tip shows
        // again.
        Assert.Equal("The designed eyeshadow is saved. Do you wanna design another one?", Answer("Yes"));
        Host.Run(1.2f);
        Assert.Equal(0, ui.progressBar.progress);
        Assert.False(ui.shimmeringIcons.GetChild(2).GetComponent<Toggle>().isOn);
        Assert.All(ui.firstContent.Cast<Transform>(), t => Assert.False(t.Find("OK").gameObject.activeSelf));
        Assert.False(ui.firstContent.GetChild(1).GetComponent<Button>().enabled);
        Assert.True(Host.RunUntil(() => ui.firstContent.GetChild(0).Find("Tip").gameObject.activeSelf, 3));
        Assert.Equal(0, v.step);
    }

    /// <summary>
    /// Time out: five finds, then the clock runs past 30 s before the sixth, which then doesn't
    /// win.
    /// </summary>
    [Fact]
    public void TimeOutAsksToRetryYesRestartsTheRoundAndNoLeavesForTheMap()
    {
        DiyEyeShadowManager m = StartHunt();
        HiddViewController h = m.hiddViewController;
        CountDown().OnAnimationOver();
        Transform[] items = Items(h);
        foreach (Transform t in items.Take(5))
        {
            Press(t);
        }
        // 29.2 s is still just inside the round, so no pop-up exists yet.
        Host.Run(29.2f);
        Assert.Null(ConfirmPopUpController.instance);
        // The last find lands after the time is up: the round stays lost.
        Press(items[5]);
        // The sixth press comes after the deadline; the retry pop-up shows within a second and the
        // round stays stopped.
        Assert.True(Host.RunUntil(() => ConfirmPopUpController.instance, 1));
        Assert.False(h.isRunningGame);
        // Four more seconds leave both the hunt view and the pop-up in place, so a lost round
        // waits for an answer.
        Host.Run(4);
        Assert.True(h && ConfirmPopUpController.instance);

        // Yes: items, marks, progress and time are back, and a new countdown starts the round.
        Assert.Equal("You failed to find all the resources, would you like to try again?", Answer("Yes"));
        Assert.True(Host.RunUntil(() => CountDown(), 1));
        Host.Run(0.2f);
        // The items are restored to the builder's 0.8 scale with their colliders on, matching how
        // BuildEyeShadow made them.
        Assert.All(items, t => Assert.True(t.localScale == Vector3.one * 0.8f && t.GetComponent<Collider2D>().enabled));
        Assert.All(h.hiddIcons.Cast<Transform>(), t => Assert.False(t.Find("OK").gameObject.activeSelf));
        Assert.Equal(0, m.uiController.progressBar.progress);
        Assert.Equal("30", m.uiController.timeText.text);
        CountDown().OnAnimationOver();
        Press(items[0]);
        Host.Run(1.2f);
        Assert.Equal(1 / 6f, m.uiController.progressBar.progress, 4);

        // No: the next time out goes to the map through Loading.
        Assert.True(Host.RunUntil(() => ConfirmPopUpController.instance, 30));
        Answer("No");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 2));
    }

    /// <summary>
    /// Pausing before the countdown ends and pausing during the round both go through the pause
    /// pop-up and its own countdown.
    /// </summary>
    [Fact]
    public void PauseDuringTheCountdownShowsPausePopUpWhoseCountdownStartsThenResumesTheRound()
    {
        DiyEyeShadowManager m = StartHunt();
        Text time = m.uiController.timeText;
        Host.Pause(true);
        // Resume ends the pop-up's countdown, which is enough to start the round that the first
        // countdown would have started.
        Resume(m);
        Assert.True(m.hiddViewController.isRunningGame);
        Host.Run(2);
        Assert.Equal("28", time.text);

        // A pause in the round holds the timer; the pop-up's countdown resumes it where it was.
        Host.Pause(true);
        // Three paused seconds leave the clock at "28"; after resuming, one second brings it to
        // "27".
        Host.Run(3);
        Assert.Equal("28", time.text);
        Resume(m);
        Host.Run(1);
        Assert.Equal("27", time.text);
    }

    /// <summary>
    /// Saved shimmers appear as DIY icons, a locked eyelash tool is bought, and every row of Looks
    /// is picked (and cancelled where it can be) before the look is saved.
    /// </summary>
    [Fact]
    public void MakeupPutsEachItemOnJasmineAndFinishKeepsHerLookForTheMap()
    {
        // Ids "1" and "5" become icons Item1 and Item5, copied from the template, and the bar's
        // height is checked at 240.
        GameManager.Instance.diyEyeshadows.AddRange(new[] { "1", "5" });
        MakeupManager m = OpenMakeup();
        MakeupUIController ui = m.uiController;
        Assert.Equal(new[] { "Item1", "Item5" }, ui.diyEyeshadowIcons.Cast<Transform>().Select(t => t.name));
        Assert.Equal(240, ui.diyEyeshadowIcons.sizeDelta.y);
        // A full-version purchase from a locked eyelash tool unlocks it on the open page.
        Tap(ui.firstIconBar.Find("eyelashIcons"));
        Transform locked = ui.eyelashIcons.Find("Locked");
        // Tapping the locked tool opens the purchase pop-up; after 1.3 s its first button is
        // tapped and the full-version purchase is simulated as a success.
        Tap(locked);
        Host.Run(1.3f);
        Tap(GameObject.Find("/Canvas/IapPopUp(Clone)/Container/P1/Btn1").transform);
        PluginManager.Instance.SimulatePurchaseSuccess(UnlockManager.full_version);
        Host.Step();
        // One frame later the tool's lockImg child is gone, without reloading the page.
        Assert.Null(locked.Find("lockImg"));
        Tap(ui.secondIconBar.Find("Back"));

        foreach (string[] look in Looks)
        {
            SpriteRenderer sr = Pick(m, look);
            // hairIndex is "1" only right after the hair pick; the hair row's Cancel puts it back
            // to "0" before the next row.
            Assert.Equal(look[1] == "ChangeHair" ? "1" : "0", GameManager.Instance.hairIndex);
            // Rows with a cancel method have a Cancel icon, and cancelling clears the part's
            // sprite. Rows without one keep their item, which is why eyelash and DIY eyeshadow
            // survive into the saved look.
            if (look[2] != null)
            {
                Tap(Category(m, look).Find("Cancel"));
                Assert.False(sr.sprite);
            }
            Tap(ui.secondIconBar.Find("Back"));
        }
        Assert.Equal("0", GameManager.Instance.hairIndex);
        // With the hair cancelled, the BodyPart's otherHair renderer is on.
        Assert.True(m.viewController.jamsime.GetComponentInChildren<BodyPart>().otherHair.enabled);

        Tap(ui.buttonFinish);
        // Finish unlocks map level 5 and leaves for the map. The saved Jasmine stays alive but
        // inactive, carrying the pictures that were not cancelled.
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockMapLevel"));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 2));
        GameObject saved = GameManager.Instance.savedJasmine;
        Assert.True(saved && !saved.activeSelf);
        Assert.Equal("Module4/eyelash/eyelash_1.png", saved.GetComponent<BodyPart>().eyelash.sprite.texture.name);
        Assert.Equal("Module4/eyeshadow/DIY/eyeshadow_DIY_1.png", saved.GetComponent<BodyPart>().eyeShadow.sprite.texture.name);
    }

    /// <summary>
    /// The look saved on one visit is what Jasmine wears on the next, and a new pick or a new item
    /// must not disturb that saved copy.
    /// </summary>
    [Fact]
    public void MakeupOnASecondVisitStartsFromTheSavedLookAndTakesNewItems()
    {
        MakeupManager m = OpenMakeup();
        Pick(m, Looks[6]);
        Tap(m.uiController.buttonFinish);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 2));

        m = OpenMakeup();
        BodyPart part = m.viewController.jamsime.GetComponentInChildren<BodyPart>();
        Assert.Equal("Module4/eyelash/eyelash_1.png", part.eyelash.sprite.texture.name);
        // A new pick over what she wears leaves the saved look its picture.
        Sprite lash = GameManager.Instance.savedJasmine.GetComponent<BodyPart>().eyelash.sprite;
        // Picking the same eyelash again must leave the saved Jasmine's sprite alive, checked
        // through Unity's bool conversion.
        Pick(m, Looks[6]);
        Assert.True(lash);
        Tap(m.uiController.secondIconBar.Find("Back"));
        Pick(m, Looks[0]);
        Tap(m.uiController.buttonFinish);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 2));
        BodyPart saved = GameManager.Instance.savedJasmine.GetComponent<BodyPart>();
        // The final save holds the new blusher as well as the eyelash carried over from the first
        // visit.
        Assert.Equal("Module4/blusher/blusher_1.png", saved.blush.sprite.texture.name);
        Assert.Equal("Module4/eyelash/eyelash_1.png", saved.eyelash.sprite.texture.name);
    }

    // Level 3 up to the countdown: dialogue, then the tip pop-up closed by the player.
    static DiyEyeShadowManager StartHunt()
    {
        RegisterPopUps();
        Enter(UnlockManager.Level3, BuildEyeShadow);
        DiyEyeShadowManager m = DiyEyeShadowManager.Instance;
        Assert.Equal("dailycare1.0_core_diy_eyeshadow", ModuleManager.Instance.entered.Last().name);
        Host.Run(2);
        Assert.Equal("Humm...let's see,\nwhat do I need.", m.dialogController.GetComponentInChildren<TextMesh>().text);
        // After 2 s of dialogue the tip pop-up shows within 5 s. The countdown exists only after
        // the player closes the tip, so a test gets it ready to end.
        Assert.True(Host.RunUntil(() => GameTipAlertPopController.instance, 5));
        Assert.Equal("Find all the DIY resources ASAP!", GameTipAlertPopController.instance.word.text);
        Assert.Null(CountDown());
        Tap(GameTipAlertPopController.instance.container.Find("Close"));
        Assert.True(Host.RunUntil(() => CountDown(), 1));
        Assert.Equal("30", m.uiController.timeText.text);
        return m;
    }

    // Taps the pause pop-up's button (the countdown in view is gone) and ends the new countdown.
    static void Resume(DiyEyeShadowManager m)
    {
        // One frame lets the pause take effect; the countdown that was in view is gone by then.
        Host.Step();
        Assert.Null(CountDown());
        // The pause pop-up made by RegisterPopUps holds a single Button, so the first Button found
        // under it is the resume button.
        Assert.True(EventSystem.Click(m.uiController.transform.Find("PausePopUp(Clone)").GetComponentInChildren<Button>().gameObject));
        Host.Step();
        CountDown().OnAnimationOver();
    }

    /// <summary>
    /// FindObjectOfType returns null when no countdown exists, so callers use the result both as
    /// the object and as a condition.
    /// </summary>
    static DialogAnimController CountDown() { return UnityEngine.Object.FindObjectOfType<DialogAnimController>(); }

    static string Answer(string button)
    {
        // The pop-up is held in a local, so its text can still be read after the click whatever
        // happens to the static instance.
        ConfirmPopUpController pop = ConfirmPopUpController.instance;
        Host.Run(0.5f);
        Assert.True(EventSystem.Click(pop.container.Find(button).gameObject));
        Host.Run(0.4f);
        return pop.txtInfo.text;
    }

    static Transform[] Items(HiddViewController h)
    {
        // Under the hunt view only the six items built in BuildEyeShadow have colliders, so this
        // yields Find0 to Find5 in child order.
        return h.GetComponentsInChildren<Collider2D>().Select(c => c.transform).ToArray();
    }

    /// <summary>
    /// isActiveAndEnabled is true only when the collider is enabled and its object is active in the
    /// hierarchy, so hidden tools count as not ready.
    /// </summary>
    static bool Ready(Transform tool) { return tool.GetComponent<Collider2D>().isActiveAndEnabled; }

    // Stirs until the tool is done (500 moves of 0.2 leave float progress just under 100, so one more).
    static void Stir(Transform tool)
    {
        // A 100-pixel drag to the right, split into 520 moves; afterwards the tool must have
        // turned itself off.
        EventSystem.Drag(tool.gameObject, Px(tool), Px(tool) + new Vector2(100, 0), 520);
        Assert.False(Ready(tool));
    }

    static void Tap(Component c)
    {
        // 0.6 s of running time comes before each tap, and the click must be handled or the test
        // fails.
        Host.Run(0.6f);
        Assert.True(EventSystem.Click(c.gameObject));
    }

    static MakeupManager OpenMakeup()
    {
        Enter(UnlockManager.Level4, BuildMakeup);
        MakeupManager m = MakeupManager.Instance;
        Assert.Equal("dailycare1.0_core_makeup", ModuleManager.Instance.entered.Last().name);
        // Jasmine is hidden on entry, shows within 5 s after the 2 s dialogue, and starts in her
        // standby animation.
        Assert.False(m.viewController.jamsime.gameObject.activeSelf);
        Host.Run(2);
        Assert.Equal("Excited~~~\nTime to try\nmy glitter\neye shadow on~", m.dialogController.GetComponentInChildren<TextMesh>().text);
        Assert.True(Host.RunUntil(() => m.viewController.jamsime.gameObject.activeSelf, 5));
        Assert.Equal("jasmine_standby_breath_2", m.viewController.jamsime.GetComponentInChildren<Animator>().currentState);
        return m;
    }

    static Transform Category(MakeupManager m, string[] look)
    {
        // Reads the bar that BuildMakeup stored in the MakeupUIController field named by the row's
        // first column.
        return (Transform)typeof(MakeupUIController).GetField(look[0]).GetValue(m.uiController);
    }

    // Opens the item's category and picks its first item; returns the part that shows it.
    static SpriteRenderer Pick(MakeupManager m, string[] look)
    {
        Tap(m.uiController.firstIconBar.Find(look[0]));
        Tap(Category(m, look).Find("Item1"));
        Host.Step();
        BodyPart part = m.viewController.jamsime.GetComponentInChildren<BodyPart>();
        // The renderer is found by the BodyPart field named in column 3; for the first row the
        // expected texture is "Module4/blusher/blusher_1.png".
        SpriteRenderer sr = (SpriteRenderer)typeof(BodyPart).GetField(look[3]).GetValue(part);
        Assert.Equal("Module4/" + look[4] + ".png", sr.sprite.texture.name);
        return sr;
    }

    static SpriteRenderer Sr(string name, Transform parent) { return Scenes.Make<SpriteRenderer>(name, parent); }

    /// <summary>
    /// Deactivates the object and returns the same transform, so building and hiding fit in one
    /// expression.
    /// </summary>
    static Transform Hidden(Transform t)
    {
        t.gameObject.SetActive(false);
        return t;
    }

    static void RegisterPopUps()
    {
        // The countdown prefab is a bare RectTransform holding a DialogAnimController, found later
        // through FindObjectOfType.
        Host.RegisterPrefab("CountDown", () => Scenes.Make("CountDown", null, typeof(RectTransform), typeof(DialogAnimController)));
        // Builds a Button under a "PausePopUp" rect and returns that rect's object as the prefab
        // root, so the root holds exactly one Button.
        Host.RegisterPrefab("PausePopUp", () => Scenes.Make("Button", Rect("PausePopUp", null), typeof(Image), typeof(Button)).transform.parent.gameObject);
    }

    static void BuildEyeShadow()
    {
        Transform canvas = Scenes.BuildStage();
        DiyEyeShadowManager m = Scenes.Make<DiyEyeShadowManager>("Manager", null);
        m.mask = Scenes.Make<Image>("Mask", canvas);
        DiyEyeShadowDialogController d = m.dialogController = Scenes.Make<DiyEyeShadowDialogController>("Dialog", null);
        d.mask = m.mask;
        d.jasmine = Figure("Jasmine", d.transform);
        d.dialog = Bubble("Bubble", d.transform);

        DiyEyeShadowUIController ui = m.uiController = Scenes.Make<DiyEyeShadowUIController>("UI", canvas, typeof(RectTransform));
        ui.buttonFinish = Btn("Finish", canvas, ui.OnClickFinish);
        ui.gameTime = Rect("GameTime", canvas);
        ui.timeText = Scenes.Make<Text>("Time", ui.gameTime);
        ui.progressBar = Scenes.Make<ProgressBar>("Progress", canvas, typeof(RectTransform));
        ui.progressBar.fill = Rect("Fill", ui.progressBar.transform);
        Scenes.Make("Particle", ui.progressBar.transform, typeof(ParticleSystem));
        ui.bottomBar = Rect("BottomBar", canvas);
        ui.firstIconBar = Bar("FirstBar", canvas);
        ui.firstContent = Rect("Content", ui.firstIconBar);
        ui.secondIconBar = Bar("SecondBar", canvas);
        ui.secondContent = Rect("Content", ui.secondIconBar);
        ui.shimmeringIcons = Rect("Shimmering", ui.transform);

        // The hunt: six items to find, each with its icon and OK mark in the bottom bar.
        HiddViewController h = m.hiddViewController = Scenes.Make<HiddViewController>("Hidd", null, typeof(SpriteLayerInputManager));
        h.hiddIcons = Rect("Icons", ui.bottomBar);
        for (int i = 0; i < 6; i++)
        {
            Transform item = Scenes.Make("Find" + i, h.transform, typeof(SpriteRenderer), typeof(BoxCollider2D)).transform;
            item.localPosition = new Vector3(i * 1.5f - 4, 1, 0);
            item.localScale = Vector3.one * 0.8f;
            Hidden(Scenes.Make("OK", Rect(item.name, h.hiddIcons), typeof(Image)).transform);
        }

        // The mixing view: bowls, tools and pan on one stage (its first child).
        DiyEyeShadowViewController v = m.diyViewController = Scenes.Make<DiyEyeShadowViewController>("Diy", null);
        Transform stage = Scenes.Make("Stage", v.transform).transform;
        // The glass bowl starts with its collider off, so it can't be dragged until the view turns
        // the collider on.
        v.glassBowl = Scenes.Make("GlassBowl", stage, typeof(BoxCollider2D), typeof(SpriteDrag), typeof(SpriteCollisionTriggerTool)).transform;
        v.glassBowl.localScale = Vector3.one * 0.6f;
        v.glassBowl.GetComponent<Collider2D>().enabled = false;
        Sr("glassbowl_shadow", v.glassBowl);
        Transform content = Scenes.Make("Content", v.glassBowl).transform;
        foreach (string n in new[] { "pureglycerin", "aloeveragel", "alcohol", "allmix1", "allmix2" })
        {
            Sr(n, content);
        }
        Scenes.Make("FinishParticle", v.glassBowl, typeof(ParticleSystem));
        Scenes.Make("WaterDropParticle", v.glassBowl, typeof(ParticleSystem));
        // One hidden bowl per liquid, each with a particle system and a "_g" child, in the same
        // order as the three liquid icons.
        Transform[] bowls = new[] { "pureglycerin", "aloevera", "alcohol" }.Select(n =>
        {
            Transform bowl = Scenes.Make(n + "Bowl", stage, typeof(ParticleSystem)).transform;
            Scenes.Make(n + "_g", bowl);
            return Hidden(bowl);
        }).ToArray();
        v.pureglycerinBowl = bowls[0];
        v.aloeveraBowl = bowls[1];
        v.alcoholBowl = bowls[2];

        v.pan = Scenes.Make("Pan", stage, typeof(BoxCollider2D)).transform;
        v.pan.localPosition = new Vector3(-5.22f, -2.4f, 1);
        v.pan.localScale = Vector3.one * 0.6f;
        foreach (string n in new[] { "allmix", "Shimmering", "ShimmeringDui" })
        {
            Sr(n, v.pan);
        }
        Scenes.Make("FinishParticle", v.pan, typeof(ParticleSystem));
        Hidden(v.pan);
        // Dropping the bowl on the pan's collider reaches the view through OnHover, which calls
        // OnHoverPan.
        SpriteCollisionTriggerTool pour = v.glassBowl.GetComponent<SpriteCollisionTriggerTool>();
        pour.targets.Add(v.pan.GetComponent<Collider2D>());
        pour.OnHover.AddListener(v.OnHoverPan);

        // One disabled 8×8 zone is shared by all three tools; moves inside it go to
        // OnMoveGlassBar, OnMoveStickBar or OnMoveYaBar by index.
        BoxCollider2D zone = Scenes.Make<BoxCollider2D>("MixZone", stage);
        zone.size = Vector2.one * 8;
        zone.enabled = false;
        UnityAction[] moves = { v.OnMoveGlassBar, v.OnMoveStickBar, v.OnMoveYaBar };
        Transform[] tools = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            SpriteDragTool tool = Scenes.Make<SpriteDragTool>("Tool" + i, stage, typeof(BoxCollider2D), typeof(SpriteDrag));
            tool.dragZone = zone;
            tool.OnDragInZone.AddListener(moves[i]);
            tools[i] = Hidden(tool.transform);
        }
        v.glassBar = tools[0];
        v.stickBar = tools[1];
        v.yaBar = tools[2];
        v.shimmeringBox = Sr("ShimmeringBox", stage);
        Scenes.Make("Powder", v.shimmeringBox.transform, typeof(ParticleSystem));
        Hidden(v.shimmeringBox.transform);
        v.rotateTip = Hidden(Scenes.Make("RotateTip", stage).transform).gameObject;
        v.dragToPanTip = Hidden(Scenes.Make("DragToPanTip", stage).transform).gameObject;

        // Icon bars: the three liquids (only the first unlocked), the shimmers and the back button.
        UnityAction[] pours = { v.ShowPureglycerin, v.ShowAloevera, v.ShowAlcoholBowl };
        for (int i = 0; i < 3; i++)
        {
            Button b = Btn("Liquid" + i, ui.firstContent, pours[i]);
            // Only the first liquid's button is enabled; Tip and OK start hidden, while Bg and
            // Icon are shown.
            b.enabled = i == 0;
            foreach (string n in new[] { "Bg", "Icon", "Tip", "OK" })
            {
                Scenes.Make(n, b.transform, typeof(Image)).SetActive(n == "Bg" || n == "Icon");
            }
        }
        for (int i = 1; i <= 12; i++)
        {
            // s is a fresh local on each pass. The for loop's i is one variable shared by every
            // lambda, so capturing i would hand each icon the value left after the loop.
            string s = i.ToString();
            Icon("Shimmer" + s, ui.shimmeringIcons, () => v.ShowShimmering(s));
        }
        // Listeners run in the order added, so the bar hides before the shimmer mixing starts.
        Button back = Btn("Back", ui.secondIconBar, () => ui.HideSecondBar(false));
        back.onClick.AddListener(v.StartMixShimmer);
        ui.secondBarBackBtn = Hidden(back.transform).gameObject;
    }

    static void BuildMakeup()
    {
        Transform canvas = Scenes.BuildStage();
        MakeupManager m = Scenes.Make<MakeupManager>("Manager", null);
        MakeupDialogController d = m.dialogController = Scenes.Make<MakeupDialogController>("Dialog", null);
        d.mask = Scenes.Make<Image>("Mask", canvas);
        d.jasmine = Figure("Jasmine", d.transform);
        d.dialog = Bubble("Bubble", d.transform);

        MakeupViewController v = m.viewController = Scenes.Make<MakeupViewController>("View", null);
        Fill(v, n => Scenes.Make<ParticleSystem>(n, v.transform));
        v.jamsime = Scenes.Make("Jasmine", v.transform).transform;
        Jasmine(v.jamsime);

        MakeupUIController ui = m.uiController = Scenes.Make<MakeupUIController>("UI", canvas, typeof(RectTransform));
        ui.buttonFinish = Btn("Finish", canvas, ui.OnClickFinish);
        ui.firstIconBar = Bar("FirstBar", canvas);
        ui.secondIconBar = Bar("SecondBar", canvas);
        ui.secondContent = Rect("Content", ui.secondIconBar);
        Btn("Back", ui.secondIconBar, ui.HideSecondBar);
        ui.diyEyeshadowTemplate = Rect("Template", ui.transform);
        // Twelve hidden template icons, Item1 to Item12, from which the UI copies one for each
        // saved shimmer id.
        for (int i = 1; i <= 12; i++)
        {
            Hidden(Icon("Item" + i, ui.diyEyeshadowTemplate, null).transform);
        }
        // Each category: its button in the first bar, and its bar with the item and the cancel.
        foreach (string[] look in Looks)
        {
            // One ToggleGroup bar per row, stored by reflection in the controller field of the
            // same name; the first-bar button captures its own bar, which is declared inside the
            // loop.
            RectTransform bar = Rect(look[0], ui.transform, typeof(ToggleGroup));
            typeof(MakeupUIController).GetField(look[0]).SetValue(ui, bar);
            Btn(look[0], ui.firstIconBar, () => ui.ShowSecondIconBar(bar));
            if (look[1] != null)
            {
                // Binds the view method named in column 1 as Action<string>, and Item1 calls it
                // with "1". CreateDelegate throws if no method with that name and signature
                // exists.
                var pick = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), v, look[1]);
                Icon("Item1", bar, () => pick("1"));
            }
            if (look[2] != null)
            {
                // The Cancel icon is bound directly to the view's parameterless cancel method
                // named in column 2.
                Icon("Cancel", bar, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), v, look[2]));
            }
        }
        // The locked eyelash tool is marked for in-app purchase, which is what the first makeup
        // test taps to open the purchase pop-up.
        ToolIconButton locked = Icon("Locked", ui.eyelashIcons, null);
        locked.id = "Locked";
        locked.lockType = ToolIconButton.LockType.Iap;
    }
}
