/*
 * Holds the makeup page's controllers behind a static Instance set in Awake, forwards
 * initialisation to them, starts the intro dialog once loading is gone, and on StartGame shows the
 * finish button, first icon bar and character.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeupManager : GamePageManager {
	public static MakeupManager Instance;

	[Space]
	public MakeupUIController uiController;
	public MakeupViewController viewController;
	public MakeupDialogController dialogController;

	void Awake()
	{
		Instance = this;
	}

	protected override void Init ()
	{
		uiController.Init();
		viewController.Init();
	}

	protected override void OnLoadingRemoved ()
	{
		dialogController.StartCoroutine(dialogController.ShowDialog());
		ModuleManager.Instance.EnterModule("dailycare1.0_core_makeup", false);
	}

	public void StartGame()
	{
		uiController.ShowFinishBtn();
		uiController.ShowFirstIconBar();

		viewController.jamsime.gameObject.SetActive(true);
		// Slides the character to its working position over 0.6 s.
		viewController.jamsime.DOLocalMoveX(0.12f, 0.6f).SetEase(Ease.OutCirc);
		viewController.jamsime.GetComponentInChildren<Animator>().Play("jasmine_standby_breath_2");
	}

	protected override void OnUnlockAds ()
	{
		uiController.UnlockIcons();
	}
}
