/*
 * Drives the makeup page's sliding menus. A first bar of categories opens a second bar, into which
 * ShowSecondIconBar moves one category panel at a time, while ClearSecondbar parks the previous
 * panel back under this object. Diy eyeshadow items are built at Init from the list in
 * GameManager. While a bar slides, its GraphicRaycaster is off so it takes no clicks until the
 * tween finishes. The finish button saves the look, raises the map unlock level and loads the map.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeupUIController : MonoBehaviour
{
	public Button buttonFinish;

	public RectTransform firstIconBar;
	public RectTransform secondIconBar;
	public RectTransform secondContent;

	public RectTransform diyEyeshadowTemplate;

	[Space]
	public RectTransform diyEyeshadowIcons;
	public RectTransform eyeshadowIcons;
	public RectTransform eyeBrowIcons;
	public RectTransform eyelinerIcons;
	public RectTransform eyelashIcons;
	public RectTransform blushIcons;
	public RectTransform lipsticIcons;
	public RectTransform hairIcons;
	public RectTransform headwearIcons;
	public RectTransform earringsIcons;
	public RectTransform nectlaceIcons;

	private bool m_ShowedFinised;
	private bool m_PlayedDiyEyeshadowSound;

	/// <summary>
	/// Every category panel starts hidden; ShowSecondIconBar activates the chosen one.
	/// </summary>
	void Awake()
	{
		eyelinerIcons.gameObject.SetActive(false);
		blushIcons.gameObject.SetActive(false);
		eyeBrowIcons.gameObject.SetActive(false);
		earringsIcons.gameObject.SetActive(false);
		eyeshadowIcons.gameObject.SetActive(false);
		hairIcons.gameObject.SetActive(false);
		lipsticIcons.gameObject.SetActive(false);
		nectlaceIcons.gameObject.SetActive(false);
		headwearIcons.gameObject.SetActive(false);
		diyEyeshadowIcons.gameObject.SetActive(false);
		eyelashIcons.gameObject.SetActive(false);
	}

	public void Init()
	{
		var toogleGroup = diyEyeshadowIcons.GetComponent<ToggleGroup>();
		var len = GameManager.Instance.diyEyeshadows.Count;

		for (int i = 0; i < len; i++) 
		{
			var s = GameManager.Instance.diyEyeshadows[i];
			CreateItem(toogleGroup, s);
		}

		// Each item takes 120 units, so four items make the panel 480 tall.
		diyEyeshadowIcons.sizeDelta = new Vector2(diyEyeshadowIcons.sizeDelta.x, len * 120f);
	}

	private void CreateItem(ToggleGroup group, string s)
	{
		// Each id is a 1-based index into the template's children: "3" clones child 2. A
		// non-numeric id makes int.Parse throw.
		var item = (RectTransform)Instantiate(diyEyeshadowTemplate.GetChild(int.Parse(s) - 1));
		item.gameObject.SetActive(true);
		item.SetParent(diyEyeshadowIcons);
		item.localScale = Vector3.one;
		item.name = "Item" + s;

		// Choosing a diy eyeshadow clears any regular eyeshadow toggle, so only one kind stays
		// selected.
		item.GetComponent<ToolIconButton>().onClickEvent.AddListener(()=>{
			CancelEyeshadowSelected();
			MakeupManager.Instance.viewController.ChangeDiyEyeshadow(s);
		});
		item.GetComponent<Toggle>().group = group;
	}


	public void CancelEyeshadowSelected()
	{
		// Stops at the first toggle that is on; any others stay on.
		var toggles = eyeshadowIcons.GetComponentsInChildren<Toggle>(true);
		foreach (var item in toggles) 
		{
			if(item.isOn)
			{
				item.isOn = false;
				break;
			}
		}
	}

	public void CancelDiyEyeshadowSelected()
	{
		var toggles = diyEyeshadowIcons.GetComponentsInChildren<Toggle>(true);
		foreach (var item in toggles) 
		{
			if(item.isOn)
			{
				item.isOn = false;
				break;
			}
		}
	}

	public void ShowFinishBtn()
	{
		// Runs once per controller; later calls return at once.
		if(m_ShowedFinised)
			return;

		m_ShowedFinised = true;
		AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
		// The button stays disabled while it slides in and is enabled in OnComplete.
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		(buttonFinish.transform as RectTransform).DOAnchorPosX(-60, 0.5f).SetEase(Ease.OutCubic).OnComplete(()=>{
			buttonFinish.enabled = true;
		});
	}

	public void HideFinishBtn()
	{
		buttonFinish.enabled = false;
		buttonFinish.transform.DOKill();
		(buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InCubic);
	}

	public void OnClickFinish()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
		buttonFinish.transform.DOKill();
		(buttonFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
		buttonFinish.enabled = false;

		// Both bars lose raycasting at once, so no icon can be clicked while the page leaves.
		firstIconBar.DOKill();
		firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
		firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);

		secondIconBar.DOKill();
		secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
		secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(()=>{
			secondIconBar.gameObject.SetActive(false);
		});

		MakeupManager.Instance.viewController.Save();

		// Raises the map unlock level to 5 only if it is lower, so a higher level is never
		// lowered.
		if(UnlockManager.instance.GetUnlockMapLevel() < 5)
		{
			BasePageManager.sharedData["UnlockedMap"] = 5;
			UnlockManager.instance.SetMapLevel(5);
		}

		var loading = Instantiate(Resources.Load<Loading>("Loading"));
		loading.nextScene = "MapPage";
	}

	public void ShowFirstIconBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
		firstIconBar.DOKill();
		firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
		firstIconBar.DOAnchorPosX(73, 0.5f).SetEase(Ease.OutCubic).OnComplete(()=>{
			firstIconBar.GetComponent<GraphicRaycaster>().enabled = true;
		});
	}

	public void HideFirstIconBar()
	{
		firstIconBar.GetComponent<GraphicRaycaster>().enabled = false;
		firstIconBar.DOKill();
		firstIconBar.DOAnchorPosX(-90, 0.5f).SetEase(Ease.InCubic);
	}

	public void ShowSecondIconBar(RectTransform bar)
	{
		// The praise clip plays only the first time a non-empty diy panel opens, picked at random
		// between two clips.
		if(bar == diyEyeshadowIcons && diyEyeshadowIcons.childCount > 0 && !m_PlayedDiyEyeshadowSound)
		{
			var sound = Random.value > 0.5f ? "Audio/19 - So cool": "Audio/20 - So cool";
			AudioManager.Instance.PlaySoundEffect(sound, 1f, 0f);
			m_PlayedDiyEyeshadowSound = true;
		}

		AudioManager.Instance.PlaySoundEffect("UI/menu_open", 1f, 0f);
		HideFirstIconBar();

		secondIconBar.gameObject.SetActive(true);
		ClearSecondbar();

		bar.gameObject.SetActive(true);
		bar.SetParent(secondContent);
		// The panel starts one height above its slot and drops to 0 after a 0.4 s delay, once the
		// bar has mostly slid in.
		bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y);
		secondContent.sizeDelta = new Vector2(secondContent.sizeDelta.x, bar.sizeDelta.y);
		secondContent.anchoredPosition = Vector2.zero;
		secondIconBar.DOKill();
		secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
		secondIconBar.DOAnchorPosX(66, 0.5f).SetEase(Ease.OutCubic).OnComplete(()=>{
			secondIconBar.GetComponent<GraphicRaycaster>().enabled = true;
		});

		bar.DOKill();
		bar.DOAnchorPosY(0, 0.5f).SetDelay(0.4f);
	}

	private void ClearSecondbar()
	{
		// Only child 0 is parked: off screen at 2000,2000, hidden, and back under this object so
		// it can be shown again later.
		if(secondContent.childCount > 0)
		{
			var child = secondContent.GetChild(0) as RectTransform;
			child.SetParent(transform);
			child.anchoredPosition = new Vector2(2000, 2000);
			child.gameObject.SetActive(false);
		}
	}

	public void HideSecondBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/menu_close", 1f, 0f);
		secondIconBar.DOKill();
		secondIconBar.GetComponent<GraphicRaycaster>().enabled = false;
		secondIconBar.DOAnchorPosX(-150, 0.5f).OnComplete(()=>{
			secondIconBar.gameObject.SetActive(false);
		});
		// Closing the second bar always reopens the first.
		ShowFirstIconBar();
	}

	/// <summary>
	/// Unlocks every ToolIconButton in ten category panels, inactive ones included.
	/// </summary>
	public void UnlockIcons()
	{
		foreach (var item in eyelinerIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in blushIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in eyeBrowIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in earringsIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in eyeshadowIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in hairIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in lipsticIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in nectlaceIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in headwearIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
		foreach (var item in eyelashIcons.GetComponentsInChildren<ToolIconButton>(true))
		{
			item.Unlock();
		}
	}
}
