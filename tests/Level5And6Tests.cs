/*
 * Drives the dress-up and photo levels end to end, entering each through Enter with its level
 * constant. It builds every scene object by hand, then clicks, drags and touches through the host
 * and checks sprites, toggles, animator states and shared game state. BuildDressup and BuildPhoto
 * wire the managers, and the helpers below give every test the same order of steps. SavedLook must
 * run before entering so the level finds GameManager.Instance.savedJasmine; Open must run before
 * Pick; Shoot must run before any decoration. GameManager, BasePageManager.cacheSprite and
 * sharedData, PlayerPrefs and Input.multiTouchEnabled carry state between the steps and the
 * scenes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level 5 (dress up) and level 6 (take the party photo, decorate it), entered through a Loading as the map does.
/// </summary>
public class Level5And6Tests : GameTest
{
    /// <summary>
    /// Path of the only texture BuildPhoto lists to preload, so the photo test can expect the
    /// decoration frame to start on that cached sprite.
    /// </summary>
    const string Frame5 = "Module6/frame/photoframe_5.png";

    /// <summary>
    /// Dresses a copy of a saved look, checks that the DIY prop, the presets, the None icons and
    /// the clothes reach the copy, and checks that Finish saves her and unlocks map level 6.
    /// </summary>
    [Fact]
    public void DressUpPutsEachItemOnTheSavedLookAndFinishSavesHerForLevel6()
    {
        // The saved look's run-time headwear sprite is kept so the end of the test can check that
        // dressing the copy never touched it.
        GameObject look = SavedLook();
        Sprite old = look.GetComponent<BodyPart>().headwear.sprite;
        // Added before entering so the UI gets an icon for it: style "2" and colour "1" give the
        // key 2_1 below, and stick "3" gives the stick picture.
        GameManager.Instance.diyProps.Add(new GameManager.DiyProp { style = "2", color = "1", stick = "3" });
        DressupManager m = EnterDressup();
        DressupUIController ui = m.uiController;
        // The only child of jamsime is the clone of the saved look, so the Jasmine that
        // BuildDressup put there does not remain beside it.
        Transform jamsime = m.viewController.jamsime;
        Assert.Same(BasePageManager.cacheSprite["Module5/diyIcons/2_1.png"], ui.diyPropIcons.Find("Item1/Style").GetComponent<Image>().sprite);
        Assert.Equal("jasmine(Clone)", jamsime.GetChild(0).name);
        Assert.Single(jamsime);
        // After 1.1 s the opening dialog is speaking.
        Host.Run(1.1f);
        Assert.StartsWith("Like my makeup?", m.dialogController.dialog.GetComponent<TextMesh>().text);
        // The view turns on only once the dialog is done, and by then its controller is destroyed,
        // which Unity's bool check reports as false.
        Assert.True(Host.RunUntil(() => jamsime.gameObject.activeSelf, 9));
        Assert.False(m.dialogController);
        BodyPart part = jamsime.GetComponentInChildren<BodyPart>();
        Assert.Equal("jasmine_standby_breath_2", part.GetComponentInChildren<Animator>().currentState);
        Host.Run(0.6f);

        // Opens the list through its first-bar button and then clicks icon n; Open closes any
        // second bar first, so pick works from whatever bar is out.
        Action<RectTransform, int> pick = (list, n) => { Open(ui.firstIconBar, ui.secondIconBar, list); Pick(list, n); };
        Toggle diy = ui.diyPropIcons.Find("Item1").GetComponent<Toggle>();
        // The one DIY icon sets two renderers: the booth picture named by style_colour (2_1) and
        // the stick picture named by the stick (3).
        pick(ui.diyPropIcons, 1);
        Assert.Equal("Module2/DIY/2_1.png", Pic(part.diyPhotobooth));
        Assert.Equal("Module2/Stick/3.png", Pic(part.diyStick));
        // A preset prop turns the DIY one off, even with its list put away, so it can be picked again.
        pick(ui.propIcons, 2);
        Assert.Equal("Module5/photobooth/photobooth_2.png", Pic(part.photobooth));
        Assert.Null(Pic(part.diyPhotobooth));
        Assert.False(diy.isOn);
        pick(ui.diyPropIcons, 1);
        Assert.Equal("Module2/DIY/2_1.png", Pic(part.diyPhotobooth));
        Assert.Null(Pic(part.photobooth));
        // And the DIY prop turns the preset one off, so it can be picked again.
        pick(ui.propIcons, 2);
        Assert.Equal("Module5/photobooth/photobooth_2.png", Pic(part.photobooth));
        Assert.Equal((true, false), (ui.propIcons.GetChild(1).GetComponent<Toggle>().isOn, diy.isOn));

        // Taking off what she wears from the saved look leaves the saved look its picture.
        Open(ui.firstIconBar, ui.secondIconBar, ui.headwearIcons);
        Assert.True(EventSystem.Click(ui.headwearIcons.Find("None").gameObject));
        Assert.Null(Pic(part.headwear));

        // Each entry holds a list, the 1-based icon to pick, the renderer that must change and the
        // texture name it must then show. The skirt is picked last and checked on clothTop, the
        // renderer the top filled, so its picture replaces the top's body picture.
        var items = new (RectTransform list, int n, SpriteRenderer r, string url)[]
        {
            (ui.headwearIcons, 1, part.headwear, "Module4/headwear/headwear_1.png"),
            (ui.earringsIcons, 1, part.earringR, "Module4/earrings/earrings_l_1.png"),
            (ui.nectlaceIcons, 1, part.necklace, "Module4/necklace/necklace_1.png"),
            (ui.handwearIcons, 1, part.handwear, "Module5/handwear/shoulian_1.png"),
            (ui.shoeIcons, 1, part.shoeR, "Module5/shoes/shoes_r_1.png"),
            (ui.dressTopIcons, 1, part.clothTop, "Module5/cloth/top/cloth1_body.png"),
            (ui.dressBottomIcons, 2, part.clothLegL, "Module5/cloth/bottoms/cloth2_leg_l.png"),
            (ui.skirIcons, 3, part.clothTop, "Module5/skirt/dress3_body.png"),
        };
        foreach (var item in items)
        {
            pick(item.list, item.n);
            Assert.Equal(item.url, Pic(item.r));
        }
        // The saved look keeps the picture its copy wore.
        Assert.True(old);
        Assert.Same(old, look.GetComponent<BodyPart>().headwear.sprite);
        // GameManager keeps the picks as strings: top 1, bottom 2 and skirt 3, matching the table.
        // The top and bottom toggles are off after the skirt, and the sprite renderer on
        // clothTop's parent is turned off.
        Assert.Equal(("1", "2", "3"), (GameManager.Instance.topClothIndex, GameManager.Instance.bottomClothIndex, GameManager.Instance.skirtClothIndex));
        Assert.False(ui.dressTopIcons.GetChild(0).GetComponent<Toggle>().isOn);
        Assert.False(ui.dressBottomIcons.GetChild(1).GetComponent<Toggle>().isOn);
        Assert.False(part.clothTop.transform.parent.GetComponent<SpriteRenderer>().enabled);

        // Each None icon is made without a toggle in BuildDressup and empties its paired renderer;
        // for props, the DIY booth renderer is the one checked.
        foreach (var (list, r) in new[] { (ui.propIcons, part.diyPhotobooth), (ui.headwearIcons, part.headwear), (ui.earringsIcons, part.earringL), (ui.nectlaceIcons, part.necklace), (ui.handwearIcons, part.handwear) })
        {
            Open(ui.firstIconBar, ui.secondIconBar, list);
            Assert.True(EventSystem.Click(list.Find("None").gameObject));
            Assert.Null(Pic(r));
        }

        // Finish goes back to the map. The live saved look is destroyed, and a new inactive
        // savedJasmine is left wearing the skirt.
        Assert.True(EventSystem.Click(ui.buttonFinish.gameObject));
        Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapPage", 2));
        GameObject saved = GameManager.Instance.savedJasmine;
        Assert.False(look);
        Assert.True(saved && !saved.activeSelf);
        Assert.Equal("Module5/skirt/dress3_body.png", Pic(saved.GetComponent<BodyPart>().clothTop));
        // Level 6 is unlocked both in UnlockManager and in sharedData["UnlockedMap"], the key the
        // map test sets to make a level fade in as just unlocked.
        Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(6, BasePageManager.sharedData["UnlockedMap"]);
    }

    /// <summary>
    /// Without SavedLook the view dresses the figure that BuildDressup made, named "Jasmine".
    /// </summary>
    [Fact]
    public void DressUpWithoutASavedLookDressesTheScenesJasmine()
    {
        DressupManager m = EnterDressup();
        Assert.True(Host.RunUntil(() => m.viewController.jamsime.gameObject.activeSelf, 9));
        BodyPart part = m.viewController.jamsime.GetComponentInChildren<BodyPart>();
        Assert.Equal("Jasmine", part.name);
        Host.Run(0.6f);
        RectTransform list = m.uiController.headwearIcons;
        Open(m.uiController.firstIconBar, m.uiController.secondIconBar, list);
        Pick(list, 1);
        // The sprite made for the first headwear is destroyed once the second replaces it, so it
        // compares false afterwards.
        Sprite first = part.headwear.sprite;
        Pick(list, 2);
        Assert.Equal("Module4/headwear/headwear_2.png", Pic(part.headwear));
        Assert.False(first);
    }

    /// <summary>
    /// Entering the photo level with a saved look puts that exact headwear sprite on the photo
    /// Jasmine. The booth and the frame come from cacheSprite, the frame from the preloaded Frame5.
    /// </summary>
    [Fact]
    public void TakingThePhotoPosesTheThreeGrabsTheScreenAndOpensTheDecoration()
    {
        Sprite headwear = SavedLook().GetComponent<BodyPart>().headwear.sprite;
        PhotoManager pm = EnterPhoto();
        PhotoUIController ui = pm.uiController;
        PhotoViewController pv = pm.photoViewController;
        PhotoDecoraViewController dv = pm.decoraViewController;
        BodyPart jasmine = pm.jasmine.GetComponentInChildren<BodyPart>();
        Assert.Same(headwear, jasmine.headwear.sprite);
        Assert.Same(BasePageManager.cacheSprite["Pb/pb1_1.png"], pv.pb.sprite);
        Assert.Same(BasePageManager.cacheSprite[Frame5], dv.frame.sprite);
        Animator anim = jasmine.GetComponentInChildren<Animator>();
        Assert.Equal("jasmine_standby_breath_2", anim.currentState);
        Assert.False(dv.gameObject.activeSelf);

        // The camera button counts as ready once it is enabled and has grown past scale 0.29; by
        // then Jasmine has played her greeting and the tip is showing.
        Assert.True(Host.RunUntil(() => ui.buttonCamera.enabled && ui.buttonCamera.transform.localScale.x > 0.29f, 6));
        Assert.Contains("jasmine_m6_heygirls", anim.played);
        Assert.True(ui.cameraBtnTip.activeSelf);
        Assert.True(EventSystem.Click(ui.buttonCamera.gameObject));
        Host.Run(0.3f);
        // Pose numbers are not fixed, so each figure's state is matched by pattern against its
        // allowed range; the flash is on and the tip has been destroyed.
        Assert.Matches("^jasmine_phototake_[1-4]$", anim.currentState);
        Assert.Matches("^dora_pose[1-3]$", pv.dora.GetComponentInChildren<Animator>().currentState);
        Assert.Matches("^nicik_pose[1-3]$", pv.nicki.GetComponentInChildren<Animator>().currentState);
        Assert.True(ui.buttonCamera.transform.Find("Flash").gameObject.activeSelf);
        Assert.False(ui.cameraBtnTip);

        // The grabbed photo is a 1280x720 texture, and its centre pixel (640, 360) holds the main
        // camera's background colour.
        Assert.True(Host.RunUntil(() => dv.gameObject.activeSelf, 4));
        Texture2D shot = dv.photo.sprite.texture;
        Assert.Equal((1280, 720), (shot.width, shot.height));
        Assert.Equal(Camera.main.backgroundColor, shot.GetPixel(640, 360));
        Assert.Equal(100, GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>().planeDistance);
        Assert.Null(GameObject.Find("__temp"));
        // After 1.1 s more, the shooting view, the camera button and the mask are off, and the
        // back, finish and first-bar controls take input. The photo starts as the selection, its
        // collider held by the rotate-scale button.
        Host.Run(1.1f);
        Assert.False(pv.gameObject.activeSelf || ui.buttonCamera.gameObject.activeSelf || pm.mask.gameObject.activeSelf);
        Assert.True(ui.buttonBack.enabled && ui.buttonFinish.enabled && ui.firstIconBar.GetComponent<GraphicRaycaster>().enabled);
        Assert.Same(dv.photo.GetComponent<BoxCollider2D>(), dv.rotateScaleBtn.col);
    }

    /// <summary>
    /// Decorates after one shot: frame 2 swaps the frame picture, and sticker 1 is added and
    /// selected with drag, the rotate-scale button and multi-touch on.
    /// </summary>
    [Fact]
    public void DecoratingThePhotoThenFinishingLoadsTheMapWithLevelComplete()
    {
        PhotoManager pm = EnterPhoto();
        Shoot(pm);
        PhotoUIController ui = pm.uiController;
        PhotoDecoraViewController dv = pm.decoraViewController;
        Open(ui.firstIconBar, ui.secondIconBar, ui.frameIcons);
        Pick(ui.frameIcons, 2);
        Assert.Equal("Module6/frame/photoframe_2.png", Pic(dv.frame));

        Open(ui.firstIconBar, ui.secondIconBar, ui.decoraIcons);
        Pick(ui.decoraIcons, 1);
        Transform sticker = dv.decoraLayer.GetChild(0);
        Assert.Equal("Module6/sticker/props_1.png", Pic(sticker.GetComponent<SpriteRenderer>()));
        Assert.True(sticker.GetComponent<SpriteDrag>().enabled && dv.rotateScaleBtn.enabled && Input.multiTouchEnabled);
        Assert.Single(sticker);
        // A second sticker on top of the first is selected; a drag moves it alone.
        Pick(ui.decoraIcons, 1);
        Transform top = dv.decoraLayer.GetChild(1);
        // The 72 px drag moves the top sticker exactly 1 unit, so 72 screen pixels make one world
        // unit here; the sticker under it stays at x 0.
        EventSystem.Drag(top.gameObject, new Vector2(640, 360), new Vector2(712, 360), 4);
        Assert.Equal(1, top.position.x, 3);
        Assert.Equal(0, sticker.position.x, 3);
        // Clicks select the photo, then the sticker (which sits at the screen centre).
        Press(new Vector2(700, 400));
        Assert.Same(dv.photo.GetComponent<BoxCollider2D>(), dv.rotateScaleBtn.col);
        Press(new Vector2(640, 360));
        Assert.Same(sticker.GetComponent<BoxCollider2D>(), dv.rotateScaleBtn.col);
        // A 72 px right, 20 px up drag leaves the sticker inside the photo, so it survives and
        // sits at x 1.
        EventSystem.Drag(sticker.gameObject, new Vector2(640, 360), new Vector2(712, 380), 4);
        Assert.True(sticker);
        Assert.Equal(1, sticker.position.x, 3);
        // A finger dragged off the selection turns it by the larger axis of its move.
        Fingers(TouchPhase.Began, new Vector2(600, 330));
        // Three 10 px moves in x after the Began at x 600 give a 30 px move with no y, and the
        // sticker turns 30 degrees: one degree per pixel on the larger axis.
        for (int x = 610; x <= 630; x += 10)
        {
            Fingers(TouchPhase.Moved, new Vector2(x, 330));
        }
        Lift();
        Assert.Equal(30, sticker.localEulerAngles.z, 2);
        // That lift selected the photo; its drag stays inside its zone.
        EventSystem.Drag(dv.photo.gameObject, new Vector2(560, 330), new Vector2(900, 330), 3);
        // The 340 px drag would be about 4.7 units, yet the photo stops at x 1, inside the
        // PhotoDragZone size given in BuildPhoto.
        Assert.Equal(new Vector3(1, 0, 0), dv.photo.transform.localPosition);
        // (640, 650) is about 4 units from the centre in y, away from the photo and the stickers;
        // pressing there turns off the selection, multi-touch and the photo's drag.
        Press(new Vector2(640, 650));
        Assert.False(dv.rotateScaleBtn.enabled || Input.multiTouchEnabled || dv.photo.GetComponent<SpriteDrag>().enabled);

        // Back returns to the shooting view, and the next shot starts with an empty sticker layer.
        Assert.True(EventSystem.Click(ui.buttonBack.gameObject));
        Assert.True(Host.RunUntil(() => pm.photoViewController.gameObject.activeSelf && !dv.gameObject.activeSelf, 1.5f));
        Shoot(pm);
        Assert.Equal(0, dv.decoraLayer.childCount);
        // Finish loads the map with sharedData["LevelComplete"] set, the flag the map test reads
        // to offer rate-us.
        Assert.True(EventSystem.Click(ui.buttonFinish.gameObject));
        Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapPage", 2));
        Assert.Equal(true, BasePageManager.sharedData["LevelComplete"]);
    }

    /// <summary>
    /// A 120 px upward drag is about 1.7 units, past the 1.3 top of the PhotoArea mask rect. One
    /// step later the sticker is destroyed and nothing stays selected.
    /// </summary>
    [Fact]
    public void AStickerDroppedOutsideThePhotoIsDeletedAndDeselected()
    {
        PhotoManager pm = EnterPhoto();
        Shoot(pm);
        Open(pm.uiController.firstIconBar, pm.uiController.secondIconBar, pm.uiController.decoraIcons);
        Pick(pm.uiController.decoraIcons, 1);
        GameObject sticker = pm.decoraViewController.decoraLayer.GetChild(0).gameObject;
        EventSystem.Drag(sticker, new Vector2(640, 360), new Vector2(640, 480), 3);
        Host.Step();
        Assert.False(sticker);
        Assert.False(pm.decoraViewController.rotateScaleBtn.enabled || Input.multiTouchEnabled);
    }

    /// <summary>
    /// Pen 3 colours the painter texture along the drag, and the eraser, dragged along the same
    /// path, leaves every pixel at alpha 0.
    /// </summary>
    [Fact]
    public void ThePenDrawsInItsColourAndTheEraserClearsTheSamePixels()
    {
        PhotoManager pm = EnterPhoto();
        Shoot(pm);
        RectTransform pens = pm.uiController.penIcons;
        PhotoDecoraViewController dv = pm.decoraViewController;
        Open(pm.uiController.firstIconBar, pm.uiController.secondIconBar, pens);
        Pick(pens, 3);
        // Screen (604..676, 324) is world (-0.5..0.5, -0.5): canvas pixels (462..562, 334).
        EventSystem.Drag(dv.photo.gameObject, new Vector2(604, 324), new Vector2(676, 324), 4);
        // From the mapping above, the painter texture holds 100 pixels per world unit and puts x 0
        // at pixel 512, so 462, 512 and 562 are the ends and the middle of the stroke.
        Texture2D canvas = dv.painter.GetComponent<SpriteRenderer>().sprite.texture;
        foreach (int x in new[] { 462, 512, 562 })
        {
            Assert.Equal((Color)new Color32(255, 62, 60, 255), canvas.GetPixel(x, 334));
        }
        Assert.True(EventSystem.Click(pens.Find("Eraser").gameObject));
        EventSystem.Drag(dv.photo.gameObject, new Vector2(604, 324), new Vector2(676, 324), 4);
        Assert.DoesNotContain(canvas.GetPixels(), c => c.a > 0);
    }

    [Fact]
    public void APinchPastTheScaleLimitIsDroppedAndTheTwentyFirstStickerShowsTheTip()
    {
        PhotoManager pm = EnterPhoto();
        Shoot(pm);
        RectTransform icons = pm.uiController.decoraIcons;
        PhotoDecoraViewController dv = pm.decoraViewController;
        Open(pm.uiController.firstIconBar, pm.uiController.secondIconBar, icons);
        Pick(icons, 1);
        Transform sticker = dv.decoraLayer.GetChild(0);
        // Two fingers 100 px apart spread to 400 (scale 1 + 3), then to 600: scale 6 is past 5, so that step is dropped.
        Fingers(TouchPhase.Began, new Vector2(590, 360), new Vector2(690, 360));
        // Each frame adds the change in finger distance over 100 px to the scale: 1 + (400 - 100)
        // / 100 gives 4.
        Fingers(TouchPhase.Moved, new Vector2(440, 360), new Vector2(840, 360));
        Assert.Equal(4, sticker.localScale.x, 3);
        Fingers(TouchPhase.Moved, new Vector2(340, 360), new Vector2(940, 360));
        Assert.Equal(4, sticker.localScale.x, 3);
        // The dropped frame still counts as the last distance: 4 + (500 - 600) / 100 gives 3, not
        // 5.
        Fingers(TouchPhase.Moved, new Vector2(390, 360), new Vector2(890, 360));
        Assert.Equal(3, sticker.localScale.x, 3);
        Lift();

        // Nineteen more picks bring the layer to 20 stickers, the most allowed. The 21st adds
        // nothing, shows the limit tip and turns off the selection and multi-touch.
        for (int i = 0; i < 19; i++)
        {
            Pick(icons, 1);
        }
        Assert.Equal(20, dv.decoraLayer.childCount);
        Assert.True(dv.rotateScaleBtn.enabled);
        Pick(icons, 1);
        Assert.Equal(20, dv.decoraLayer.childCount);
        Assert.StartsWith("You can only add maximal 20 stickers", GameTipAlertPopController.instance.word.text);
        Assert.False(dv.rotateScaleBtn.enabled || Input.multiTouchEnabled);
    }

    /// <summary>
    /// Names a renderer's picture by its texture name; null when there is no sprite, and a
    /// destroyed sprite also reads as none through Unity's bool check.
    /// </summary>
    static string Pic(SpriteRenderer r)
    {
        return r.sprite ? r.sprite.texture.name : null;
    }

    /// <summary>
    /// Enters level 5 as the map does, building the scene in the callback and returning the manager
    /// it captured.
    /// </summary>
    static DressupManager EnterDressup()
    {
        DressupManager m = null;
        Enter(UnlockManager.Level5, () => m = BuildDressup(), 2);
        return m;
    }

    /// <summary>
    /// Enters level 6 the same way and returns the captured PhotoManager.
    /// </summary>
    static PhotoManager EnterPhoto()
    {
        PhotoManager pm = null;
        Enter(UnlockManager.Level6, () => pm = BuildPhoto(), 2);
        return pm;
    }

    /// <summary>Waits for the camera button, takes the photo and waits for the decoration view and its bars.</summary>
    static void Shoot(PhotoManager pm)
    {
        Button camera = pm.uiController.buttonCamera;
        Assert.True(Host.RunUntil(() => camera.enabled && camera.gameObject.activeSelf && camera.transform.localScale.x > 0.29f, 6));
        Assert.True(EventSystem.Click(camera.gameObject));
        Assert.True(Host.RunUntil(() => pm.decoraViewController.gameObject.activeSelf, 5));
        // The extra 1.1 s is the same wait the photo test needs before the back, finish and bar
        // controls take input.
        Host.Run(1.1f);
    }

    /// <summary>Opens a list from its first-bar button, closing the second bar first if it is out.</summary>
    static void Open(RectTransform firstBar, RectTransform secondBar, RectTransform list)
    {
        if (secondBar.gameObject.activeSelf)
        {
            Assert.True(EventSystem.Click(secondBar.Find("Close").gameObject));
            // The second bar gets time to close before the first-bar button is clicked.
            Host.Run(0.6f);
        }
        // List names each first-bar button after its list, so the list's name finds the button.
        Assert.True(EventSystem.Click(firstBar.Find(list.name).gameObject));
        Host.Run(1f);
    }

    /// <summary>
    /// n is 1-based, so it clicks the icon that List created to call change("n").
    /// </summary>
    static void Pick(RectTransform list, int n)
    {
        Assert.True(EventSystem.Click(list.GetChild(n - 1).gameObject));
        Host.Run(0.2f);
    }

    /// <summary>One frame of fingers on the screen; the first also drives the mouse, as Unity simulates it from touches.</summary>
    static void Fingers(TouchPhase phase, params Vector2[] at)
    {
        Touch[] touches = new Touch[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            // A finger's delta is measured from where that touch was last frame, or is zero for a
            // new finger; the rotate and pinch numbers in the tests come from these deltas.
            Vector2 last = Input.touchCount > i ? Input.GetTouch(i).position : at[i];
            touches[i] = new Touch { fingerId = i, position = at[i], deltaPosition = at[i] - last, phase = phase };
        }
        Host.SetTouches(touches);
        Host.SetMouse(at[0], true);
        Host.Step();
    }

    static void Lift()
    {
        // Ends every touch and releases the mouse where it already is, so the release lands at the
        // last finger position.
        Host.SetTouches();
        Host.SetMouse(Input.mousePosition, false);
        Host.Step();
    }

    /// <summary>The look makeup leaves: an inactive Jasmine kept across scenes, wearing a picture made at run time.</summary>
    static GameObject SavedLook()
    {
        GameObject look = null;
        Host.Build(() => look = Jasmine(null).gameObject);
        // A 4x4 texture made here gives a sprite that no cached picture shares, so its identity
        // shows whether later copies keep it.
        look.GetComponent<BodyPart>().headwear.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
        look.name = "jasmine";
        look.SetActive(false);
        // DontDestroyOnLoad lets the inactive look outlive the scene load that Enter performs.
        UnityEngine.Object.DontDestroyOnLoad(look);
        return GameManager.Instance.savedJasmine = look;
    }

    /// <summary>The second bar's content and its close button; the bar starts put away.</summary>
    static RectTransform Content(RectTransform secondBar, UnityAction close)
    {
        Btn("Close", secondBar, close);
        secondBar.gameObject.SetActive(false);
        return Rect("Content", secondBar);
    }

    /// <summary>An icon list under the UI controller, opened by a first-bar button: icon n calls change("n").</summary>
    static RectTransform List(Component ui, RectTransform firstBar, Action<RectTransform> show, string name, int count, Action<string> change, bool toggles = true)
    {
        // Icons are named "1" to count. With a count of 0, as for DIY props, the list starts empty
        // and gets its icons from the DiyPropIcon prefab, whose Style and Stick children the first
        // test reads.
        RectTransform list = Icons(name, ui.transform, change, toggles, Enumerable.Range(1, count).Select(i => i.ToString()).ToArray());
        Btn(name, firstBar, () => show(list));
        return list;
    }

    /// <summary>
    /// Builds the dress-up scene: a manager with nothing to preload, a view whose jamsime holds a
    /// built Jasmine, the opening dialog with its mask, and a UI whose lists call the view's
    /// matching change methods.
    /// </summary>
    static DressupManager BuildDressup()
    {
        Transform canvas = Scenes.BuildStage();
        DressupManager m = Scenes.Make<DressupManager>("DressupManager", null);
        m.preLoadTextures = new BasePageManager.Asset[0];
        DressupViewController view = m.viewController = Scenes.Make<DressupViewController>("View", null);
        view.jamsime = Scenes.Make("Jamsime", null).transform;
        Jasmine(view.jamsime);
        Fill(view, n => Scenes.Make<ParticleSystem>(n, view.transform));
        DressupDialogController dialog = m.dialogController = Scenes.Make<DressupDialogController>("Dialog", null);
        dialog.mask = Scenes.Make<Image>("Mask", canvas);
        dialog.jasmine = Figure("Jasmine", dialog.transform);
        dialog.dialog = Scenes.Make<TextMesh>("Bubble", dialog.transform).transform;

        DressupUIController ui = m.uiController = Scenes.Make<DressupUIController>("UI", canvas);
        ui.firstIconBar = Bar("FirstBar", canvas);
        ui.secondIconBar = Bar("SecondBar", canvas);
        ui.secondContent = Content(ui.secondIconBar, ui.HideSecondBar);
        ui.buttonFinish = Btn("Finish", canvas, ui.OnClickFinish);
        // Each DIY icon is a toggle with Style and Stick images, the two pictures that one DIY
        // prop shows.
        ui.diyPropIconPrefab = (RectTransform)Host.RegisterPrefab("DiyPropIcon", () =>
        {
            GameObject icon = Scenes.Make("DiyPropIcon", null, typeof(Image), typeof(Toggle), typeof(ToolIconButton));
            Scenes.Make("Style", icon.transform, typeof(Image));
            Scenes.Make("Stick", icon.transform, typeof(Image));
            return icon;
        }).transform;
        Func<string, int, Action<string>, RectTransform> list = (name, count, change) => List(ui, ui.firstIconBar, ui.ShowSecondIconBar, name, count, change);
        ui.diyPropIcons = list("DiyProps", 0, null);
        ui.propIcons = list("Props", 2, view.ChangeProp);
        ui.headwearIcons = list("Headwear", 2, view.ChangeHeadwear);
        ui.earringsIcons = list("Earrings", 1, view.ChangeEarrings);
        ui.nectlaceIcons = list("Necklaces", 1, view.ChangeNecklace);
        ui.handwearIcons = list("Handwear", 1, view.ChangeHandwear);
        ui.shoeIcons = list("Shoes", 1, view.ChangeShoe);
        ui.dressTopIcons = list("Tops", 1, view.ChangeTopCloth);
        ui.dressBottomIcons = list("Bottoms", 2, view.ChangeBottomCloth);
        ui.skirIcons = list("Skirts", 3, view.ChangeSkirt);
        // Only the five lists that the first test clears get a None icon; each one is made without
        // a toggle and calls the view's cancel method for its list.
        Icon("None", ui.propIcons, view.CancelPropSelected, false);
        Icon("None", ui.headwearIcons, view.CancelHeadwear, false);
        Icon("None", ui.earringsIcons, view.CancelEarrings, false);
        Icon("None", ui.nectlaceIcons, view.CancelNecklace, false);
        Icon("None", ui.handwearIcons, view.CancelHandwear, false);
        return m;
    }

    /// <summary>
    /// Builds the photo scene: the shooting view with the booth and three figures, the decoration
    /// view with its frame, photo, sticker layer, mask, painter and rotate-scale button, and a UI
    /// with pen, frame and sticker lists.
    /// </summary>
    static PhotoManager BuildPhoto()
    {
        Transform canvas = Scenes.BuildStage();
        PhotoManager pm = Scenes.Make<PhotoManager>("PhotoManager", null);
        pm.preLoadTextures = new[] { new BasePageManager.Asset { path = Frame5 } };
        pm.dialog = Scenes.Make("Bubble", null).transform;
        pm.mask = Scenes.Make<Image>("Mask", canvas);
        pm.mask.gameObject.SetActive(false);
        PhotoViewController pv = pm.photoViewController = Scenes.Make<PhotoViewController>("PhotoView", null);
        pv.pb = Scenes.Make<SpriteRenderer>("Booth", pv.transform);
        pm.jasmine = pv.jasmine = Scenes.Make("Jasmine", pv.transform).transform;
        Jasmine(pm.jasmine);
        pv.dora = Figure("Dora", pv.transform);
        pv.nicki = Figure("Nicki", pv.transform);

        PhotoDecoraViewController dv = pm.decoraViewController = Scenes.Make<PhotoDecoraViewController>("DecoraView", null, typeof(SpriteLayerInputManager));
        dv.frame = Scenes.Make<SpriteRenderer>("Frame", dv.transform);
        dv.photo = Scenes.Make<SpriteRenderer>("Photo", dv.transform, typeof(SpriteDrag));
        // The drag zone's size is what stops the photo at x 1 in the decoration test.
        dv.photo.gameObject.AddComponent<PhotoDragZone>().size = new Vector2(1, 0.5f);
        dv.decoraLayer = Scenes.Make("Stickers", dv.transform).transform;
        dv.decoraLayer.localPosition = new Vector3(0, 0, -1);
        dv.sm = Scenes.Make<SpriteMask>("PhotoArea", dv.transform);
        // The rect is centred on the origin, 4.6 by 2.6 units: x runs from -2.3 to 2.3 and y from
        // -1.3 to 1.3.
        dv.sm.maskSize = new Rect(-2.3f, -1.3f, 4.6f, 2.6f);
        dv.painter = Scenes.Make<RenderTexturePainter>("Painter", dv.transform, typeof(SpriteRenderer));
        dv.rotateScaleBtn = Scenes.Make<RotateScaleButton>("RotateScale", dv.transform);
        dv.rotateScaleBtn.editLinePrefab = Host.RegisterPrefab("EditLine", () => Scenes.Make("RotateIcon", Scenes.Make("EditLine", null).transform).transform.parent.gameObject).transform;

        PhotoUIController ui = pm.uiController = Scenes.Make<PhotoUIController>("UI", canvas);
        ui.firstIconBar = Bar("FirstBar", canvas);
        ui.secondIconBar = Bar("SecondBar", canvas);
        ui.secondContent = Content(ui.secondIconBar, ui.HideSecondBar);
        ui.buttonFinish = Btn("Finish", canvas, ui.OnClickFinish);
        ui.buttonBack = Btn("Back", canvas, ui.OnBack);
        ui.buttonCamera = Btn("Camera", canvas, ui.OnCamera);
        Scenes.Make("Image", ui.buttonCamera.transform, typeof(Image));
        Scenes.Make("photo", ui.buttonCamera.transform, typeof(Image));
        Scenes.Make("Flash", ui.buttonCamera.transform, typeof(Animator));
        ui.cameraBtnTip = Scenes.Make("Tip", ui.buttonCamera.transform);
        ui.mask = Scenes.Make<Image>("Shutter", canvas);
        ui.mask.gameObject.SetActive(false);
        ui.penIcons = List(ui, ui.firstIconBar, ui.ShowSecondIconBar, "Pens", 3, dv.ChangePenColor);
        Icon("Eraser", ui.penIcons, dv.SetEarse, false);
        ui.frameIcons = List(ui, ui.firstIconBar, ui.ShowSecondIconBar, "Frames", 2, dv.ChangeFrame);
        // Sticker icons have no toggles, since each click adds a new sticker; the icon name is
        // parsed back to the sticker number.
        ui.decoraIcons = List(ui, ui.firstIconBar, ui.ShowSecondIconBar, "Stickers", 1, n => dv.AddStickers(int.Parse(n)), false);
        return pm;
    }
}
