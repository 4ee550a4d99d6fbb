/*
 * Tests the map page and several shared components by stepping the host clock. BuildMap lines up
 * six level buttons, each with a collider, animator, unlock particle and material, under a
 * MapViewController that a MapPageManager drives. The map tests set PlayerPrefs "UnlockMapLevel"
 * and BasePageManager.sharedData before Enter, so the map reads them on start. The other tests
 * Load a scene with a small builder and then check popups, the tip, the block layer, dialog
 * events, step lists, default animations and the loading fade.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MapAndComponentTests : GameTest
{
    /// <summary>
    /// The material colour of a locked or not yet revealed level.
    /// </summary>
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1);

    /// <summary>
    /// Level button i sits at x = 2i - 5, so the six buttons run from -5 to 5 in steps of 2.
    /// </summary>
    static MapViewController BuildMap()
    {
        Scenes.BuildStage();
        MapViewController view = Scenes.Make<MapViewController>("Map", null, typeof(SpriteLayerInputManager));
        view.menuContainer = Scenes.Make("Menus", null, typeof(Animator)).transform;
        view.jasmine = Scenes.Make("Jasmine", null);
        Jasmine(view.jasmine.transform);
        view.flashLight = Scenes.Make("FlashLight", null).transform;
        view.menus = new Transform[6];
        view.menuMats = new Material[6];
        for (int i = 0; i < 6; i++)
        {
            view.menus[i] = Scenes.Make("Module" + (i + 1), view.menuContainer, typeof(BoxCollider2D), typeof(Animator)).transform;
            view.menus[i].localPosition = new Vector3(2 * i - 5, 0, 0);
            Scenes.Make("UnlockParticle", view.menus[i], typeof(ParticleSystem));
            view.menuMats[i] = new Material();
        }
        Scenes.Make<MapPageManager>("MapPageManager", null).viewController = view;
        return view;
    }

    /// <summary>
    /// A level counts as tappable while its collider is enabled.
    /// </summary>
    static bool Clickable(Transform menu) { return menu.GetComponent<Collider2D>().enabled; }

    /// <summary>
    /// Each level's button sets the next scene at once and disables every level button. It removes
    /// the menu container's animator, plays Click and adds a FlashLight clone. Loading starts
    /// between delay - 0.1 s and delay + 0.1 s; only level 2 waits 2 s.
    /// </summary>
    [Theory]
    [InlineData(1, "PhotoBoothDesign", 1.5f)]
    [InlineData(2, "PropDesign", 2f)]
    [InlineData(3, "EyeShadowDesign", 1.5f)]
    [InlineData(4, "Makeup", 1.5f)]
    [InlineData(5, "Dressup", 1.5f)]
    [InlineData(6, "PhotoPage", 1.5f)]
    public void MapLevelLoadsItsSceneThroughLoadingAndTurnsLevelsOff(int module, string scene, float delay)
    {
        PlayerPrefs.SetInt("UnlockMapLevel", 6);
        bool loaded = false;
        Host.RegisterScene(scene, () => loaded = true);
        MapViewController view = null;
        Enter("MapPage", () => view = BuildMap());
        // With levels unlocked the map records its entry with true; on the first visit from the
        // story page it records false.
        Assert.Equal(("dailycare1.0_map", true), ModuleManager.Instance.entered.Last());
        Assert.All(view.menuMats, m => Assert.Equal(Color.white, m.color));
        Transform btn = view.menus[module - 1];
        Press(btn);
        Assert.Equal(scene, Loading.current.nextScene);
        Assert.DoesNotContain(view.menus, Clickable);
        Assert.True(view.menuContainer.GetComponent<Animator>() == null);
        Assert.Equal("Click", btn.GetComponent<Animator>().currentState);
        Assert.NotNull(btn.Find("FlashLight(Clone)"));
        Host.Run(delay - 0.1f);
        Assert.False(loaded);
        Assert.True(Host.RunUntil(() => loaded, 0.2f));
    }

    /// <summary>
    /// With nothing unlocked and the visit coming from StoryPage, only level one is tappable and
    /// white, its particle is not played, and tapping locked level two starts no loading.
    /// </summary>
    [Fact]
    public void FirstVisitFromStoryShowsOnlyLevelOneAndAsksNoAd()
    {
        Load("StoryPage", () => { });
        MapViewController view = null;
        Enter("MapPage", () => view = BuildMap());
        Assert.Equal(("dailycare1.0_map", false), ModuleManager.Instance.entered.Last());
        Host.Run(0.2f);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(i == 0, Clickable(view.menus[i]));
            Assert.Equal(i == 0 ? Color.white : Grey, view.menuMats[i].color);
        }
        Assert.Equal(0, view.menus[0].GetComponentInChildren<ParticleSystem>().playCount);
        Assert.Equal("jasmine_standby_breath", view.jasmine.GetComponentInChildren<Animator>().currentState);
        Press(view.menus[1]);
        Assert.Null(Loading.current);
    }

    /// <summary>
    /// sharedData["UnlockedMap"] = 6 marks level 6 as just unlocked. It starts grey and ignores
    /// taps, then by 0.7 s turns white, plays its particle once with the congratulations clip, and
    /// only then loads PhotoPage. The map shows a single clone of the saved look, breathing.
    /// </summary>
    [Fact]
    public void JustUnlockedLevelFadesInWithItsParticleBeforeTakingTapsAndSavedJasmineStands()
    {
        PlayerPrefs.SetInt("UnlockMapLevel", 6);
        BasePageManager.sharedData["UnlockedMap"] = 6;
        GameObject saved = Jasmine(null).gameObject;
        saved.name = "jasmine";
        saved.SetActive(false);
        Object.DontDestroyOnLoad(saved);
        GameManager.Instance.savedJasmine = saved;
        Clip("UI/congratulations");
        MapViewController view = null;
        Enter("MapPage", () => view = BuildMap());
        Transform level6 = view.menus[5];
        Assert.False(Clickable(level6));
        Assert.Equal(Grey, view.menuMats[5].color);
        Assert.True(view.menus.Take(5).All(Clickable) && view.menuMats.Take(5).All(m => m.color == Color.white));
        Assert.Equal("jasmine(Clone)", view.jasmine.transform.GetChild(0).name);
        Assert.Equal(1, view.jasmine.transform.childCount);
        Assert.Equal("jasmine_standby_breath", view.jasmine.GetComponentInChildren<Animator>().currentState);
        Press(level6);
        Assert.Null(Loading.current);

        Host.Run(0.7f);
        Assert.Equal(Color.white, view.menuMats[5].color);
        Assert.Equal(1, level6.GetComponentInChildren<ParticleSystem>().playCount);
        Assert.Equal(new[] { "UI/congratulations" }, Played());
        Press(level6);
        Assert.Equal("PhotoPage", Loading.current.nextScene);
    }

    [Fact]
    public void RateUsShowsAfterAFinishedLevelOnlyOnce()
    {
        // LevelComplete is set on both visits, yet rate-us shows on the canvas only the first time
        // and leaves ShowRateUs at 1, which keeps it away on the second.
        for (int visit = 0; visit < 2; visit++)
        {
            BasePageManager.sharedData["LevelComplete"] = true;
            Enter("MapPage", () => BuildMap());
            Host.Run(0.1f);
            RateUsPopUp[] pops = Object.FindObjectsOfType<RateUsPopUp>();
            Assert.Equal(visit == 0 ? 1 : 0, pops.Length);
            Assert.True(visit > 0 || pops[0].transform.parent.name == "Canvas");
        }
        Assert.Equal(1, PlayerPrefs.GetInt("ShowRateUs"));
    }

    [Fact]
    public void BackToMapAsksAndLoadsTheMapOnlyOnYes()
    {
        // No closes the popup and leaves the map button usable with no loading started. Yes loads
        // MapPage directly, with no Loading object.
        PopUp<BackMapAlertPopController>("BackMapAlertPop", (pop, c) =>
        {
            Btn("Yes", c, pop.OnClickYES);
            Btn("No", c, pop.OnClickNO);
        });
        bool map = false;
        Host.RegisterScene("MapPage", () => map = true);
        MapButtonController btn = null;
        Load("Makeup", () =>
        {
            btn = Scenes.Make<MapButtonController>("BtnMap", Scenes.BuildStage(), typeof(Image), typeof(Button));
            btn.GetComponent<Button>().onClick.AddListener(btn.OnClickButton);
        });
        EventSystem.Click(btn.gameObject);
        Host.Run(0.5f);
        BackMapAlertPopController pop = Object.FindObjectOfType<BackMapAlertPopController>();
        Assert.Equal("Canvas", pop.transform.parent.name);
        Near(Vector3.one, pop.container.localScale);
        EventSystem.Click(GameObject.Find("No"));
        Host.Run(0.4f);
        Assert.True(pop == null && Loading.current == null && btn.enabled);

        EventSystem.Click(btn.gameObject);
        Host.Run(0.5f);
        EventSystem.Click(GameObject.Find("Yes"));
        Host.Run(0.2f);
        Assert.Null(Loading.current);
        Assert.True(Host.RunUntil(() => map, 0.3f));
    }

    [Fact]
    public void CameraButtonPlaysItsSoundAndCentresThePhotoPopUpOnTheCanvas()
    {
        Clip("UI/button_camera");
        // The prefab starts off centre at double scale, so the check shows the button resets the
        // popup to the canvas centre at unit scale.
        Host.RegisterPrefab("PhotoPopUp", () =>
        {
            GameObject prefab = Scenes.Make("PhotoPopUp", null, typeof(RectTransform));
            prefab.transform.localPosition = new Vector3(50, 80, 0);
            prefab.transform.localScale = Vector3.one * 2;
            return prefab;
        });
        CameraButtonController btn = null;
        Load("PhotoPage", () =>
        {
            btn = Scenes.Make<CameraButtonController>("BtnCamera", Scenes.BuildStage(), typeof(Image), typeof(Button));
            btn.GetComponent<Button>().onClick.AddListener(btn.OnClickButton);
        });
        EventSystem.Click(btn.gameObject);
        Transform pop = GameObject.Find("PhotoPopUp(Clone)").transform;
        Assert.Equal("Canvas", pop.parent.name);
        Near(Vector3.zero, pop.localPosition);
        Near(Vector3.one, pop.localScale);
        Assert.Equal(new[] { "UI/button_camera" }, Played());
    }

    [Fact]
    public void TipShowsItsTextCallsBackAfterClosingAndGoesAndBlockLayerGoesAfterItsDelay()
    {
        // The tip's callback runs only after its close finishes, between 0.2 s and 0.4 s after the
        // click, and the tip is destroyed by then.
        Load("EyeShadowDesign", () => Scenes.BuildStage());
        bool called = false;
        GameTipAlertPopController tip = GameTipAlertPopController.CreateAlert();
        tip.Show("Find the ingredients", () => called = true);
        Host.Run(0.5f);
        Assert.Equal("Find the ingredients", tip.word.text);
        Near(Vector3.one, tip.container.localScale);
        EventSystem.Click(GameObject.Find("Close"));
        Host.Run(0.2f);
        Assert.False(called);
        Host.Run(0.2f);
        Assert.True(called && tip == null);

        // Remove(0.5f) keeps the layer for its delay: it is still there at 0.4 s and gone by 0.6
        // s.
        BlockLayer.Show();
        Host.Step();
        BlockLayer old = Object.FindObjectOfType<BlockLayer>();
        BlockLayer.Remove(0.5f);
        Host.Run(0.4f);
        Assert.True(old);
        // One shown before the delay ends stays, and goes on the next Remove.
        BlockLayer.Show();
        Host.Step();
        Host.Run(0.2f);
        Assert.False(old);
        Assert.NotNull(Object.FindObjectOfType<BlockLayer>());
        BlockLayer.Remove();
        Host.Step();
        Assert.Null(Object.FindObjectOfType<BlockLayer>());
    }

    [Fact]
    public void DialogAnimationEventsShowWordsPlayClipsAndShrinkTheBubble()
    {
        AudioClip[] clips = { Clip("Hello"), Clip("Bye"), Clip("Hum") };
        DialogText dialog = null;
        DialogAnimController anim = null;
        Load("Makeup", () =>
        {
            dialog = Scenes.Make<DialogText>("Dialog", null);
            dialog.words = new[] { "Hello!", "Bye!" };
            dialog.textDialog = Scenes.Make("Bubble", dialog.transform).transform;
            dialog.textDialog.localScale = Vector3.one * 0.8f;
            dialog.textMesh = Scenes.Make<TextMesh>("Text", dialog.textDialog);
            dialog.GetComponent<AnimationAudios>().clips = clips;
            dialog.GetComponent<AnimationAudios>().playIndex = 2;
            anim = Scenes.Make<DialogAnimController>("armature", dialog.transform);
        });
        // Keyed to start on a clip with no words, it plays that clip at once and the bubble stays hidden.
        Near(Vector3.zero, dialog.textDialog.localScale);
        AudioSource source = dialog.GetComponent<AudioSource>();
        Assert.True(source.clip == clips[2] && source.isPlaying);
        // Each OnAudio(i) shows words[i], plays clips[i] and grows the bubble back to the 0.8
        // scale it was built with. OnAnimationOver shrinks the bubble to zero again.
        for (int i = 0; i < 2; i++)
        {
            anim.OnAudio(i);
            Host.Run(0.4f);
            Assert.Equal(dialog.words[i], dialog.textMesh.text);
            Assert.True(source.clip == clips[i] && source.isPlaying);
            Near(Vector3.one * 0.8f, dialog.textDialog.localScale);
        }
        anim.OnAnimationOver();
        Host.Run(0.4f);
        Near(Vector3.zero, dialog.textDialog.localScale);
    }

    /// <summary>
    /// The first tap lands while the hand is still growing and is ignored; once it is at full
    /// scale, the next tap destroys the hint within a step.
    /// </summary>
    [Fact]
    public void GestureHintIgnoresTapsWhileGrowingThenGoesOnTheFirstTap()
    {
        GestureAnim gesture = null;
        Load("Makeup", () =>
        {
            gesture = Scenes.Make<GestureAnim>("Gesture", Scenes.BuildStage());
            gesture.mask = Scenes.Make<Image>("Mask", gesture.transform);
            gesture.container = Scenes.Make("Hand", gesture.transform).transform;
        });
        EventSystem.Click(gesture.mask.gameObject);
        Host.Run(0.5f);
        Assert.True(gesture != null);
        Near(Vector3.one, gesture.container.localScale);
        EventSystem.Click(gesture.mask.gameObject);
        Host.Step();
        Assert.True(gesture == null);
    }

    /// <summary>
    /// Step 1 is the active one when built, so stepIndex starts at 1. NextStep past the last step
    /// wraps to 0 only with isRecycle, otherwise it stays at 2. PrevStep stops at 0, and IsOver is
    /// true only on the last step.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StepCollectMovesBetweenStepsShowingOnlyTheCurrentOne(bool recycle)
    {
        StepCollect steps = null;
        Load("Makeup", () =>
        {
            steps = Scenes.Make<StepCollect>("Steps", null);
            steps.isRecycle = recycle;
            steps.steps = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                steps.steps[i] = Scenes.Make("Step" + i, steps.transform);
                steps.steps[i].SetActive(i == 1);
            }
        });
        void Only(int i)
        {
            Assert.Equal(i, steps.stepIndex);
            Assert.Equal(new[] { steps.steps[i] }, steps.steps.Where(s => s.activeSelf));
            Assert.Same(steps.steps[i], steps.active);
            Assert.Equal(i == 2, steps.IsOver());
        }
        Only(1);
        steps.NextStep();
        Only(2);
        steps.NextStep();
        Only(recycle ? 0 : 2);
        steps.SetStep(1);
        Only(1);
        steps.PrevStep();
        Only(0);
        steps.PrevStep();
        Only(0);
    }

    /// <summary>
    /// On load, the child animator plays the state named by defaultAnim.
    /// </summary>
    [Fact]
    public void AnimatorDefaultAnimPlaysItsState()
    {
        Animator animator = null;
        Load("Makeup", () =>
        {
            AnimatorDefaultAnim anim = Scenes.Make<AnimatorDefaultAnim>("Npc", null);
            anim.defaultAnim = "idle";
            animator = Scenes.Make<Animator>("armature", anim.transform);
        });
        Assert.Equal("idle", animator.currentState);
    }

    /// <summary>
    /// The fade starts at alpha 0, reaches alpha 1 when the next scene loads, and goes back to 0
    /// before destroying itself. The handlers are added after Load returns and still get the start
    /// event, so loading starts later than that.
    /// </summary>
    [Fact]
    public void SceneLoadingFadeCoversLoadsUncoversRaisesItsEventsAndGoes()
    {
        List<string> events = new List<string>();
        bool next = false;
        Host.RegisterScene("Next", () => next = true);
        SceneLoadingFade fade = null;
        Load("Makeup", () =>
        {
            Scenes.Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            fade = Scenes.Make<SceneLoadingFade>("Fade", null, typeof(CanvasGroup));
            fade.group = fade.GetComponent<CanvasGroup>();
            fade.nextScene = "Next";
            fade.delay = 0.2f;
        });
        CanvasGroup group = fade.group;
        fade.OnLoadStart += () => events.Add("start " + group.alpha);
        fade.OnLoading += () => events.Add("loading " + group.alpha);
        fade.OnLoadEnd += () => events.Add("end " + group.alpha);
        Assert.True(Host.RunUntil(() => next, 1));
        Assert.Equal(new[] { "start 0", "loading 1" }, events);
        Assert.True(fade != null);
        Assert.True(Host.RunUntil(() => fade == null, 1));
        Assert.Equal(new[] { "start 0", "loading 1", "end 0" }, events);
    }
}
