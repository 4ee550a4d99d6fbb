/*
 * Drives the photo page: after loading it plays an intro dialog, then it switches between the
 * camera view and the decoration view. Each switch fades a full-screen mask in over half a second,
 * swaps the active view while the mask is opaque, and fades the mask out before showing that
 * view's buttons. The static Instance is set in Awake, and the decoration controller reaches
 * uiController through it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PhotoManager : GamePageManager
{
    public static PhotoManager Instance;

    [Space]
    public PhotoUIController uiController;
    public PhotoViewController photoViewController;
    public PhotoDecoraViewController decoraViewController;

    public Transform dialog;
    public Transform jasmine;
    public AudioClip dialogClip;
    public Image mask;


    public GameObject gestureAnimZoom;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // When a saved character exists, the default first child under jasmine is destroyed and a
        // copy of the saved one takes its place at the local origin.
        if (GameManager.Instance.savedJasmine != null)
        {
            Destroy(jasmine.GetChild(0).gameObject);
            var copyJasmine = GameObject.Instantiate(GameManager.Instance.savedJasmine);
            copyJasmine.transform.parent = this.jasmine;
            copyJasmine.transform.localScale = Vector3.one;
            copyJasmine.transform.localPosition = Vector3.zero;
            copyJasmine.SetActive(true);

        }
        // Both start at zero scale, so they stay hidden until they are scaled up later; ShowDialog
        // grows the dialog.
        dialog.localScale = Vector3.zero;
        uiController.buttonCamera.transform.localScale = Vector3.zero;
        decoraViewController.Init();
        photoViewController.Init();
        photoViewController.gameObject.SetActive(true);
        decoraViewController.gameObject.SetActive(false);
    }

    public override void StartPreLoad()
    {
        List<BasePageManager.Asset> assets = new List<BasePageManager.Asset>();
        var a_pb = new BasePageManager.Asset();
        // One sprite is preloaded from GameManager's pb path, with a centred pivot and a full-rect
        // mesh, before the base preload runs.
        a_pb.path = GameManager.Instance.pb;
        a_pb.pivot = Vector2.one * 0.5f;
        a_pb.meshType = SpriteMeshType.FullRect;
        a_pb.type = BasePageManager.AssetType.Sprite;

        assets.Add(a_pb);

        AddPreloadAssets(assets);
        base.StartPreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_standby_breath_2");

        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_party", false);
        StartCoroutine(ShowDialog());

    }

    IEnumerator ShowDialog()
    {
        // About three seconds in all: a 0.5 s delay, a 0.25 s grow to half scale, a 2 s hold while
        // the sound and animation play, then a 0.25 s shrink. Only after that does the camera
        // button appear.
        yield return dialog.DOScale(Vector3.one * 0.5f, 0.25f).SetDelay(0.5f).SetEase(Ease.OutBack).WaitForCompletion();

        AudioManager.Instance.PlaySoundEffect(dialogClip, 1f, 0f);
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_m6_heygirls");
        yield return new WaitForSeconds(2f);
        
        
        yield return dialog.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).WaitForCompletion();
        uiController.ShowCameraButton();
    }

    public void ShowPhotoDecorationView()
    {

        mask.color = new Color(1, 1, 1, 0);
        mask.gameObject.SetActive(true);
        // As the last sibling, the mask draws over the other UI under the same parent.
        mask.transform.SetAsLastSibling();
        mask.DOFade(1, 0.5f).OnComplete(() =>
        {
            photoViewController.gameObject.SetActive(false);
            decoraViewController.gameObject.SetActive(true);
            // This runs while the mask is opaque. The state goes to Edit, and Reset clears strokes
            // and stickers left from an earlier visit.
            decoraViewController.state = PhotoDecoraViewController.State.Edit;
            decoraViewController.Reset();
            uiController.buttonCamera.gameObject.SetActive(false);

            Resources.UnloadUnusedAssets();

            mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                uiController.ShowBackButton();
                uiController.ShowFirstIconBar();
                uiController.ShowFinishBtn();
                // ShowEdit runs after the fade-out, when the decoration view is already active,
                // and makes the photo the selection.
                decoraViewController.ShowEdit();
                if (gestureAnimZoom)
                {
                    gestureAnimZoom.SetActive(true);
                }

            });
        });
    }



    public void ShowPhotoCameraView()
    {

        uiController.HideBackButton();
        uiController.HideFinishBtn();
        uiController.HideSideBars();

        mask.color = new Color(1, 1, 1, 0);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.DOFade(1, 0.5f).OnComplete(() =>
        {
            photoViewController.gameObject.SetActive(true);
            decoraViewController.gameObject.SetActive(false);
            mask.DOFade(0, 0.5f).OnComplete(() =>
            {

                mask.gameObject.SetActive(false);
                uiController.ShowCameraButton();

            });
        });
    }

    protected override void OnUnlockAds()
    {
        uiController.UnlockIcons();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // EditSticker turns multi-touch on, so leaving the page turns it back off.
        Input.multiTouchEnabled = false;
    }
}
