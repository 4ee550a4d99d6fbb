/*
 * Runs the DIY eyeshadow page as a singleton. After loading it enters the module and starts the
 * intro dialog, whose last step calls StartHidd to open the hidden-object search.
 * StartCreateEyeShadow and ResetGame use the same cover pattern: a white mask fades in, views are
 * swapped or reset while the screen is hidden, the mask fades out, and diyViewController.Init
 * runs. Instance is assigned in Awake, so other scripts can reach it only after this object has
 * awoken.
 */
using UnityEngine;
using DG.Tweening;

public class DiyEyeShadowManager : GamePageManager {

	public static DiyEyeShadowManager Instance;

	[Space]
	public HiddViewController hiddViewController;
	public DiyEyeShadowViewController diyViewController;
	public DiyEyeShadowUIController uiController;
	public DiyEyeShadowDialogController dialogController;
	public UnityEngine.UI.Image mask;

	void Awake(){
		Instance = this;
	}

	protected override void Init ()
	{
		hiddViewController.gameObject.SetActive (true);
		diyViewController.gameObject.SetActive (false);
	}

    protected override void OnLoadingRemoved ()
	{
		// The module has to be entered before the dialog is shown, because the dialog's end hands
		// control back to StartHidd.
		ModuleManager.Instance.EnterModule ("dailycare1.0_core_diy_eyeshadow", false);
		dialogController.StartCoroutine (dialogController.ShowDialog ());
	}

	public void StartHidd(){
        AudioManager.Instance.PlaySoundEffect("Audio/13 - Which one I want", 1f, 0f);
		diyViewController.gameObject.SetActive (false);
		hiddViewController.gameObject.SetActive(true);
		GameTipAlertPopController tpc = GameTipAlertPopController.CreateAlert ();
		// The search UI appears only after the player dismisses the tip alert.
		tpc.Show ("Find all the DIY resources ASAP!", () => {
			uiController.ShowHiddUI();
		});
	}

	public void StartCreateEyeShadow(){
		uiController.HideHiddUI ();
		mask.color = new Color (1, 1, 1, 0);
		mask.gameObject.SetActive (true);
		mask.transform.SetAsLastSibling ();
		// The hidden-object view and bottom bar are destroyed only once the mask is fully opaque,
		// which is 1 second after the call (0.5 s delay plus 0.5 s fade), so the swap is never
		// seen.
		mask.DOFade (1, 0.5f).SetDelay (0.5f).OnComplete (() => {
			Destroy(hiddViewController.gameObject);
			Destroy(uiController.bottomBar.gameObject);
			diyViewController.gameObject.SetActive(true);
			mask.DOFade (0, 0.5f).OnComplete (() => {
				mask.gameObject.SetActive (false);
				StartEyeShadowGame ();
			});
		});
	}

	void StartEyeShadowGame(){
		diyViewController.Init ();
	}

	public void ResetGame(){
		mask.color = new Color (1, 1, 1, 0);
		mask.gameObject.SetActive (true);
		mask.transform.SetAsLastSibling ();
		// This uses the same timing as StartCreateEyeShadow. The UI and the view are reset under
		// the covered screen, and Init runs only after the mask has cleared.
		mask.DOFade (1, 0.5f).SetDelay (0.5f).OnComplete (() => {
			uiController.Reset ();
			diyViewController.ResetGame ();
			mask.DOFade (0, 0.5f).OnComplete (() => {
				mask.gameObject.SetActive (false);
				diyViewController.Init ();
			});
		});
	}

	protected override void OnUnlockAds ()
	{
		uiController.UnlockIcons ();
	}
}
