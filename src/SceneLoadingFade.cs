/*
 * An overlay that survives scene changes and fades its CanvasGroup in, loads nextScene while
 * opaque, then fades out and destroys itself. The events fire in this order: OnLoadStart after the
 * delay, OnLoading just before the load begins, and OnLoadEnd after the fade-out. If nextScene is
 * empty, the overlay stops after fading in and stays opaque and alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SceneLoadingFade : MonoBehaviour
{
    public CanvasGroup group;
    public float tweenTime = 0.5f;
    public float delay = 0f;
    public string nextScene;

    public event Action OnLoadStart;

    void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
        Vector3 position = this.transform.position;
        // The z value is set 100 units below the camera's near-plane z. For example, a camera at z
        // -10 with a near clip of 0.3 gives -109.7.
        position.z = Camera.main.transform.position.z + Camera.main.nearClipPlane - 100;
        this.transform.position = position;
    }

    /// <summary>
    /// Runs as a coroutine, so each yield spreads the sequence across frames.
    /// </summary>
    IEnumerator Start()
    {
        group.alpha = 0;
        yield return new WaitForSeconds(delay);
        if (this.OnLoadStart != null)
        {
            this.OnLoadStart();
        }
        yield return group.DOFade(1, this.tweenTime).WaitForCompletion();
        if (!string.IsNullOrEmpty(nextScene))
        {
            if (this.OnLoading != null)
            {
                this.OnLoading();
            }
            m_ao = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
            while (!m_ao.isDone)
            {
                yield return 0;
            }
            m_ao = null;
            // Runs after the old scene is gone, when its assets are no longer referenced.
            Resources.UnloadUnusedAssets();
            yield return group.DOFade(0, this.tweenTime).WaitForCompletion();
            if (this.OnLoadEnd != null)
            {
                this.OnLoadEnd();
            }
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// This is non-null only while a load is in progress; Update logs its progress during that
    /// time.
    /// </summary>
    AsyncOperation m_ao;

    void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
    }

    public event Action OnLoading;
    public event Action OnLoadEnd;
}
