using System;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the start: the prefabs and scenes the scripts look up, built in memory.
/// </summary>
public static class Scenes
{
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // Passing false keeps the local position, rotation and scale as made, rather than
        // reworking them to hold a world placement under the new parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Make<T>(string name, Transform parent, params Type[] components) where T : Component
    {
        return Make(name, parent, components).AddComponent<T>();
    }

    /// <summary>The loading screens: a Loading component over a view that it hides and shows.</summary>
    public static void RegisterLoading()
    {
        foreach (string path in new[] { "Loading", "Loading2" })
        {
            // Each pass has its own path, so every factory names its object after its own prefab.
            Host.RegisterPrefab(path, () =>
            {
                GameObject go = Make(path, null, typeof(Loading));
                Make("View", go.transform, typeof(Image));
                return go;
            });
        }
    }

    /// <summary>A camera tagged MainCamera, a canvas named and tagged Canvas, and an event system.</summary>
    public static Transform BuildStage()
    {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        canvas.tag = "Canvas";
        Make("EventSystem", null, typeof(EventSystem));
        return canvas.transform;
    }

    public static LaunchManager BuildLaunch()
    {
        BuildStage();
        LaunchManager launch = Make<LaunchManager>("LaunchManager", null);
        // Every store field gets a distinct id, so the ids that Program prints can be told apart.
        launch.ios_full_version = "ios.full_version";
        launch.ios_all_content = "ios.all_content";
        launch.gp_full_version = "gp.full_version";
        launch.gp_all_content = "gp.all_content";
        launch.amazon_full_version = "amazon.full_version";
        launch.amazon_all_content = "amazon.all_content";
        return launch;
    }

    static RectTransform Button(string name, Transform parent, params Type[] components)
    {
        GameObject go = Make(name, parent, typeof(Image));
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        // The cast holds because adding Image brings in a RectTransform, which replaces the plain
        // Transform.
        return (RectTransform)go.transform;
    }

    static Transform Character(string name, bool animator)
    {
        Transform t = Make(name, null).transform;
        GameObject armature = Make("armature", t, typeof(Armature));
        if (animator)
        {
            // The Animator goes on the armature child, never on the character root.
            armature.AddComponent<Animator>();
        }
        return t;
    }

    public static HomePageManager BuildHome()
    {
        Transform canvas = BuildStage();
        HomePageUIController ui = Make<HomePageUIController>("UI", canvas);
        ui.logo = Button("Logo", canvas, typeof(LogoController));
        Make("LogoAnim", ui.logo, typeof(Animator));
        // Program watches this transform's active state and x scale and clicks it, so the Button
        // and play scripts must sit on this object itself.
        ui.btnPlay = Button("BtnPlay", canvas, typeof(Button), typeof(UITouchScale), typeof(HomePagePlayButtonController));
        Make("ButtonPlay", ui.btnPlay, typeof(Image), typeof(DOTweenAnimation));
        ui.btnAudio = Button("BtnAudio", canvas, typeof(Toggle));
        ui.btnShop = Button("BtnShop", canvas, typeof(Button));
        ui.btnSound = Button("BtnSound", canvas, typeof(Button));
        ui.btnPrivacy = Button("BtnPrivacy", canvas, typeof(Button));
        ui.btnRateus = Button("BtnRateus", canvas, typeof(Button));
        // Play, audio and sound get no click listener here.
        ui.btnShop.GetComponent<Button>().onClick.AddListener(ui.OnClickShop);
        ui.btnPrivacy.GetComponent<Button>().onClick.AddListener(ui.ShowPrivacy);
        ui.btnRateus.GetComponent<Button>().onClick.AddListener(ui.ShowRateus);

        HomePageManager home = Make<HomePageManager>("HomePageManager", null);
        home.uiController = ui;
        home.nick = Character("Nick", false);
        home.dora = Character("Dora", false);
        home.jasmine = Character("Jasmine", true);
        return home;
    }
}
