/*
 * Drives the home page, the story comic and the quit and rate-us pop-ups frame by frame, and
 * checks what the scripts leave behind. Each test builds its scene with a builder given to Load or
 * Enter, then advances time with Host.Run, Step or RunUntil. It checks positions, animator states,
 * played clip names, and host records such as opened URLs and the quit flag. Enter goes through
 * the Loading prefab, so Loading.current and its nextScene show which scene a page asked for next;
 * Load skips it. Escape holds the key for one frame and releases it on the next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HomeStoryMapTests : GameTest
{
    static void Escape()
    {
        Host.SetKey(KeyCode.Escape, true);
        Host.Step();
        Host.SetKey(KeyCode.Escape, false);
        Host.Step();
    }

    [Fact]
    public void HomeIntroShowsEverythingThenPlayLoadsStory()
    {
        // Registering the title clip under its Resources path lets its playback be checked by name
        // through Played().
        Clip("InGame/Title");
        bool story = false;
        // The story scene's builder only records that it ran, so the test can tell exactly when
        // the Play button's load reaches it.
        Host.RegisterScene("StoryPage", () => story = true);
        HomePageManager home = null;
        Enter("HomePage", () => home = Scenes.BuildHome());
        HomePageUIController ui = home.uiController;
        // The armature's first material carries the fade: alpha 0 right after entering, 1 once the
        // intro has run.
        Material jasmine = home.jasmine.GetComponentInChildren<Bone2D.Armature>().materials[0];
        Assert.Equal(0, jasmine.color.a);
        Assert.False(ui.btnPlay.gameObject.activeSelf);
        // The home module is the latest entry in ModuleManager's list, with its flag true.
        Assert.Equal(("dailycare1.0_home", true), ModuleManager.Instance.entered.Last());

        // 3.5 s covers the whole intro: fade in, both characters at their rest x, logo shown,
        // title clip played and the side buttons slid back to zero.
        Host.Run(3.5f);
        Assert.Equal(1, jasmine.color.a);
        Assert.Equal("jasmine_home", home.jasmine.GetComponentInChildren<Animator>().currentState);
        Assert.Equal(-1.5f, home.nick.localPosition.x, 3);
        Assert.Equal(1.33f, home.dora.localPosition.x, 3);
        Assert.Equal("LogoShow", ui.logo.GetComponentInChildren<Animator>().currentState);
        // The logo's y is checked within a range of 0 to 10, not at an exact value.
        Assert.InRange(ui.logo.anchoredPosition.y, 0, 10);
        Assert.Equal(new[] { "InGame/Title" }, Played());
        foreach (RectTransform side in new[] { ui.btnShop, ui.btnSound, ui.btnPrivacy, ui.btnRateus })
        {
            Near(Vector3.zero, side.anchoredPosition);
        }
        Assert.True(ui.btnPlay.gameObject.activeSelf);
        Near(Vector3.one, ui.btnPlay.localScale);

        // A click squashes the logo: after 0.2 s it is wider than 1.06 and flatter than 0.94, and
        // 0.4 s later it is back at scale one.
        EventSystem.Click(ui.logo.gameObject);
        Host.Run(0.2f);
        Assert.True(ui.logo.localScale.x > 1.06f && ui.logo.localScale.y < 0.94f);
        Host.Run(0.4f);
        Near(Vector3.one, ui.logo.localScale);

        // One frame after the click the Play button takes no more input: its controller is
        // disabled, the Button is not interactable, and its touch-scale and tween components are
        // gone.
        EventSystem.Click(ui.btnPlay.gameObject);
        Host.Step();
        Assert.False(ui.btnPlay.GetComponent<HomePagePlayButtonController>().enabled);
        Assert.False(ui.btnPlay.GetComponent<Button>().interactable);
        Assert.True(ui.btnPlay.GetComponent<UITouchScale>() == null && ui.btnPlay.GetComponentInChildren<DG.Tweening.DOTweenAnimation>() == null);
        // The inner ButtonPlay graphic reaches scale zero within 1.1 s, and the story scene has
        // not been built yet; it comes within a further 0.2 s.
        Host.Run(1.1f);
        Near(Vector3.zero, ui.btnPlay.Find("ButtonPlay").localScale);
        Assert.False(story);
        Assert.True(Host.RunUntil(() => story, 0.2f));
        // Loading.current still holds the Loading screen that carried the load, aimed at
        // StoryPage.
        Assert.Equal("StoryPage", Loading.current.nextScene);
    }

    [Fact]
    public void SoundToggleRestoresWithoutSavingAndSavesEachChange()
    {
        // Deleting the prefs file first lets File.Exists show whether the page writes prefs while
        // it starts.
        File.Delete(Host.PlayerPrefsPath);
        // With audio stored as 0, the toggle still starts on, no clip plays and no prefs file is
        // written while the page restores it.
        PlayerPrefs.SetInt("audio", 0);
        Clip("UI/button_common");
        HomePageManager home = null;
        Load("HomePage", () => home = Scenes.BuildHome());
        Toggle toggle = home.uiController.btnAudio.GetComponent<Toggle>();
        Assert.True(toggle.isOn);
        Assert.Empty(Played());
        Assert.False(File.Exists(Host.PlayerPrefsPath));

        // Each click changes the stored value and the listener volume together and writes the file
        // at once, as a tab-separated audio line: first 1, then 0.
        EventSystem.Click(toggle.gameObject);
        Assert.Equal((1, 1f), (PlayerPrefs.GetInt("audio"), AudioListener.volume));
        Assert.Contains("audio\t1", File.ReadAllText(Host.PlayerPrefsPath));
        EventSystem.Click(toggle.gameObject);
        Assert.Equal((0, 0f), (PlayerPrefs.GetInt("audio"), AudioListener.volume));
        Assert.Contains("audio\t0", File.ReadAllText(Host.PlayerPrefsPath));
        // Two clicks give two button sounds; the restore at load played none.
        Assert.Equal(2, Played().Length);
    }

    [Fact]
    public void EscapeOpensOneQuitPromptNoClosesItYesQuitsAfterClosing()
    {
        Load("HomePage", () => Scenes.BuildHome());
        Escape();
        ConfirmPopUpController pop = ConfirmPopUpController.instance;
        Assert.Equal("Are you sure you want to quit this game?", pop.txtInfo.text);
        // A second Escape while the prompt is up adds no second pop-up.
        Escape();
        Assert.Single(Object.FindObjectsOfType<ConfirmPopUpController>());
        // 0.5 s lets the pop-up finish opening before No; 0.5 s after No it is destroyed, so
        // Unity's null check on pop is true.
        Host.Run(0.5f);
        EventSystem.Click(GameObject.Find("No"));
        Host.Run(0.5f);
        Assert.True(pop == null);

        Escape();
        Host.Run(0.5f);
        // Yes closes the pop-up before quitting: quit has not been called after 0.2 s but has
        // after 0.4 s.
        EventSystem.Click(GameObject.Find("Yes"));
        Host.Run(0.2f);
        Assert.False(Host.QuitCalled);
        Host.Run(0.2f);
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void EscapeWhileTheLoadingScreenIsUpOpensNoPrompt()
    {
        HomePageManager home = null;
        Host.RegisterScene("HomePage", () => home = Scenes.BuildHome());
        // Loading2 is the prefab the launch scene loads home through; here the home scene gets
        // built while that screen is still up.
        Object.Instantiate(Resources.Load<Loading>("Loading2")).nextScene = "HomePage";
        Host.RunUntil(() => home != null, 1);
        // Escape pressed while Loading.current is set opens no prompt; once the loading screen is
        // gone, the same key opens one.
        Host.SetKey(KeyCode.Escape, true);
        Host.Step();
        Assert.True(Loading.current != null && ConfirmPopUpController.instance == null);
        Host.SetKey(KeyCode.Escape, false);
        Host.RunUntil(() => Loading.current == null, 1);
        Escape();
        Assert.True(ConfirmPopUpController.instance != null);
    }

    [Fact]
    public void RateUsOpensOnTheCanvasAndRatesThenPrivacyOpensItsPage()
    {
        HomePageManager home = null;
        Load("HomePage", () => home = Scenes.BuildHome());
        EventSystem.Click(home.uiController.btnRateus.gameObject);
        RateUsPopUp pop = Object.FindObjectOfType<RateUsPopUp>();
        // The rate-us pop-up is parented to the object named Canvas.
        Assert.Equal("Canvas", pop.transform.parent.name);
        // After 0.5 s its container has grown to scale one.
        Host.Run(0.5f);
        Near(Vector3.one, pop.container.localScale);
        // Rate opens the store URL and closes the pop-up within 0.4 s; privacy then opens its
        // page, and OpenedUrls keeps both in that order.
        EventSystem.Click(GameObject.Find("Rate"));
        Host.Run(0.4f);
        Assert.True(pop == null);
        EventSystem.Click(home.uiController.btnPrivacy.gameObject);
        Assert.Equal(new[] { RateUsPopUp.STORE_URL, "http://www.studio.example/privacy/" }, Host.OpenedUrls);
    }

    /// <summary>
    /// Builds the story scene: a stage, the view with Jasmine's figure, the skip button on the
    /// canvas, four comic panels resting at (i, 1, 0), the hidden dialogue bubble, the clips, and
    /// the page manager holding the view.
    /// </summary>
    static StoryViewController BuildStory()
    {
        Transform canvas = Scenes.BuildStage();
        StoryViewController view = Scenes.Make<StoryViewController>("StoryView", null);
        view.jasmine = Figure("Jasmine", null);
        view.btnSkip = Btn("BtnSkip", canvas, view.OnSkip).transform;
        Transform[] comics = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            comics[i] = Scenes.Make("Comic" + i, null).transform;
            comics[i].localPosition = new Vector3(i, 1, 0);
            // Comic/1 to Comic/4 are registered with the panels; Comic/5, which no panel takes, is
            // registered after the loop.
            Clip("Comic/" + (i + 1));
        }
        Clip("Comic/5");
        view.comic1 = comics[0];
        view.comic2 = comics[1];
        view.comic3 = comics[2];
        view.comic4 = comics[3];
        view.dialogTex = Bubble("Dialog", null);
        view.story1 = Clip("Story1");
        view.story2 = Clip("Story2");
        Scenes.Make<StoryPageManager>("StoryPageManager", null).viewController = view;
        return view;
    }

    [Fact]
    public void StorySlidesInTheComicJasmineSpeaksThenMapLoads()
    {
        bool map = false;
        Host.RegisterScene("MapPage", () => map = true);
        StoryViewController view = null;
        Enter("StoryPage", () => view = BuildStory());
        // The story module is entered with its flag false, unlike home.
        Assert.Equal(("dailycare1.0_core_story_comic", false), ModuleManager.Instance.entered.Last());
        // After 10 s all four panels have slid in to their rest positions, each playing its own
        // clip in order.
        Host.Run(10);
        for (int i = 0; i < 4; i++)
        {
            Near(new Vector3(i, 1, 0), GameObject.Find("Comic" + i).transform.localPosition);
        }
        Assert.Equal(new[] { "Comic/1", "Comic/2", "Comic/3", "Comic/4" }, Played());

        Animator jasmine = view.jasmine.GetComponentInChildren<Animator>();
        TextMesh text = view.dialogTex.GetComponentInChildren<TextMesh>(true);
        // 5.1 s later the first line and its animator state are shown; 2.75 s after that, the
        // second line and state, by which time Comic/5 and both story clips have followed the
        // panel clips.
        Host.Run(5.1f);
        Assert.Equal(("Tonight will \nbe unforgettable.", "jasmine_comic_tonightwillbe"), (text.text, jasmine.currentState));
        Host.Run(2.75f);
        Assert.Equal(("Time to \nstart preparation.", "jasmine_comic_timetostart"), (text.text, jasmine.currentState));
        Assert.Equal(new[] { "Comic/5", "Story1", "Story2" }, Played().Skip(4));
        Assert.False(map);
        // The map load comes within 3.2 s of the second line.
        Assert.True(Host.RunUntil(() => map, 3.2f));
        Assert.Equal("MapPage", Loading.current.nextScene);
    }

    [Fact]
    public void SkipLoadsTheMapOnceAndStopsPendingComicSounds()
    {
        bool map = false;
        Host.RegisterScene("MapPage", () => map = true);
        StoryViewController view = null;
        Clip("UI/button_common");
        Enter("StoryPage", () => view = BuildStory());
        // After 2 s only Comic/1 has played.
        Host.Run(2);
        // Skip is clicked twice in a row: the map loads within 0.2 s, and even 15 s later there is
        // a single Loading screen, one button sound and no further comic clip.
        EventSystem.Click(view.btnSkip.gameObject);
        EventSystem.Click(view.btnSkip.gameObject);
        Assert.True(Host.RunUntil(() => map, 0.2f));
        Host.Run(15);
        Assert.Single(Object.FindObjectsOfType<Loading>());
        Assert.Equal(new[] { "Comic/1", "UI/button_common" }, Played());
    }
}
