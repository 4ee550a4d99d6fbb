using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the loading and common pop-up prefabs registered, and fails if a script threw.
/// The builders and steps the test files share are below.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "dailycare-test-prefs.txt");
        Host.Reset();
        GameManager.Instance.ResetAll();
        BasePageManager.sharedData.Clear();
        Loading.current = null;
        Loading.prevSceneName = null;
        Scenes.RegisterLoading();
        RegisterPopUps();
    }

    /// <summary>Loads a scene as the game would and runs its first frames.</summary>
    protected static void Load(string scene, Action builder)
    {
        Host.RegisterScene(scene, builder);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
        Host.Step();
        Host.Step();
    }

    /// <summary>Enters scene through the Loading prefab, as the pages do, and runs until the page removed it.</summary>
    protected static void Enter(string scene, Action builder, float maxSeconds = 1)
    {
        Host.RegisterScene(scene, builder);
        UnityEngine.Object.Instantiate(Resources.Load<Loading>("Loading")).nextScene = scene;
        Assert.True(Host.RunUntil(() => Loading.current == null, maxSeconds));
    }

    /// <summary>The pop-ups the game's Resources hold, as the scripts use them.</summary>
    static void RegisterPopUps()
    {
        PopUp<ConfirmPopUpController>("ConfirmPopUp", (pop, c) =>
        {
            pop.txtInfo = Scenes.Make<Text>("Info", c);
            Btn("Yes", c, pop.OnClickYES);
            Btn("No", c, pop.OnClickNO);
        });
        PopUp<GameTipAlertPopController>("GameTipAlertPop", (pop, c) =>
        {
            pop.word = Scenes.Make<Text>("Word", c);
            Btn("Close", c, pop.OnClickClose);
        });
        PopUp<RateUsPopUp>("RateUsPopUp", (pop, c) => Btn("Rate", c, pop.OnClickRate));
        PopUp<IapPopUp>("IapPopUp", (pop, c) =>
        {
            pop.p1 = Scenes.Make<Image>("P1", c).transform;
            pop.p2 = Scenes.Make<Image>("P2", c).transform;
            pop.btn1 = Btn("Btn1", pop.p1, pop.OnClickGetFullVersion).transform;
            pop.btn2 = Btn("Btn2", pop.p2, pop.OnClickGetAllContent).transform;
            Btn("BtnRestore", c, pop.OnClickRestore);
            pop.btnClose = Btn("BtnClose", c, pop.OnClickClose);
        });
        Host.RegisterPrefab("BlockLayer", () => Scenes.Make("BlockLayer", null, typeof(Canvas), typeof(GraphicRaycaster), typeof(Image), typeof(BlockLayer)));
        Host.RegisterPrefab("IconParticle", () => Scenes.Make("IconParticle", null, typeof(ParticleSystem)));
    }

    /// <summary>Registers pop-up prefab name: T over its mask and container; fill adds what the container holds.</summary>
    protected static void PopUp<T>(string name, Action<T, RectTransform> fill) where T : Component
    {
        Host.RegisterPrefab(name, () =>
        {
            T pop = Scenes.Make<T>(name, null, typeof(RectTransform));
            typeof(T).GetField("mask").SetValue(pop, Scenes.Make<Image>("Mask", pop.transform));
            RectTransform c = Rect("Container", pop.transform);
            typeof(T).GetField("container").SetValue(pop, c);
            fill(pop, c);
            return pop.gameObject;
        });
    }

    protected static RectTransform Rect(string name, Transform parent, params Type[] components)
    {
        return (RectTransform)Scenes.Make(name, parent, components.Prepend(typeof(RectTransform)).ToArray()).transform;
    }

    /// <summary>An icon bar: a nested canvas with its own raycaster, as the UI controllers switch them.</summary>
    protected static RectTransform Bar(string name, Transform parent) { return Rect(name, parent, typeof(Canvas), typeof(GraphicRaycaster)); }

    protected static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button b = Scenes.Make<Button>(name, parent, typeof(Image));
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A tool icon, a toggle unless told not, that calls click.</summary>
    protected static ToolIconButton Icon(string name, Transform parent, UnityAction click, bool toggle = true)
    {
        ToolIconButton icon = Scenes.Make<ToolIconButton>(name, parent, toggle ? new[] { typeof(Image), typeof(Toggle) } : new[] { typeof(Image) });
        if (click != null)
        {
            icon.onClickEvent.AddListener(click);
        }
        return icon;
    }

    /// <summary>A set of icons, one toggle group if toggles; icon id calls pick(id).</summary>
    protected static RectTransform Icons(string name, Transform parent, Action<string> pick, bool toggles, params string[] ids)
    {
        RectTransform set = Rect(name, parent, typeof(ToggleGroup));
        foreach (string id in ids)
        {
            ToolIconButton icon = Icon(id, set, () => pick(id), toggles);
            if (toggles)
            {
                icon.GetComponent<Toggle>().group = set.GetComponent<ToggleGroup>();
            }
        }
        return set;
    }

    /// <summary>A character: its transform over an armature with the animator.</summary>
    protected static Transform Figure(string name, Transform parent)
    {
        Transform t = Scenes.Make(name, parent).transform;
        Scenes.Make("armature", t, typeof(Animator));
        return t;
    }

    /// <summary>Jasmine as every level's scripts look her up: each BodyPart renderer over a bare-skin renderer, other hair, her particles and an animator.</summary>
    protected static BodyPart Jasmine(Transform parent)
    {
        BodyPart part = Scenes.Make<BodyPart>("Jasmine", parent);
        Scenes.Make("armature", part.transform, typeof(Animator));
        Fill(part, n => Scenes.Make<SpriteRenderer>(n, Scenes.Make(n + "Skin", part.transform, typeof(SpriteRenderer)).transform));
        Fill(part, n => Scenes.Make<ParticleSystem>(n, part.transform));
        part.otherHair = Scenes.Make<SpriteRenderer>("otherHair", part.transform);
        return part;
    }

    /// <summary>Sets each public field of type T on owner to make(its name).</summary>
    protected static void Fill<T>(Component owner, Func<string, T> make)
    {
        foreach (FieldInfo f in owner.GetType().GetFields())
        {
            if (f.FieldType == typeof(T))
            {
                f.SetValue(owner, make(f.Name));
            }
        }
    }

    /// <summary>A speech bubble with its text, hidden until the dialogue shows it.</summary>
    protected static Transform Bubble(string name, Transform parent)
    {
        GameObject go = Scenes.Make(name, parent);
        Scenes.Make("Text", go.transform, typeof(TextMesh));
        go.SetActive(false);
        return go.transform;
    }

    /// <summary>A 2 s clip, registered under its Resources path.</summary>
    protected static AudioClip Clip(string path)
    {
        AudioClip clip = AudioClip.Create(path, 88200, 1, 44100, false);
        Host.RegisterAsset(path, clip);
        return clip;
    }

    protected static string[] Played() { return AudioSource.allPlayed.Select(c => c.name).ToArray(); }

    protected static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, expected + " != " + actual); }

    protected static Vector2 Px(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

    /// <summary>A press and release at a screen point, one frame each.</summary>
    protected static void Press(Vector2 at)
    {
        Host.SetMouse(at, true);
        Host.Step();
        Host.SetMouse(at, false);
        Host.Step();
    }

    /// <summary>A press and release on the sprite under c.</summary>
    protected static void Press(Component c) { Press(Px(c)); }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }
}
