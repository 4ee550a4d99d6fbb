/*
 * Runs the photo page's on-screen controls: DOTween anchor tweens slide buttons and icon bars in
 * and out, tool panels are swapped into a shared second bar, and a capture sequence reads the
 * screen into the decoration photo. While a control is moving, its button or bar raycaster is
 * disabled, and the tween's OnComplete re-enables it, so input only works once the control has
 * arrived. Each show or hide first kills running tweens on the same transform so a reversed move
 * does not fight one in progress. Capture runs from OnCamera through the delayed PlayCameraFlash
 * and the StartPhoto coroutine, which ends by asking PhotoManager to show the decoration view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Mg;
using UnityEngine;
using UnityEngine.UI;

public class PhotoUIController : MonoBehaviour
{
    public Button buttonFinish;

    public Button buttonBack;

    public Button buttonCamera;

    public RectTransform firstIconBar;

    public RectTransform secondIconBar;

    public RectTransform secondContent;

    public RectTransform penIcons;

    public RectTransform frameIcons;

    public RectTransform decoraIcons;

    public Image mask;

    /// <summary>
    /// Makes ShowFinishBtn play its sound and slide only once; only OnBack clears it.
    /// </summary>
    private bool m_ShowedFinised;

    public GameObject gestureAnimDraw;

    public GameObject cameraBtnTip;

    /// <summary>
    /// Tool panels start hidden and are shown one at a time by ShowSecondIconBar; the camera tip
    /// stays hidden until ShowCameraButton's pop-in finishes.
    /// </summary>
    private void Awake()
    {
        this.penIcons.gameObject.SetActive(false);
        this.frameIcons.gameObject.SetActive(false);
        this.decoraIcons.gameObject.SetActive(false);
        this.cameraBtnTip.SetActive(false);
    }

    /// <summary>
    /// Puts the camera button back in its pre-capture state before popping it in: flash animator
    /// object off, inner image tweens killed and scale reset, and the photo child returned to the
    /// origin. StartPhoto raises that child to y 322, so without the reset a later visit would
    /// start with it raised. The button then scales from 0 to 0.3 after a 0.2 s delay and is
    /// clickable only when that ends.
    /// </summary>
    public void ShowCameraButton()
    {
        this.buttonCamera.GetComponentInChildren<Animator>(true).gameObject.SetActive(false);
        this.buttonCamera.gameObject.SetActive(true);
        this.buttonCamera.enabled = false;
        Transform image = this.buttonCamera.transform.FindChild("Image");
        image.DOKill();
        image.localScale = Vector3.one;
        this.buttonCamera.transform.FindChild("photo").localPosition = Vector3.zero;
        this.buttonCamera.transform.localScale = Vector3.zero;
        this.buttonCamera.transform.DOScale(0.3f, 0.75f).SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete(delegate
        {
            this.buttonCamera.enabled = true;
            if (this.cameraBtnTip)
            {
                this.cameraBtnTip.SetActive(true);
            }
        });
    }

    public void ShowFinishBtn()
    {
        if (this.m_ShowedFinised)
        {
            return;
        }
        this.m_ShowedFinised = true;
        AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
        this.buttonFinish.enabled = false;
        this.buttonFinish.transform.DOKill(false);
        (this.buttonFinish.transform as RectTransform).DOAnchorPosX(-60f, 0.5f, false).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            this.buttonFinish.enabled = true;
        });
    }

    public void HideFinishBtn()
    {
        this.buttonFinish.enabled = false;
        this.buttonFinish.transform.DOKill(false);
        (this.buttonFinish.transform as RectTransform).DOAnchorPosX(60f, 0.5f, false).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Sends the finish button and both bars off screen, with bar raycasters off so no tool can be
    /// picked during exit. It then spawns the Loading prefab from Resources with MapPage as the
    /// next scene and sets LevelComplete in the shared data.
    /// </summary>
    public void OnClickFinish()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
        this.buttonFinish.transform.DOKill(false);
        (this.buttonFinish.transform as RectTransform).DOAnchorPosX(60f, 0.5f, false).SetEase(Ease.InBack);
        this.buttonFinish.enabled = false;
        this.firstIconBar.DOKill(false);
        this.firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        this.firstIconBar.DOAnchorPosX(-90f, 0.5f, false).SetEase(Ease.InCubic);
        this.secondIconBar.DOKill(false);
        this.secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        // The second bar is deactivated only after its slide ends, so it stays visible while
        // moving.
        this.secondIconBar.DOAnchorPosX(-150f, 0.5f, false).OnComplete(delegate
        {
            this.secondIconBar.gameObject.SetActive(false);
        });
        Loading loading = UnityEngine.Object.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
        loading.nextScene = "MapPage";
        BasePageManager.sharedData["LevelComplete"] = true;
    }

    /// <summary>
    /// Makes the same bar moves as OnClickFinish but leaves raycasters and scenes alone.
    /// </summary>
    public void HideSideBars()
    {
        this.firstIconBar.DOKill(false);
        this.firstIconBar.DOAnchorPosX(-90f, 0.5f, false).SetEase(Ease.InCubic);
        this.secondIconBar.DOKill(false);
        this.secondIconBar.DOAnchorPosX(-150f, 0.5f, false).OnComplete(delegate
        {
            this.secondIconBar.gameObject.SetActive(false);
        });
    }

    public void ShowBackButton()
    {
        this.buttonBack.enabled = false;
        this.buttonBack.transform.DOKill(false);
        (this.buttonBack.transform as RectTransform).DOAnchorPosX(60f, 0.5f, false).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            this.buttonBack.enabled = true;
        });
    }

    public void HideBackButton()
    {
        this.buttonBack.enabled = false;
        this.buttonBack.transform.DOKill(false);
        (this.buttonBack.transform as RectTransform).DOAnchorPosX(-65f, 0.5f, false).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// Switches the decoration controller to Edit, then slides the first bar to x 73; its raycaster
    /// is enabled only on arrival.
    /// </summary>
    public void ShowFirstIconBar()
    {
        PhotoManager.Instance.decoraViewController.state = PhotoDecoraViewController.State.Edit;
        AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
        this.firstIconBar.DOKill(false);
        this.firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        this.firstIconBar.DOAnchorPosX(73f, 0.5f, false).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            this.firstIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }

    public void HideFirstIconBar()
    {
        this.firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        this.firstIconBar.DOKill(false);
        this.firstIconBar.DOAnchorPosX(-90f, 0.5f, false).SetEase(Ease.InCubic);
    }

    /// <summary>
    /// The bar argument is one of the three tool panels; only the pen panel switches the controller
    /// to Draw and shows the draw gesture hint.
    /// </summary>
    public void ShowSecondIconBar(RectTransform bar)
    {
        if (bar == this.penIcons)
        {
            PhotoManager.Instance.decoraViewController.state = PhotoDecoraViewController.State.Draw;
            PhotoManager.Instance.decoraViewController.OnClickNone(null);
            if (this.gestureAnimDraw)
            {
                this.gestureAnimDraw.gameObject.SetActive(true);
            }
        }
        else
        {
            PhotoManager.Instance.decoraViewController.state = PhotoDecoraViewController.State.Edit;
        }
        AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
        this.HideFirstIconBar();
        this.secondIconBar.gameObject.SetActive(true);
        this.ClearSecondbar();
        bar.gameObject.SetActive(true);
        // The panel is moved under secondContent, so ClearSecondbar must first park any panel
        // already there.
        bar.SetParent(this.secondContent);
        // The panel starts one own height above its slot and drops to y 0 after a 0.4 s delay. For
        // a 400-high panel it goes from y 400 to 0 between 0.4 s and 0.9 s, as the 0.5 s bar slide
        // finishes.
        bar.anchoredPosition = new Vector2(0f, bar.sizeDelta.y);
        // secondContent takes the panel's height and is reset to the origin.
        this.secondContent.sizeDelta = new Vector2(this.secondContent.sizeDelta.x, bar.sizeDelta.y);
        this.secondContent.anchoredPosition = Vector2.zero;
        this.secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
        this.secondIconBar.DOKill(false);
        this.secondIconBar.DOAnchorPosX(66f, 0.5f, false).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            this.secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
        });
        bar.DOKill(false);
        bar.DOAnchorPosY(0f, 0.5f, false).SetDelay(0.4f);
    }

    /// <summary>
    /// Only child 0 is handled, so secondContent is expected to hold at most one panel. The panel
    /// goes back under this controller, is parked at 2000,2000 and is deactivated so it can be
    /// shown again later.
    /// </summary>
    private void ClearSecondbar()
    {
        if (this.secondContent.childCount > 0)
        {
            RectTransform child = this.secondContent.GetChild(0) as RectTransform;
            child.SetParent(base.transform);
            child.anchoredPosition = new Vector2(2000f, 2000f);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The first bar slides back in while the second slides out; the parked panel is left for the
    /// next ClearSecondbar.
    /// </summary>
    public void HideSecondBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
        this.secondIconBar.DOKill(false);
        this.secondIconBar.DOAnchorPosX(-150f, 0.5f, false).OnComplete(delegate
        {
            this.secondIconBar.gameObject.SetActive(false);
        });
        this.ShowFirstIconBar();
    }

    public void UnlockIcons()
    {
        // The true argument includes inactive children, so panels hidden in Awake are unlocked
        // too.
        foreach (ToolIconButton icon in penIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock();
        }
        foreach (ToolIconButton icon in frameIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock();
        }
        foreach (ToolIconButton icon in decoraIcons.GetComponentsInChildren<ToolIconButton>(true))
        {
            icon.Unlock();
        }
    }

    public void OnCamera()
    {
        if (this.cameraBtnTip)
        {
            // The tip is destroyed for good; ShowCameraButton's check on it then fails, so it
            // never returns.
            UnityEngine.Object.Destroy(this.cameraBtnTip);
        }
        this.buttonCamera.enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
        // The mask is made fully transparent and moved to the end of its siblings, so it draws
        // last among them.
        this.mask.color = new Color(1f, 1f, 1f, 0f);
        this.mask.transform.SetAsLastSibling();
        this.mask.gameObject.SetActive(true);
        // The flash animator starts 0.2 s after the capture coroutine begins.
        base.Invoke("PlayCameraFlash", 0.2f);
        base.StartCoroutine(this.StartPhoto());
    }

    private void PlayCameraFlash()
    {
        this.buttonCamera.GetComponentInChildren<Animator>(true).gameObject.SetActive(true);
    }

    private IEnumerator StartPhoto()
    {
        // Poses start first, and the 0.8 s wait lets them play before the screen is read.
        PhotoManager.Instance.photoViewController.PhotoRandomAnim();
        yield return new WaitForSeconds(0.8f);
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float planeDistance = canvas.planeDistance;
        // The canvas plane is pushed to 10000 for the captured frame and restored after the read.
        canvas.planeDistance = 10000f;
        // ReadPixels must run after the frame has rendered, hence the end-of-frame wait. It copies
        // the whole screen into an RGB24 texture without mipmaps, and Apply uploads it.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);
        texture.Apply();
        yield return new WaitForEndOfFrame();
        canvas.planeDistance = planeDistance;
        AudioManager.Instance.PlaySoundEffect("UI/button_camera", 1f, 0f);
        // A 2048-square default-white Image on the canvas fades out over 0.5 s as the flash, then
        // is destroyed.
        GameObject go = new GameObject("__temp");
        Image flash = go.AddComponent<Image>();
        flash.rectTransform.sizeDelta = new Vector2(2048f, 2048f);
        go.transform.SetParent(canvas.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        yield return flash.DOFade(0f, 0.5f).WaitForCompletion();
        Destroy(go);
        // The previous photo's texture and sprite are destroyed before the new sprite replaces
        // them, so repeated captures do not keep old ones alive.
        if (PhotoManager.Instance.decoraViewController.photo.sprite && PhotoManager.Instance.decoraViewController.photo.sprite.texture)
        {
            DestroyImmediate(PhotoManager.Instance.decoraViewController.photo.sprite.texture);
            DestroyImmediate(PhotoManager.Instance.decoraViewController.photo.sprite);
        }
        // Centre pivot, 100 pixels per unit.
        PhotoManager.Instance.decoraViewController.photo.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f, 100f);
        yield return (this.buttonCamera.transform.FindChild("photo") as RectTransform).DOAnchorPosY(322f, 0.75f, false).WaitForCompletion();
        yield return new WaitForSeconds(0.5f);
        PhotoManager.Instance.ShowPhotoDecorationView();
    }

    public void OnBack()
    {
        // Lets the finish button slide in again on the next ShowFinishBtn.
        m_ShowedFinised = false;
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
        PhotoManager.Instance.ShowPhotoCameraView();
    }

    /// <summary>
    /// These forward camera start and end only while the decoration view is active.
    /// </summary>
    private void OnCameraStart()
    {
        if (PhotoManager.Instance.decoraViewController.gameObject.activeSelf)
        {
            PhotoManager.Instance.decoraViewController.OnCameraStart();
        }
    }

    public void OnCameraOver()
    {
        if (PhotoManager.Instance.decoraViewController.gameObject.activeSelf)
        {
            PhotoManager.Instance.decoraViewController.OnCameraOver();
        }
    }
}
