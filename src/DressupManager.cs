/*
 * Drives the dressup page. Awake publishes the instance, and StartPreLoad queues one sprite per
 * distinct icon before the base loader runs. Once the loading screen is removed, it starts the
 * intro dialog, whose end calls StartGame to show the finish button, the first icon bar and the
 * idle character.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class DressupManager : GamePageManager
{

    public static DressupManager Instance;

    [Space]
    public DressupUIController uiController;

    public DressupViewController viewController;

    public DressupDialogController dialogController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    public override void StartPreLoad()
    {
        var assetList = new List<Asset>();
        // Keeps each icon from being queued twice across props. Stick keys carry a "stick_" prefix
        // so they stay apart from style_color keys; for example, two props with style "a" and
        // color "b" queue a_b.png only once.
        var queuedKeys = new Dictionary<string,bool>();
        foreach(var data in GameManager.Instance.diyProps)
        {
            string key = data.style + "_" + data.color;
            if (!queuedKeys.ContainsKey(key))
            {
                var url = "Module5/diyIcons/" + key + ".png";
                assetList.Add(CreateAsset(url));
                queuedKeys[key] = true;
            }
            
            if(!queuedKeys.ContainsKey("stick_" + data.stick))
            {
                var url = "Module5/diyIcons/" + data.stick + ".png";
                assetList.Add(CreateAsset(url));
                queuedKeys["stick_" + data.stick] = true;
            }
        }
        AddPreloadAssets(assetList);
        base.StartPreLoad();
    }

    private Asset CreateAsset(string url, AssetType type = AssetType.Sprite)
    {
        return new Asset()
        {
            path = url,
            pivot = Vector2.one * 0.5f,
            type = type,
            meshType = SpriteMeshType.FullRect,
        };
    }

    protected override void OnLoadingRemoved()
    {
        // The coroutine runs on the dialog's own object, which the dialog destroys when it ends.
        dialogController.StartCoroutine(dialogController.ShowDialog());
        ModuleManager.Instance.EnterModule("dailycare1.0_core_dressup", false);
    }

    public void StartGame()
    {
        uiController.ShowFinishBtn();
        uiController.ShowFirstIconBar();
        viewController.jamsime.gameObject.SetActive(true);
        viewController.jamsime.GetComponentInChildren<Animator>().Play("jasmine_standby_breath_2");

    }

    protected override void OnUnlockAds()
    {
        uiController.UnlockIcons();
    }
}
