/*
 * Map page manager. When loading ends it starts the menu reveal on MapViewController and shows
 * Rate Us after a completed level if it has never been shown. It then enters the map module.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class MapPageManager : GamePageManager
{
    public MapViewController viewController;

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartCoroutine(viewController.ShowMenus());
        // Removing LevelComplete stops a later visit from retriggering. Once ShowRateUs is saved,
        // this branch is skipped for good while that key exists.
        if (sharedData.ContainsKey("LevelComplete") && !PlayerPrefs.HasKey("ShowRateUs")) {
            sharedData.Remove("LevelComplete");
            StartCoroutine(ShowRateUs());
        }
        // Coming from StoryPage always passes false; other entries pass true unless ads were
        // removed by purchase.
        if (Loading.prevSceneName != "StoryPage")
            ModuleManager.Instance.EnterModule("dailycare1.0_map", !PluginManager.Instance.IsAdRemovedByIAP);
        else
            ModuleManager.Instance.EnterModule("dailycare1.0_map", false);
    }

    IEnumerator ShowRateUs()
    {
        // Two end-of-frame waits put the popup's creation a couple of frames after the scene has
        // started.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        RateUsPopUp rateUs = Instantiate<RateUsPopUp>(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        rateUs.transform.localScale = Vector3.one;
        rateUs.transform.localPosition = new Vector3(0, 0, 0);
        // Saved right after the popup is created, so later level completions skip it.
        PlayerPrefs.SetInt("ShowRateUs", 1);
        PlayerPrefs.Save();
    }

    protected override void OnUnlockAds()
    {

    }
}
