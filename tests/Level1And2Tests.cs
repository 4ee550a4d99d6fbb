/*
 * Plays level 1 and level 2 through the scripts' own controllers, in scenes that hold only the
 * objects those scripts look up. EnterPhotoBooth and EnterProps go through Loading and wait until
 * the intro dialogue controller has been destroyed, when play begins. Tap, HangSide, Rub and
 * MakeProp act as the player: each waits until its target takes input, then clicks, drags or holds
 * the pointer. The tests then check GameManager's saved picks, the unlocked map level in
 * UnlockManager and sharedData, and the scene that loads next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level 1 (photo booth design, then hanging) and level 2 (props), each entered from the map
/// through Loading and played as the player would.
/// </summary>
public class Level1And2Tests : GameTest
{
    [Fact]
    public void DesignPicksAPictureFromASetAndGoesBackForAnother()
    {
        PhotoBoothDesignManager m = EnterPhotoBooth();
        // The intro played two animator states in order and left its last line in the bubble.
        Assert.Equal(new[] { "jasmine_m1_whatshould", "jasmine_m1_hahaglitters" }, m.dialogController.jasmine.GetComponentInChildren<Animator>(true).played);
        Assert.Equal("Haha, \nglitters for sure~", m.dialogController.dialog.GetComponentInChildren<TextMesh>(true).text);
        Assert.True(m.viewController.gameObject.activeSelf);
        Assert.False(m.hangViewController.gameObject.activeSelf);
        PhotoBoothDesignUIController ui = m.uiController;

        // Set1 shows the pb1 icons in the second bar; icon 2 stores its picture's path in
        // GameManager and shows a texture 4 pixels wide.
        Tap(ui.firstIconBar.Find("Set1"));
        Tap(ui.pb1Icons.Find("2"));
        Assert.Equal("Pb/pb1_2.png", GameManager.Instance.pb);
        Assert.Equal(4, m.viewController.pbSprite.sprite.texture.width);
        // Finish becomes enabled within 1 s of the pick.
        Assert.True(Host.RunUntil(() => ui.buttonFinish.enabled, 1));

        // The second bar must be hidden before Set2 is picked.
        Tap(ui.secondIconBar.Find("Back"));
        Assert.True(Host.RunUntil(() => !ui.secondIconBar.gameObject.activeSelf, 1));
        Tap(ui.firstIconBar.Find("Set2"));
        Tap(ui.pb2Icons.Find("1"));
        Assert.Equal("Pb/pb2_1.png", GameManager.Instance.pb);
        // Another set clears the pick left in the previous one.
        Assert.False(ui.pb1Icons.Find("2").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void AnIndexWithoutAPictureLeavesNoPictureAndTheNextPickLoads()
    {
        PhotoBoothDesignManager m = EnterPhotoBooth();
        Tap(m.uiController.firstIconBar.Find("Set1"));
        Tap(m.uiController.pb1Icons.Find("2"));
        Tap(m.uiController.pb1Icons.Find("3"));
        // The old picture is freed before the error check, so none is shown; nothing throws.
        Assert.Equal("Pb/pb1_3.png", GameManager.Instance.pb);
        Assert.False(m.viewController.pbSprite.sprite);

        // Picking 2 again after the failed load shows its 4-pixel texture, so the view keeps
        // working.
        Tap(m.uiController.pb1Icons.Find("2"));
        Assert.Equal(4, m.viewController.pbSprite.sprite.texture.width);
    }

    [Fact]
    public void HangingBothSidesRaisesTheMapToLevel2AndLoadsTheMap()
    {
        PhotoBoothDesignManager m = EnterPhotoBooth();
        PhotoBoothDesignUIController ui = m.uiController;
        HangCurtainViewController hang = m.hangViewController;
        PhotoBoothDesignViewController view = m.viewController;
        Tap(ui.firstIconBar.Find("Set2"));
        Tap(ui.pb2Icons.Find("1"));
        // The texture is kept so the hang view's mesh can be checked to be the very same object.
        Texture2D picture = view.pbSprite.sprite.texture;

        // Finish hands the picture to the armature mesh pb1_1 and swaps views: within 1 s the
        // design view is destroyed and the hang view shown.
        Tap(ui.buttonFinish);
        Assert.Same(picture, hang.pb.GetMeshTexture("pb1_1"));
        Assert.True(Host.RunUntil(() => !view && hang.gameObject.activeSelf, 1));
        // Each side, once hung, shows the huangedJiazi sprite on its jiazi renderer.
        HangSide(hang, ui.bottomBarLeft, hang.boneLeft);
        Assert.Same(hang.huangedJiazi, hang.jiazi_L.sprite);
        HangSide(hang, ui.bottomBarRight, hang.boneRight);
        Assert.Same(hang.huangedJiazi, hang.jiazi_R.sprite);
        // A pb2 design hangs the right bone 0.08 above its rest (-3).
        Assert.Equal(-2.92f, hang.boneRight.localPosition.y, 3);

        // The second Finish unlocks map level 2, stores it in sharedData under UnlockedMap and
        // loads MapPage within 2 s.
        Tap(ui.buttonFinish);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 2));
        Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(2, BasePageManager.sharedData["UnlockedMap"]);
    }

    [Fact]
    public void APropIsSavedTheMapRaisedTo3AndNoGoesToTheMap()
    {
        PropDesignManager m = EnterProps();
        // The props intro played its two states in order and left its last line in the bubble.
        Assert.Equal(new[] { "jasmine_m2_oktheprops", "jasmine_m2_letsmake" }, m.dialogController.jasmine.GetComponentInChildren<Animator>(true).played);
        Assert.Equal("Let's make \ncool props.", m.dialogController.dialog.GetComponentInChildren<TextMesh>(true).text);

        // Style 1 has eye pieces, so the knife step runs; MakeProp always picks stick 3.
        MakeProp(m, "1", "2", true);
        GameManager.DiyProp prop = Assert.Single(GameManager.Instance.diyProps);
        Assert.Equal(("1", "2", "3"), (prop.style, prop.color, prop.stick));
        // Saving the prop unlocks map level 3 and stores it in sharedData as well.
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(3, BasePageManager.sharedData["UnlockedMap"]);

        // Saving opens a confirm pop-up asking whether to design another.
        ConfirmPopUpController popup = UnityEngine.Object.FindObjectOfType<ConfirmPopUpController>();
        Assert.EndsWith("design another one?", popup.txtInfo.text);
        Tap(popup.container.Find("No"));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MapPage", 2));
    }

    // Yes resets the page; the second style has no eye pictures, so the scissors end the cutting.
    [Fact]
    public void YesMakesASecondPropWhoseStyleWithoutEyesSkipsTheKnife()
    {
        PropDesignManager m = EnterProps();
        MakeProp(m, "1", "2", true);
        Tap(UnityEngine.Object.FindObjectOfType<ConfirmPopUpController>().container.Find("Yes"));

        // Style 2 is made without the knife.
        MakeProp(m, "2", "1", false);
        // Both props are kept, the newer first: style 2 with color 1, then style 1 with color 2.
        Assert.Equal(new[] { "2", "1" }, GameManager.Instance.diyProps.Select(p => p.style));
        Assert.Equal(new[] { "1", "2" }, GameManager.Instance.diyProps.Select(p => p.color));
        // The scissors' and brush's pulses of the first prop ended with it: the pulse stays between 0.6 and 0.7, 0.8 and 0.9.
        float[] max = new float[2];
        // 60 frames sample each tool's largest x scale; the upper bounds leave a small float
        // margin above 0.7 and 0.9.
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            max[0] = Mathf.Max(max[0], m.viewController.jianDao.transform.localScale.x);
            max[1] = Mathf.Max(max[1], m.viewController.brush.transform.localScale.x);
        }
        Assert.InRange(max[0], 0.69f, 0.7001f);
        Assert.InRange(max[1], 0.89f, 0.9001f);
    }

    // ---- the player's steps

    // From the map: a Loading screen loads the level, the page removes it, the intro plays and starts the game.
    static PhotoBoothDesignManager EnterPhotoBooth()
    {
        // Waits up to 8 s for the intro; the dialog controller reads false once it has been
        // destroyed.
        Enter("PhotoBoothDesign", BuildPhotoBooth);
        Assert.True(Host.RunUntil(() => !PhotoBoothDesignManager.Instance.dialogController, 8));
        return PhotoBoothDesignManager.Instance;
    }

    static PropDesignManager EnterProps()
    {
        Enter("PropDesign", BuildProps);
        Assert.True(Host.RunUntil(() => !PropDesignManager.Instance.dialogController, 8));
        return PropDesignManager.Instance;
    }

    // Waits until a button or toggle takes taps (enabled, raycaster on; a sprite's collider on), then taps it.
    static void Tap(Component c)
    {
        // Readiness is checked on the Selectable found on the component's object.
        Selectable s = c.GetComponent<Selectable>();
        Func<bool> ready = () =>
        {
            // Under a canvas the nearest one counts, for bar icons the bar's own canvas, so a bar
            // whose raycaster is off blocks taps; an object with no canvas above it needs its own
            // Collider2D enabled.
            Canvas canvas = s.GetComponentInParent<Canvas>();
            return s.isActiveAndEnabled && (canvas ? canvas.GetComponent<GraphicRaycaster>().enabled : s.GetComponent<Collider2D>().enabled);
        };
        // The component's name is the failure message, so a timeout names the part that never
        // became ready.
        Assert.True(Host.RunUntil(ready, 6), c.name);
        EventSystem.Click(c.gameObject);
    }

    // One curtain: each item dragged onto its targets in turn (three screwdriver turns per nail), then the bone up.
    static void HangSide(HangCurtainViewController hang, Transform bar, Transform bone)
    {
        // Item2 and Item2_1 share one hover handler, and Item3 has two targets, so it is dragged
        // twice.
        foreach (string item in new[] { "Item1", "Item2", "Item2_1", "Item3", "Item4" })
        {
            CollisionTriggerTool tool = bar.Find(item).GetComponent<CollisionTriggerTool>();
            foreach (Collider2D target in tool.targets.ToArray())
            {
                // Before each drag the item's drag handle must be active and its image shown; the
                // item name labels a timeout.
                Assert.True(Host.RunUntil(() => tool.drager.isActiveAndEnabled && tool.GetComponentInChildren<Image>().enabled, 4), item);
                // Each drag starts at screen (0, 0) and ends on the target's screen point.
                EventSystem.Drag(tool.gameObject, Vector2.zero, Px(target), 2);
                // For Item3 the screwdriver is tapped three times per target; for the other items
                // this loop runs zero times.
                for (int i = 0; item == "Item3" && i < 3; i++)
                {
                    Tap(hang.screwdriver);
                }
                // A target is done once the screwdriver is hidden again.
                Assert.True(Host.RunUntil(() => !hang.screwdriver.gameObject.activeSelf, 2));
            }
        }
        // Last, the bone is dragged 150 pixels up from its own screen point to finish that side.
        Vector2 at = Px(bone);
        EventSystem.Drag(bone.gameObject, at, at + new Vector2(0, 150), 5);
    }

    // Holds the sprite tool down, moves it onto the piece and keeps it there until done.
    static void Rub(Component tool, Component piece, Func<bool> done)
    {
        SpriteDrag drag = tool.GetComponent<SpriteDrag>();
        // Waits for the tool's SpriteDrag, which the view switches on when the step starts.
        Assert.True(Host.RunUntil(() => drag.isActiveAndEnabled, 3), tool.name);
        // One frame pressed on the tool grabs it; the still-held pointer is then moved onto the
        // piece and kept there until done holds, then released.
        Host.SetMouse(Px(tool), true);
        Host.Step();
        Host.SetMouse(Px(piece), true);
        Assert.True(Host.RunUntil(done, 6), piece.name);
        Host.SetMouse(Px(piece), false);
        Host.Step();
    }

    /// <summary>
    /// Runs the four build steps from the first bar, style with cutting, colour with the brush,
    /// glue, then stick, and presses Finish.
    /// </summary>
    static void MakeProp(PropDesignManager m, string style, string color, bool eyes)
    {
        PropDesignUIController ui = m.uiController;
        PropDesignViewController view = m.viewController;
        // firstContent's children are the step buttons in order: style, colour, glue, stick.
        Tap(ui.firstContent.GetChild(0));
        Tap(ui.photoboothIcons.Find(style));
        // The scissors rub each of the four cut pieces until its alpha is 0.06 or less.
        foreach (SpriteRenderer piece in new[] { view.cut1, view.cut2, view.cut3, view.cut4 })
        {
            Rub(view.jianDao, piece, () => piece.color.a <= 0.06f);
        }
        if (eyes)
        {
            Rub(view.knife, view.cut_eye_l, () => view.cut_eye_l.color.a <= 0.05f);
            // One cut takes both eyes.
            Assert.True(Host.RunUntil(() => view.cut_eye_r.color.a == 0, 1));
        }
        // Cutting is over when the view's step reads 1 and the knife is hidden.
        Assert.True(Host.RunUntil(() => view.step == 1 && !view.knife.gameObject.activeSelf, 1));

        Tap(ui.secondIconBar.Find("BtnBack"));
        Tap(ui.firstContent.GetChild(1));
        Tap(ui.shimmeringIcons.Find(color));
        // Brushing styleTop ends when the view's step reaches 2.
        Rub(view.brush, view.styleTop, () => view.step == 2);
        Tap(ui.secondIconBar.Find("BtnBack"));
        // The glue step takes only a tap on its button; the stick step then opens the stick icons.
        Tap(ui.firstContent.GetChild(2));
        Tap(ui.firstContent.GetChild(3));
        Tap(ui.woodIcons.Find("3"));
        Tap(ui.buttonFinish);
    }

    // ---- the scenes: only what the scripts look up

    static GameObject At(string name, Transform parent, float x, float y, params Type[] types)
    {
        GameObject go = Scenes.Make(name, parent, types);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static void BuildPhotoBooth()
    {
        // The UI pieces below hang on the canvas that BuildStage returns.
        Transform canvas = Scenes.BuildStage();
        PhotoBoothDesignManager m = Scenes.Make<PhotoBoothDesignManager>("Manager", null);
        m.mask = Scenes.Make<Image>("Mask", canvas);
        // The intro: a mask on the canvas, the character with its animator, the bubble with its text.
        PhotoBoothDesignDialogController d = m.dialogController = Scenes.Make<PhotoBoothDesignDialogController>("Dialog", null);
        (d.mask, d.jasmine, d.dialog) = (Scenes.Make<Image>("DialogMask", canvas), Figure("Jasmine", null), Bubble("Bubble", null));

        PhotoBoothDesignViewController view = m.viewController = Scenes.Make<PhotoBoothDesignViewController>("View", null);
        view.anchorLeftContent = Scenes.Make("Left", view.transform).transform;
        view.anchorRightContent = Scenes.Make("Right", view.transform).transform;
        view.pbSprite = Scenes.Make<SpriteRenderer>("Pb", view.transform);
        view.replaceParticle = Scenes.Make<ParticleSystem>("Particle", view.transform);

        PhotoBoothDesignUIController ui = m.uiController = Scenes.Make<PhotoBoothDesignUIController>("UI", canvas);
        ui.buttonFinish = Btn("Finish", canvas, ui.OnClickFinish);
        ui.firstIconBar = Bar("FirstBar", canvas);
        ui.secondIconBar = Bar("SecondBar", canvas);
        Btn("Back", ui.secondIconBar, ui.HideSecondBar);
        ui.secondContent = Rect("Content", ui.secondIconBar);
        // ChangePb methods match sets by index: Set1 shows Pb1, whose icons call ChangePb1 with
        // the icon's id.
        Action<string>[] change = { view.ChangePb1, view.ChangePb2, view.ChangePb3, view.ChangePb4, view.ChangePb5, view.ChangePb6 };
        RectTransform[] sets = new RectTransform[6];
        for (int i = 0; i < 6; i++)
        {
            RectTransform set = sets[i] = Icons("Pb" + (i + 1), ui.transform, change[i], true, "1", "2", "3");
            // set is declared inside the loop, so each Set button's lambda keeps its own set
            // rather than the last one.
            Btn("Set" + (i + 1), ui.firstIconBar, () => ui.ShowSecondIconBar(set));
        }
        (ui.pb1Icons, ui.pb2Icons, ui.pb3Icons, ui.pb4Icons, ui.pb5Icons, ui.pb6Icons) = (sets[0], sets[1], sets[2], sets[3], sets[4], sets[5]);
        ui.bottomBarLeft = Rect("BottomLeft", canvas);
        ui.bottomBarRight = Rect("BottomRight", canvas);

        HangCurtainViewController hang = m.hangViewController = Scenes.Make<HangCurtainViewController>("Hang", null);
        hang.content = Scenes.Make("Content", hang.transform).transform;
        hang.pb = Scenes.Make<Armature>("Pb", hang.content);
        hang.particleLeft = Scenes.Make<ParticleSystem>("ParticleL", hang.content);
        hang.particleRight = Scenes.Make<ParticleSystem>("ParticleR", hang.content);
        hang.jiazi_L = Scenes.Make<SpriteRenderer>("JiaziL", hang.content);
        hang.jiazi_R = Scenes.Make<SpriteRenderer>("JiaziR", hang.content);
        // A 4-by-4 sprite that the hang view puts on each jiazi once hung; the test compares it by
        // identity.
        hang.huangedJiazi = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
        // The screwdriver has no canvas above it, so Tap waits for its collider, which starts off;
        // it also starts hidden, and it is tapped through its Button.
        hang.screwdriver = Scenes.Make("Screwdriver", hang.content, typeof(BoxCollider2D)).transform;
        hang.screwdriver.GetComponent<Collider2D>().enabled = false;
        hang.screwdriver.gameObject.AddComponent<Button>().onClick.AddListener(hang.OnClickScrewdriver);
        Scenes.Make("Hint", hang.screwdriver);
        hang.screwdriver.gameObject.SetActive(false);
        // The left side sits at x -1, the right at x 1.
        hang.boneLeft = Side(hang, ui.bottomBarLeft, -1);
        hang.boneRight = Side(hang, ui.bottomBarRight, 1);
    }

    // One curtain side: the bar's items with their targets under the hang view, and the bone.
    static Transform Side(HangCurtainViewController hang, RectTransform bar, float x)
    {
        string[] items = { "Item1", "Item2", "Item2_1", "Item3", "Item4" };
        // Hover handlers are matched to items by index; Item2 and Item2_1 share OnItem2ToolHover.
        UnityAction<CollisionTriggerTool>[] hovers = { hang.OnItem1ToolHover, hang.OnItem2ToolHover, hang.OnItem2ToolHover, hang.OnItem3ToolHover, hang.OnItem4ToolHover };
        for (int i = 0; i < 5; i++)
        {
            GameObject item = Scenes.Make(items[i], bar, typeof(RectTransform), typeof(UGUIDrag), typeof(CollisionTriggerTool));
            CollisionTriggerTool tool = item.GetComponent<CollisionTriggerTool>();
            tool.drager = item.GetComponent<UGUIDrag>();
            // The drag handle starts disabled, so HangSide waits for it.
            tool.drager.enabled = false;
            tool.drager.dragTarget = Scenes.Make<Image>("default", item.transform).transform;
            tool.draggingTip = Scenes.Make("Tip", hang.content);
            tool.draggingTip.SetActive(false);
            tool.OnHover.AddListener(hovers[i]);
            // Item3, at index 3, gets two targets; every other item gets one.
            for (int k = 0; k < (i == 3 ? 2 : 1); k++)
            {
                // The name joins side, item and target index: x -1, item 3, target 1 gives
                // Target-131; a child with the same name goes under the dragging tip.
                string name = "Target" + x + i + k;
                // Targets lie at x times (2 + 2k), y 2i: for the right side, Item3's two targets
                // are at (2, 6) and (4, 6).
                GameObject target = At(name, hang.content, x * (2 + 2 * k), 2 * i, typeof(SpriteRenderer), typeof(BoxCollider2D));
                target.GetComponent<SpriteRenderer>().enabled = false;
                tool.targets.Add(target.GetComponent<Collider2D>());
                Scenes.Make(name, tool.draggingTip.transform);
            }
        }
        // The bone rests at x times 3, y -3, so the right one is at (3, -3); its collider starts
        // off, and its OnComplete calls OnHangOver.
        GameObject bone = At("Bone", hang.content, x * 3, -3, typeof(BoxCollider2D), typeof(SpriteDrag), typeof(HangBoneTool));
        bone.GetComponent<Collider2D>().enabled = false;
        bone.GetComponent<HangBoneTool>().dragTip = Scenes.Make("DragTip", bone.transform);
        bone.GetComponent<HangBoneTool>().dragTip.SetActive(false);
        bone.GetComponent<HangBoneTool>().OnComplete.AddListener(hang.OnHangOver);
        return bone.transform;
    }

    static void BuildProps()
    {
        Transform canvas = Scenes.BuildStage();
        PropDesignManager m = Scenes.Make<PropDesignManager>("Manager", null);
        m.mask = Scenes.Make<Image>("Mask", canvas);
        PropDesignDialogController d = m.dialogController = Scenes.Make<PropDesignDialogController>("Dialog", null);
        (d.mask, d.jasmine, d.dialog) = (Scenes.Make<Image>("DialogMask", canvas), Figure("Jasmine", null), Bubble("Bubble", null));

        // Pieces at least 2 apart, so a tool held on one touches no other; the tools wait 4 to the right.
        PropDesignViewController view = m.viewController = Scenes.Make<PropDesignViewController>("View", null);
        view.anchorLeftContent = Scenes.Make("Left", view.transform).transform;
        Transform tools = view.anchorRightContent = Scenes.Make("Right", view.transform).transform;
        // Design is offset to x -2 inside the view.
        Transform design = view.designContent = At("Design", view.transform, -2, 0).transform;
        view.style = At("Style", design, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        SpriteRenderer[] pieces = new SpriteRenderer[6];
        for (int i = 0; i < 6; i++)
        {
            // Pieces fill a two-column grid with x = 2(i % 2) - 2 and y = 2 - 2(i / 2): Cut1 (-2,
            // 2), Cut2 (0, 2), Cut3 (-2, 0), Cut4 (0, 0), EyeL (-2, -2), StyleTop (0, -2).
            pieces[i] = At(new[] { "Cut1", "Cut2", "Cut3", "Cut4", "EyeL", "StyleTop" }[i], design, 2 * (i % 2) - 2, 2 - 2 * (i / 2), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // Unit-size colliders, so pieces 2 apart never overlap.
            pieces[i].gameObject.AddComponent<BoxCollider2D>().size = Vector2.one;
        }
        (view.cut1, view.cut2, view.cut3, view.cut4, view.cut_eye_l, view.styleTop) = (pieces[0], pieces[1], pieces[2], pieces[3], pieces[4], pieces[5]);
        // EyeR has no collider; the tests only watch it fade along with EyeL.
        view.cut_eye_r = Scenes.Make<SpriteRenderer>("EyeR", design);
        Scenes.Make<SpriteRenderer>("Stick", design);
        Transform gluePoints = Scenes.Make("GluePoints", design).transform;
        Scenes.Make("1", gluePoints);
        Scenes.Make("2", gluePoints);
        view.replaceParticle = Scenes.Make<ParticleSystem>("Replace", view.transform);
        view.completeParticle = Scenes.Make<ParticleSystem>("Complete", view.transform);
        view.glueDrop = Scenes.Make<SpriteRenderer>("GlueDrop", view.transform);
        view.glue = Scenes.Make<Animator>("Glue", tools);
        view.glue.gameObject.SetActive(false);
        // The scissors target the four cuts, the knife EyeL and the brush StyleTop, placed at y 2,
        // 0 and -2.
        view.jianDao = Tool("JianDao", tools, 2, view.OnJianDaoToolHoverCut, pieces.Take(4));
        view.knife = Tool("Knife", tools, 0, view.OnKnifeToolHoverCut, pieces.Skip(4).Take(1));
        view.brush = Tool("Brush", tools, -2, view.OnBurshHoverStyleTop, pieces.Skip(5));

        PropDesignUIController ui = m.uiController = Scenes.Make<PropDesignUIController>("UI", canvas);
        ui.buttonFinish = Btn("Finish", canvas, ui.OnClickFinish);
        ui.firstIconBar = Bar("FirstBar", canvas);
        ui.firstContent = Rect("Content", ui.firstIconBar);
        ui.secondIconBar = Bar("SecondBar", canvas);
        // The back button calls HideSecondBar with true.
        Btn("BtnBack", ui.secondIconBar, () => ui.HideSecondBar(true));
        ui.secondContent = Rect("Content", ui.secondIconBar);
        ui.photoboothIcons = Icons("Styles", ui.transform, view.ChangeStyle, true, "1", "2");
        ui.shimmeringIcons = Icons("Colors", ui.transform, view.ChangeColor, true, "1", "2");
        ui.woodIcons = Icons("Sticks", ui.transform, view.ShowStick, true, "3");
        UnityAction[] steps = { () => ui.ShowSecondIconBar(ui.photoboothIcons), () => ui.ShowSecondIconBar(ui.shimmeringIcons), view.ShowGlue, () => ui.ShowSecondIconBar(ui.woodIcons) };
        for (int i = 0; i < 4; i++)
        {
            Button step = Btn("Step" + i, ui.firstContent, steps[i]);
            // Only the first step button starts enabled.
            step.enabled = i == 0;
            foreach (string part in new[] { "OK", "Bg", "Icon", "Tip" })
            {
                // Each step button holds OK hidden and Bg, Icon and Tip shown.
                Scenes.Make(part, step.transform, typeof(Image)).SetActive(part != "OK");
            }
        }
        ui.progressBar = Scenes.Make<ProgressBar>("Progress", canvas, typeof(RectTransform));
        ui.progressBar.fill = Scenes.Make("Fill", ui.progressBar.transform).transform;
    }

    // A sprite tool, hidden off to the right: dragged by its collider, hovering over its targets.
    static Animator Tool(string name, Transform parent, float y, UnityAction hover, IEnumerable<SpriteRenderer> targets)
    {
        // At x 6 under its parent the tool sits clear of the pieces; SpriteDrag and the collider
        // let it be dragged, and SpriteCollisionTriggerTool reports hovers.
        GameObject go = At(name, parent, 6, y, typeof(Animator), typeof(BoxCollider2D), typeof(SpriteDrag), typeof(SpriteCollisionTriggerTool));
        Scenes.Make("Particle", go.transform, typeof(ParticleSystem));
        SpriteCollisionTriggerTool trigger = go.GetComponent<SpriteCollisionTriggerTool>();
        // The tool's targets are the pieces' colliders, in the order given.
        trigger.targets.AddRange(targets.Select(t => t.GetComponent<Collider2D>()));
        trigger.OnHover.AddListener(hover);
        // The tool starts hidden, so Rub waits until its SpriteDrag is active.
        go.SetActive(false);
        return go.GetComponent<Animator>();
    }
}
