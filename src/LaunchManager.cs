/*
 * Startup sequence. It fixes the frame rate, turns off multi-touch and copies the store's purchase
 * ids into UnlockManager. It then restores the saved volume and registers a network check
 * callback. When that callback fires it waits five seconds and loads HomePage through the Loading2
 * prefab.
 */
using UnityEngine;
using System.Collections;

public class LaunchManager : MonoBehaviour
{
    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;

    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        // The iOS ids are the default; on Android they are replaced below.
        UnlockManager.full_version = ios_full_version;
        UnlockManager.all_content = ios_all_content;

        if (Application.platform == RuntimePlatform.Android) {
            int value = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // A platformCode of 32 selects the Google Play ids; any other Android value selects
            // the Amazon ids.
            if (value == 32) {
                UnlockManager.full_version = gp_full_version;
                UnlockManager.all_content = gp_all_content;
            }
            else {
                UnlockManager.full_version = amazon_full_version;
                UnlockManager.all_content = amazon_all_content;
            }
        }

        yield return new WaitForSeconds(0.12f);
        ModuleManager.Instance.EnterModule("dailycare1.0_studio", false);
        // A stored 1 gives full volume and 0 gives silence, the same encoding HomePageUIController
        // writes.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);

        PluginManager.Instance.AddNetworkCheckCallBack((obj) =>
       {
           StartCoroutine(Launch());
       });
    }

    IEnumerator Launch()
    {
        yield return new WaitForSeconds(5f);
        Loading loading = Instantiate(Resources.Load<Loading>("Loading2"));
        // HomePage is loaded only from this coroutine, which runs once the network check callback
        // fires.
        loading.showLoadingAlways = false;
        loading.nextScene = "HomePage";
    }
}
