using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen (prefabs "Loading" and "Loading2"). It lives through the scene switch it starts;
/// the new page removes it with Remove once that page is ready.
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// The running loading screen, or null when none is up.
    /// </summary>
    public static Loading current;
    /// <summary>
    /// Name of the scene the last load left.
    /// </summary>
    public static string prevSceneName;

    public string nextScene;
    /// <summary>
    /// Seconds the old scene stays before the load starts, so its closing tweens can finish.
    /// </summary>
    public float delay = 0f;
    /// <summary>
    /// When false the screen is never shown: the old scene stays in view until the new one replaces it.
    /// </summary>
    public bool showLoadingAlways = true;
    [HideInInspector]
    public bool loadingProgressIsEnd;

    public event Action<Loading> OnLoadEnd;
    public event Action<Loading> OnRemoved;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    // The caller sets nextScene, delay and showLoadingAlways right after Instantiate, so they are
    // read from here on.
    IEnumerator Start()
    {
        if (!showLoadingAlways)
        {
            ShowView(false);
        }
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        prevSceneName = SceneManager.GetActiveScene().name;
        yield return SceneManager.LoadSceneAsync(nextScene);
        loadingProgressIsEnd = true;
        if (OnLoadEnd != null)
        {
            OnLoadEnd(this);
        }
    }

    /// <summary>
    /// Hides the screen now and destroys it in a later frame, so listeners added to OnRemoved right
    /// after this call are still raised.
    /// </summary>
    public void Remove()
    {
        ShowView(false);
        StartCoroutine(RemoveLater());
    }

    IEnumerator RemoveLater()
    {
        yield return null;
        Destroy(gameObject);
        current = null;
        if (OnRemoved != null)
        {
            OnRemoved(this);
        }
    }

    void ShowView(bool show)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(show);
        }
    }
}
