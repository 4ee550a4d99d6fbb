/*
 * Coordinates the prop design page: it holds the UI, view and dialog controllers and exposes
 * itself through a static Instance set in Awake. After the loading screen is removed, the intro
 * dialog runs, and its end calls StartGame. ResetGame hides a reset of both controllers behind a
 * white fade, and an ads unlock is passed on to the UI controller.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PropDesignManager : GamePageManager
{
    static public PropDesignManager Instance;

    [Space]
    public PropDesignUIController uiController;
    public PropDesignViewController viewController;
    public PropDesignDialogController dialogController;
    public Image mask;
    #region Initialize and Finish
    void Awake()
    {
        Instance = this;
    }
    protected override void Init()
    {

    }


    protected override void OnLoadingRemoved()
    {
        // The coroutine runs on the dialog controller's own object, which destroys itself when
        // done.
        dialogController.StartCoroutine(dialogController.ShowDialog());
        ModuleManager.Instance.EnterModule("dailycare1.0_core_diy_photoboothprops", false);
    }

    public void StartGame()
    {
        // Invoke by name still reaches the private ShowUI; the icon bar appears 0.5 s after the
        // view starts moving.
        Invoke("ShowUI",0.5f);       
        viewController.Init();
    }



    public void ResetGame()
    {
        mask.color = new Color(1, 1, 1, 0);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();

        // Both controllers are reset only once the mask is fully opaque, so the change is not
        // seen; the UI returns after the 0.5 s fade-out.
        mask.DOFade(1, 0.5f).OnComplete(() =>
        {
            viewController.Reset();
            uiController.Reset();

            mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);

                ShowUI();
            });
        });
    }



    private void ShowUI()
    {
        uiController.ShowFirstIconBar();
    }
    #endregion

    #region IAP
    protected override void OnUnlockAds()
    {
        uiController.UnlockIcons();
    }
    #endregion
}
