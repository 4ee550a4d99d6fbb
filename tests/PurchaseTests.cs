/*
 * Drives the shop pop-up, the unlock manager and locked photo-booth tools through clicks and timed
 * frames, then checks the store requests, PlayerPrefs keys, unlock events and lock images that
 * result. The helpers build a stage or the booth page with three locked tools and one plain one,
 * then open its first tool set. Purchases, restores and finished videos only happen when a test
 * calls the PluginManager Simulate* methods. Time-based unlocks are checked against Now() in
 * minutes, with 1439 still inside a day and 1440 outside it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Lock = ToolIconButton.LockType;

/// <summary>
/// The shop pop-up, restore, the unlock event on an open page, locked tools and UnlockManager's rules,
/// all on the unpaid store stand-in; only the tests' own Simulate* calls pay.
/// </summary>
public class PurchaseTests : GameTest
{
    /// <summary>
    /// The two lock sprites are separate objects, so Assert.Same on a lock image tells which lock a
    /// tool shows.
    /// </summary>
    readonly Sprite iapSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
    readonly Sprite adSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);

    /// <summary>
    /// Gives the VideoAlert pop-up a setup that hooks BtnWatch and BtnClose to the alert's
    /// handlers; the taps on VideoAlert(Clone)/Container/BtnWatch depend on these names.
    /// </summary>
    public PurchaseTests()
    {
        PopUp<VideoAlert>("VideoAlert", (alert, c) =>
        {
            Btn("BtnWatch", c, alert.OnClickWatch);
            Btn("BtnClose", c, alert.OnClickClose);
        });
    }

    // The photo booth page: its intro dialog, the icon bars, and locked tools in sets 1 and 2.
    PhotoBoothDesignUIController BuildBooth(string videoId)
    {
        Transform canvas = Scenes.BuildStage();
        PhotoBoothDesignUIController ui = Scenes.Make<PhotoBoothDesignUIController>("UI", canvas, typeof(RectTransform));
        ui.firstIconBar = Bar("FirstIconBar", canvas);
        ui.secondIconBar = Bar("SecondIconBar", canvas);
        ui.secondContent = Rect("Content", ui.secondIconBar);
        ui.bottomBarLeft = Rect("BottomBarLeft", canvas);
        ui.bottomBarRight = Rect("BottomBarRight", canvas);
        // Sets pb1Icons through pb6Icons by name with reflection. GetField without binding flags
        // finds only public instance fields, so a missing or non-public field returns null and
        // SetValue throws.
        for (int i = 1; i <= 6; i++)
        {
            typeof(PhotoBoothDesignUIController).GetField("pb" + i + "Icons").SetValue(ui, Rect("Pb" + i, ui.transform));
        }
        // Set 1 gets an IAP-locked, a video-locked and an unlocked tool, and set 2 gets one
        // IAP-locked tool. The purchase test uses this to show that unlocking reaches tools in a
        // set that is not shown.
        Locked(ui.pb1Icons, "Iap1", Lock.Iap, true);
        // This overrides the id that Locked copied from the name, so OpenBooth("") can build a
        // video tool with no id while the default keeps the key "Video1".
        Locked(ui.pb1Icons, "Video1", Lock.Video, true).id = videoId;
        Locked(ui.pb1Icons, "Plain1", Lock.None, false);
        Locked(ui.pb2Icons, "Iap2", Lock.Iap, true);

        PhotoBoothDesignDialogController dialog = Scenes.Make<PhotoBoothDesignDialogController>("Dialog", canvas);
        dialog.mask = Scenes.Make<Image>("Mask", dialog.transform);
        dialog.jasmine = Figure("Jasmine", null);
        dialog.dialog = Bubble("Bubble", null);
        PhotoBoothDesignManager page = Scenes.Make<PhotoBoothDesignManager>("PhotoBoothDesignManager", null);
        page.uiController = ui;
        page.dialogController = dialog;
        return ui;
    }

    /// <summary>
    /// The id is set to the GameObject name, so the PlayerPrefs key of a tool's unlock stamp
    /// matches what Tool() finds. Both unlock sprites are set on every tool, so the sprite on
    /// lockImg shows which lock type is in force.
    /// </summary>
    ToolIconButton Locked(Transform bar, string name, Lock type, bool toggle)
    {
        ToolIconButton icon = Icon(name, bar, null, toggle);
        icon.id = name;
        icon.lockType = type;
        icon.iapUnlockSprite = iapSprite;
        icon.adUnlockSprite = adSprite;
        return icon;
    }

    // Opens the page and, as a tap on the first bar does, its first tool set. The intro dialog
    // ends 7.5 s after the loading screen goes and starts the designer, which is not built here.
    PhotoBoothDesignUIController OpenBooth(string videoId = "Video1")
    {
        PhotoBoothDesignUIController ui = null;
        Enter("PhotoBoothDesign", () => ui = BuildBooth(videoId), 2);
        // The page's first tool set is shown, and 0.6 s of frames pass before the tests look at
        // the tools.
        ui.ShowSecondIconBar(ui.pb1Icons);
        Host.Run(0.6f);
        return ui;
    }

    static ToolIconButton Tool(Transform bar, string name) { return bar.Find(name).GetComponent<ToolIconButton>(); }

    static Image LockImg(ToolIconButton t)
    {
        // This returns null when the tool has no lockImg child, which is how the tests tell that a
        // tool is unlocked.
        Transform l = t.transform.Find("lockImg");
        return l ? l.GetComponent<Image>() : null;
    }

    static bool Interactable(ToolIconButton t) { return t.GetComponent<Toggle>().interactable; }

    /// <summary>
    /// The test fails if EventSystem.Click returns false. All paths are taken relative to the root
    /// Canvas.
    /// </summary>
    static void Tap(string path) { Assert.True(EventSystem.Click(GameObject.Find("/Canvas/" + path))); }

    /// <summary>
    /// Ticks are 100 ns, so multiplying by 1e-7 gives seconds and dividing by 60 gives minutes. A
    /// stamp of Now() - 1440 is therefore one full day old.
    /// </summary>
    static int Now() { return (int)(DateTime.Now.Ticks * 0.0000001f / 60); }

    // The pop-up opened on a bare stage, as the shop button opens it.
    static void OpenShop()
    {
        Host.Build(() => Scenes.BuildStage());
        UnityEngine.Object.Instantiate(Resources.Load<Transform>("IapPopUp")).SetParent(GameObject.Find("/Canvas").transform);
        // The test waits the same 1.3 s it gives the pop-up after the shop button opens it.
        Host.Run(1.3f);
    }

    [Fact]
    public void ShopBuysThroughTheStoreBehindTheBlockLayerAndClosesOnce()
    {
        // A clip named "close" lets the check below count how often the close sound played.
        Host.RegisterAsset("UI/pop_up_close", AudioClip.Create("close", 4410, 1, 44100, false));
        HomePageManager home = null;
        Enter("HomePage", () => home = Scenes.BuildHome(), 2);
        int unlocks = 0;
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, () => unlocks++);
        PluginManager store = PluginManager.Instance;

        EventSystem.Click(home.uiController.btnShop.gameObject);
        Host.Run(1.3f);
        Tap("IapPopUp(Clone)/Container/P1/Btn1");
        // One tap sends exactly one request, for the full version.
        Assert.Equal(new[] { UnlockManager.full_version }, store.purchaseRequests);
        // The store answers unpaid next frame; the block layer stays 2 s more.
        Host.Run(1.9f);
        // The block layer is still present at 1.9 s and gone by 2.1 s.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BlockLayer>());
        Host.Run(0.2f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BlockLayer>());
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());

        // Restore sends a single request but unlocks nothing until the store reports items.
        Tap("IapPopUp(Clone)/Container/BtnRestore");
        Host.Run(2.2f);
        Assert.Equal(1, store.restoreRequests);
        Assert.False(UnlockManager.instance.GetUnlockAllContent());
        Assert.Equal(0, unlocks);

        Tap("IapPopUp(Clone)/Container/P2/Btn2");
        Assert.Equal(UnlockManager.all_content, store.purchaseRequests[1]);
        // Buying all content sets its key to 1 and raises one unlock event, but it does not grant
        // the full version.
        store.SimulatePurchaseSuccess(UnlockManager.all_content);
        Assert.Equal(1, PlayerPrefs.GetInt(UnlockManager.all_content));
        Assert.Equal((1, false), (unlocks, UnlockManager.instance.GetUnlockFullVersion()));
        // The full version is reported twice, yet its key stays 1 and the event count rises by
        // only one, to 2. The purchase also removes ads.
        store.SimulatePurchaseSuccess(UnlockManager.full_version);
        store.SimulatePurchaseSuccess(UnlockManager.full_version);
        Assert.Equal(1, PlayerPrefs.GetInt(UnlockManager.full_version));
        Assert.True(store.IsAdRemovedByIAP);
        Assert.Equal(2, unlocks);

        // Taps while it closes are ignored.
        Tap("IapPopUp(Clone)/Container/BtnClose");
        // Only one close sound plays, and the later Btn1 tap opens no alert.
        Tap("IapPopUp(Clone)/Container/BtnClose");
        Tap("IapPopUp(Clone)/Container/P1/Btn1");
        Assert.Single(AudioSource.allPlayed.FindAll(c => c.name == "close"));
        Assert.Empty(store.internalSDk.alerts);
        Host.Run(0.8f);
        Assert.Null(GameObject.Find("/Canvas/IapPopUp(Clone)"));
    }

    [Fact]
    public void PurchaseFromALockedToolUnlocksEveryToolOfTheOpenPage()
    {
        PhotoBoothDesignUIController ui = OpenBooth();
        // Opening set 2 parks set 1, locks and all, inactive.
        ui.ShowSecondIconBar(ui.pb2Icons);
        Host.Run(0.6f);
        // The tools come from both sets, and the first set is inactive at this point.
        ToolIconButton[] tools = { Tool(ui.pb1Icons, "Iap1"), Tool(ui.pb1Icons, "Video1"), Tool(ui.pb2Icons, "Iap2") };
        Assert.False(tools[0].gameObject.activeInHierarchy);
        Assert.All(tools, t => Assert.True(LockImg(t) && !Interactable(t)));

        EventSystem.Click(tools[2].gameObject);
        Host.Run(1.3f);
        Tap("IapPopUp(Clone)/Container/P1/Btn1");
        // One frame after the full-version purchase, all three tools lose their locks, including
        // those in the inactive set.
        PluginManager.Instance.SimulatePurchaseSuccess(UnlockManager.full_version);
        Host.Step();
        Assert.All(tools, t => Assert.True(!LockImg(t) && Interactable(t)));
    }

    [Fact]
    public void LockedToolOpensShopOrVideoAndAWatchedVideoUnlocksItForADay()
    {
        // With the network reported as available, a video-locked tool offers the video alert
        // instead of the shop.
        PluginManager.netAvailable = true;
        PhotoBoothDesignUIController ui = OpenBooth();
        ToolIconButton iap = Tool(ui.pb1Icons, "Iap1"), video = Tool(ui.pb1Icons, "Video1"), plain = Tool(ui.pb1Icons, "Plain1");
        Assert.Same(iapSprite, LockImg(iap).sprite);
        Assert.Same(adSprite, LockImg(video).sprite);
        Assert.False(Interactable(video));
        Assert.Null(LockImg(plain));

        // An IAP-locked tool opens the shop and leaves its toggle off.
        EventSystem.Click(iap.gameObject);
        Assert.NotNull(GameObject.Find("/Canvas/IapPopUp(Clone)"));
        Assert.False(iap.GetComponent<Toggle>().isOn);
        EventSystem.Click(video.gameObject);
        Host.Run(0.6f);
        Tap("VideoAlert(Clone)/Container/BtnWatch");
        PluginManager.Instance.SimulateVideoFinished(true);
        Host.Step();
        // A finished video stores the current minute under the tool's id, which unlocks the tool
        // and adds a particle that is gone 3 s later.
        Assert.Equal(Now(), PlayerPrefs.GetInt("Video1"));
        Assert.True(!LockImg(video) && Interactable(video));
        Assert.NotNull(video.transform.Find("IconParticle(Clone)"));
        Host.Run(3f);
        Assert.Null(video.transform.Find("IconParticle(Clone)"));
        Assert.Null(GameObject.Find("/Canvas/VideoAlert(Clone)"));

        UnlockManager unlock = UnlockManager.instance;
        // A stamp 1439 minutes old still unlocks the tool, but 1440 minutes does not. The video
        // stamp never unlocks the IAP tool, while owning all content unlocks both.
        PlayerPrefs.SetInt("Video1", Now() - 1439);
        Assert.True(unlock.GetSideIconUnlockStatus(video));
        PlayerPrefs.SetInt("Video1", Now() - 1440);
        Assert.False(unlock.GetSideIconUnlockStatus(video) || unlock.GetSideIconUnlockStatus(iap));
        unlock.SaveUnlockAllContent();
        Assert.True(unlock.GetSideIconUnlockStatus(video) && unlock.GetSideIconUnlockStatus(iap));

        int picked = 0, plainClicks = 0;
        video.onClickEvent.AddListener(() => picked++);
        plain.onClickEvent.AddListener(() => plainClicks++);
        // Three clicks on the unlocked video tool give two picks, while two clicks on the plain
        // tool give two.
        for (int i = 0; i < 3; i++)
        {
            EventSystem.Click(video.gameObject);
        }
        EventSystem.Click(plain.gameObject);
        EventSystem.Click(plain.gameObject);
        Assert.Equal((2, 2), (picked, plainClicks));
    }

    [Fact]
    public void UnlockManagerKeepsMapProgressPurchasesAndOneDaySceneUnlocks()
    {
        UnlockManager unlock = UnlockManager.instance;
        // The map level starts at 1, and SetMapLevel keeps the highest value, so 3 followed by 2
        // leaves 3.
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        unlock.SetMapLevel(3);
        unlock.SetMapLevel(2);
        Assert.Equal(3, unlock.GetUnlockMapLevel());

        unlock.SaveUnlockAllContent();
        Assert.True(unlock.GetUnlockAllContent());
        Assert.False(unlock.GetUnlockFullVersion());
        // Once the all-content key is deleted, the full version alone still reports all content as
        // owned.
        PlayerPrefs.DeleteKey(UnlockManager.all_content);
        unlock.SaveUnlockFullVersion();
        Assert.True(unlock.GetUnlockAllContent());

        // The full-version key is deleted so that the scene checks depend only on the scene's own
        // stamp. After that, buying the full version unlocks the scene even when its stamp has
        // expired.
        PlayerPrefs.DeleteKey(UnlockManager.full_version);
        string scene = UnlockManager.Level4;
        Assert.False(unlock.GetMapSceneUnlockStatus(scene));
        unlock.SaveMapSceneUnlocked(scene);
        Assert.True(unlock.GetMapSceneUnlockStatus(scene));
        PlayerPrefs.SetInt(scene, Now() - 1439);
        Assert.True(unlock.GetMapSceneUnlockStatus(scene));
        PlayerPrefs.SetInt(scene, Now() - 1440);
        Assert.False(unlock.GetMapSceneUnlockStatus(scene));
        unlock.SaveUnlockFullVersion();
        Assert.True(unlock.GetMapSceneUnlockStatus(scene));
    }

    [Fact]
    public void OwnedItemsPopTheAlertInsteadOfTheStore()
    {
        PlayerPrefs.SetInt(UnlockManager.all_content, 1);
        OpenShop();
        PluginManager store = PluginManager.Instance;
        Tap("IapPopUp(Clone)/Container/P2/Btn2");
        // Owning all content turns the all-content button into an alert instead of a store
        // request.
        Assert.Equal(new[] { "You've already purchased all items." }, store.internalSDk.alerts);
        Assert.Empty(store.purchaseRequests);
        // Owning all content alone still lets restore and the full version through.
        Tap("IapPopUp(Clone)/Container/BtnRestore");
        Tap("IapPopUp(Clone)/Container/P1/Btn1");
        Assert.Equal((1, 1), (store.restoreRequests, store.purchaseRequests.Count));

        // With the full version owned, both the purchase tap and the restore tap add an alert,
        // making three in total, and neither reaches the store.
        PlayerPrefs.SetInt(UnlockManager.full_version, 1);
        Tap("IapPopUp(Clone)/Container/P1/Btn1");
        Tap("IapPopUp(Clone)/Container/BtnRestore");
        Assert.Equal(3, store.internalSDk.alerts.Count);
        Assert.Equal((1, 1), (store.restoreRequests, store.purchaseRequests.Count));
    }

    [Fact]
    public void RestoredListUnlocksInOrderUntilTheFullVersion()
    {
        OpenShop();
        int unlocks = 0;
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, () => unlocks++);
        PluginManager store = PluginManager.Instance;
        // A null list and a list with an unknown id both unlock nothing.
        store.SimulateRestore(null);
        store.SimulateRestore(new[] { "other" });
        Assert.Equal(0, unlocks);

        // When the full version is listed first, it is stored and raises one event, and
        // all_content is not stored. GetInt returns 0 for the missing key.
        store.SimulateRestore(new[] { UnlockManager.full_version, UnlockManager.all_content });
        Assert.Equal((1, 0), (PlayerPrefs.GetInt(UnlockManager.full_version), PlayerPrefs.GetInt(UnlockManager.all_content)));
        Assert.True(store.IsAdRemovedByIAP);
        Assert.Equal(1, unlocks);

        PlayerPrefs.DeleteKey(UnlockManager.full_version);
        // When all_content comes first, both keys are stored and two more events are raised, for a
        // total of 3.
        store.SimulateRestore(new[] { UnlockManager.all_content, UnlockManager.full_version });
        Assert.Equal((1, 1), (PlayerPrefs.GetInt(UnlockManager.full_version), PlayerPrefs.GetInt(UnlockManager.all_content)));
        Assert.Equal(3, unlocks);
    }

    [Fact]
    public void ExpiredVideoUnlockWithoutNetworkLocksTheToolBehindTheShop()
    {
        // The video stamp is a day old and netAvailable is left unset, unlike the tests that set
        // it true.
        PlayerPrefs.SetInt("Video1", Now() - 1440);
        PlayerPrefs.SetInt("Iap1", Now());
        PhotoBoothDesignUIController ui = OpenBooth();
        ToolIconButton video = Tool(ui.pb1Icons, "Video1");
        // A fresh stamp under an IAP tool's id does not unlock that tool.
        Assert.NotNull(LockImg(Tool(ui.pb1Icons, "Iap1")));
        // The expired video tool shows the IAP sprite and opens the shop with no video alert.
        Assert.Same(iapSprite, LockImg(video).sprite);
        EventSystem.Click(video.gameObject);
        Assert.NotNull(GameObject.Find("/Canvas/IapPopUp(Clone)"));
        Assert.Null(GameObject.Find("/Canvas/VideoAlert(Clone)"));
    }

    [Fact]
    public void SkippedVideoOrToolWithoutIdStoresNoUnlock()
    {
        PluginManager.netAvailable = true;
        PhotoBoothDesignUIController ui = OpenBooth("");
        ToolIconButton video = Tool(ui.pb1Icons, "Video1");
        EventSystem.Click(video.gameObject);
        Host.Run(0.6f);
        Tap("VideoAlert(Clone)/Container/BtnWatch");
        // A skipped video keeps the lock, and the alert stays open for a second tap.
        PluginManager.Instance.SimulateVideoFinished(false);
        Host.Step();
        Assert.NotNull(LockImg(video));

        Tap("VideoAlert(Clone)/Container/BtnWatch");
        PluginManager.Instance.SimulateVideoFinished(true);
        Host.Step();
        // With an empty id, a finished video removes the lock image for now but stores no key, so
        // the unlock status still reads false.
        Assert.Null(LockImg(video));
        Assert.False(PlayerPrefs.HasKey(""));
        Assert.False(UnlockManager.instance.GetSideIconUnlockStatus(video));
    }
}
