/*
 * Shows the chosen style image on a SpriteRenderer. Each of the six ChangePb handlers takes an
 * index string from a UI event and clears any selection left in another icon group through the UI
 * controller. It then records the new group and builds a streaming-assets path such as
 * Pb/pb3_2.png. That path is stored in GameManager.Instance.pb, and LoadTexture is started to swap
 * the sprite. The UI controller is cached in Start, so the handlers depend on Start having run
 * first.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PhotoBoothDesignViewController : MonoBehaviour
{
    public Transform anchorLeftContent;
    public Transform anchorRightContent;

    public SpriteRenderer pbSprite;

    public ParticleSystem replaceParticle;


    /// <summary>
    /// Last index parsed from a ChangePb argument.
    /// </summary>
    private int m_CurrentPb = 0;

    private PhotoBoothDesignUIController m_uiController;

    private void Start()
    {
        // Taken from the design manager's instance; every ChangePb handler reads it.
        m_uiController = PhotoBoothDesignManager.Instance.uiController;
    }

    /// <summary>
    /// Slides both side anchors to local x = 0 over 0.5 s.
    /// </summary>
    public void Init()
    {
        anchorLeftContent.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutQuart);
        anchorRightContent.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutQuart);

    }

    #region Pb
    public void ChangePb1(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        // This comparison must come before currentPbIcons is overwritten below, because
        // CancelPrevPbSelected clears the toggle in the group stored there. Picking again in the
        // same group skips the cancel.
        if (m_uiController.currentPbIcons != m_uiController.pb1Icons)
        {
            m_uiController.CancelPrevPbSelected();
        }
        m_uiController.currentPbIcons = m_uiController.pb1Icons;

        // int.Parse throws a FormatException on a non-numeric argument, which ends the handler
        // before the path is stored or the image loaded.
        m_CurrentPb = int.Parse(i);

        // For example, i = "2" gives Pb/pb1_2.png; the same string is kept in GameManager and used
        // for the load.
        string url = "Pb/pb1_" + i + ".png";
        GameManager.Instance.pb = url;
        // Runs over later frames, so the finish button and particles below start before the new
        // image arrives.
        StartCoroutine(LoadTexture(url, pbSprite));


        m_uiController.ShowFinishBtn();

        replaceParticle.Play();
    }
    public void ChangePb2(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        if (m_uiController.currentPbIcons != m_uiController.pb2Icons)
        {
            m_uiController.CancelPrevPbSelected();
        }
        m_uiController.currentPbIcons = m_uiController.pb2Icons;

        m_CurrentPb = int.Parse(i);

        string url = "Pb/pb2_" + i + ".png";
        GameManager.Instance.pb = url;
        StartCoroutine(LoadTexture(url, pbSprite));

        m_uiController.ShowFinishBtn();

        replaceParticle.Play();
    }
    public void ChangePb3(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        if (m_uiController.currentPbIcons != m_uiController.pb3Icons)
        {
            m_uiController.CancelPrevPbSelected();
        }
        m_uiController.currentPbIcons = m_uiController.pb3Icons;

        m_CurrentPb = int.Parse(i);

        string url = "Pb/pb3_" + i + ".png";
        GameManager.Instance.pb = url;
        StartCoroutine(LoadTexture(url, pbSprite));

        m_uiController.ShowFinishBtn();

        replaceParticle.Play();
    }
    public void ChangePb4(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        if (m_uiController.currentPbIcons != m_uiController.pb4Icons)
        {
            m_uiController.CancelPrevPbSelected();
        }
        m_uiController.currentPbIcons = m_uiController.pb4Icons;

        m_CurrentPb = int.Parse(i);
        string url = "Pb/pb4_" + i + ".png";
        GameManager.Instance.pb = url;
        StartCoroutine(LoadTexture(url, pbSprite));

        m_uiController.ShowFinishBtn();

        replaceParticle.Play();
    }
    public void ChangePb5(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        if (m_uiController.currentPbIcons != m_uiController.pb5Icons)
        {
            m_uiController.CancelPrevPbSelected();
        }
        m_uiController.currentPbIcons = m_uiController.pb5Icons;

        m_CurrentPb = int.Parse(i);

        string url = "Pb/pb5_" + i + ".png";
        GameManager.Instance.pb = url;
        StartCoroutine(LoadTexture(url, pbSprite));

        m_uiController.ShowFinishBtn();

        replaceParticle.Play();
    }
    public void ChangePb6(string i)
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        if (m_uiController.currentPbIcons != m_uiController.pb6Icons)
        {
            m_uiController.CancelPrevPbSelected();
        }
        m_uiController.currentPbIcons = m_uiController.pb6Icons;

        m_CurrentPb = int.Parse(i);
        string url = "Pb/pb6_" + i + ".png";
        GameManager.Instance.pb = url;
        StartCoroutine(LoadTexture(url, pbSprite));


        m_uiController.ShowFinishBtn();

        replaceParticle.Play();
    }

    #endregion
    #region load image 
    /// <summary>
    /// Loads a PNG from streaming assets into sr as a sprite and, when a callback is given, reports
    /// true on success or false on a request error.
    /// </summary>
    IEnumerator LoadTexture(string url, SpriteRenderer sr, System.Action<bool> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // Destroys the previous sprite and its texture only when the sprite was made at
            // runtime (not packed), freeing the last load's memory. This runs once the request is
            // done, whether or not it failed.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D t = www.textureNonReadable;
                // Clamp keeps edge pixels from wrapping to the opposite side when sampled.
                t.wrapMode = TextureWrapMode.Clamp;
                // Uses the full texture with a centred pivot at 100 pixels per unit; for example,
                // a 512 x 512 image is 5.12 world units wide.
                sr.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100);
                if (callBack != null)
                    callBack(true);
            }
            else if (callBack != null)
                callBack(false);
        }

        // Releases the request's resources whether or not the load succeeded.
        www.Dispose();
    }
    #endregion
}
