/*
 * Runs the home screen intro. Init caches the three armatures and makes one character transparent.
 * When loading ends, the home module is entered and ShowAnim fades that character in, plays her
 * animation and slides the other two into place. It then hands off to HomePageUIController for the
 * logo and play button. Update turns Escape into a quit confirmation while no loading screen or
 * popup is present.
 */
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    public HomePageUIController uiController;

    public Transform nick;
    public Transform dora;
    public Transform jasmine;
    private Armature m_nickArmature;
    private Armature m_doraArmature;
    private Armature m_jasmineArmature;


    protected override void Init()
    {
        m_nickArmature = nick.GetComponentInChildren<Armature>();
        m_doraArmature = dora.GetComponentInChildren<Armature>();
        m_jasmineArmature = jasmine.GetComponentInChildren<Armature>();
        // Alpha 0 here is the start point for the DOFade to 1 in ShowAnim. Without it the
        // character would show before the intro.
        m_jasmineArmature.materials[0].color = new Color(1, 1, 1, 0);
    }

    protected override void OnLoadingRemoved()
    {
        // The second argument is true unless ads were removed by in-app purchase.
        ModuleManager.Instance.EnterModule("dailycare1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);
        StartCoroutine(ShowAnim());
    }

    System.Collections.IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.2f);
        yield return m_jasmineArmature.materials[0].DOFade(1, 0.5f).WaitForCompletion(); ;
        m_jasmineArmature.GetComponentInChildren<Animator>().Play("jasmine_home");
        // This slide is not awaited, so it runs alongside dora's. Both last 0.75 s, so waiting on
        // dora alone times the logo.
        nick.DOLocalMoveX(-1.50f, 0.75f).SetEase(Ease.OutCubic);
        yield return dora.DOLocalMoveX(1.33f, 0.75f).SetEase(Ease.OutCubic).WaitForCompletion();
        uiController.ShowLogo();
        yield return new WaitForSeconds(0.5f);
        // Started on the UI controller, so that coroutine runs on that object rather than this
        // one.
        uiController.StartCoroutine(uiController.ShowAnim());
    }
    protected override void OnUnlockAds()
    {

    }

    private void Update()
    {
        // The instance check keeps repeated Escape presses from stacking more than one quit popup.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null) {
            ConfirmPopUpController popUp = ConfirmPopUpController.CreateAlert();
            popUp.Show("Are you sure you want to quit this game?", (result) =>
            {
                if (result) {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }

}
