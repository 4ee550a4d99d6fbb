/*
 * Drives a staged prop design. Picking a style loads its sprites and brings scissors to cut four
 * pieces, then a knife for the eye piece if the style has one (step 1). Picking a color brings a
 * brush that paints the top layer in (step 2). Glue comes next (step 3), and then a stick that
 * enables the finish button (step 4). Each tool is dragged by SpriteDrag and calls a hover method
 * on every contact, which nudges the hovered sprite's alpha. Textures loaded at runtime are
 * destroyed when they are replaced and in Reset.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PropDesignViewController : MonoBehaviour {

	public Transform anchorLeftContent;
	public Transform anchorRightContent;
	public Transform designContent;
	public SpriteRenderer style;
	public SpriteRenderer styleTop;
	public SpriteRenderer cut1;
	public SpriteRenderer cut2;
	public SpriteRenderer cut3;
	public SpriteRenderer cut4;
	public SpriteRenderer cut_eye_l;
	public SpriteRenderer cut_eye_r;
	public ParticleSystem replaceParticle;
	public ParticleSystem completeParticle;
	public Animator jianDao;
	public Animator knife;
	public Animator brush;
	public Animator glue;
	public SpriteRenderer glueDrop;

	private PropDesignUIController m_uiController;
	private string m_styleIndex;
	private string m_colorIndex;
	private string m_stickIndex;
	private int m_step;
	/// <summary>
	/// Counts the cut pieces the scissors still have to remove. ChangeStyle sets it back to 4.
	/// </summary>
	private int m_jianDaoCut = 4;
	/// <summary>
	/// Counts the eye pieces left for the knife. ChangeStyle sets it to 0 and raises it to 1 only
	/// if the left-eye texture loads.
	/// </summary>
	private int m_knifeCut = 1;

	public int step {
		get {
			return m_step;
		}
	}

	void Start () {
		m_uiController = PropDesignManager.Instance.uiController;
	}

	public void Init(){
		anchorLeftContent.DOLocalMoveX (0f, 0.5f).SetEase(Ease.OutQuart);
		anchorRightContent.DOLocalMoveX (0f, 0.5f).SetEase(Ease.OutQuart);
	}

	/// <summary>
	/// All loads run concurrently. Only the left-eye load has a callback, so the scissors appear
	/// once that one file finishes, whether or not it succeeded. For example, if
	/// cut_&lt;i&gt;_eye_l.png is missing, m_knifeCut stays 0, and after the four cuts the knife is
	/// skipped and step 1 is reached at once.
	/// </summary>
	public void ChangeStyle(string i){
		m_jianDaoCut = 4;
		m_knifeCut = 0;
		styleTop.sprite = null;
		PropDesignManager.Instance.uiController.HideFinishBtn ();
		m_styleIndex = i;
		string url = "Module2/Styles/" + i + ".png";
		StartCoroutine (LoadTexture (url, style));
		url = "Module2/Cut/cut_" + i + "_1.png";
		StartCoroutine (LoadTexture (url, cut1));
		url = "Module2/Cut/cut_" + i + "_2.png";
		StartCoroutine (LoadTexture (url, cut2));
		url = "Module2/Cut/cut_" + i + "_3.png";
		StartCoroutine (LoadTexture (url, cut3));
		url = "Module2/Cut/cut_" + i + "_4.png";
		StartCoroutine (LoadTexture (url, cut4));
		url = "Module2/Cut/cut_" + i + "_eye_l.png";
		StartCoroutine (LoadTexture (url, cut_eye_l, (bool loaded) => {
			ShowJianDao(loaded);
			if(loaded){
				m_knifeCut ++;
			}
		}));
		url = "Module2/Cut/cut_" + i + "_eye_r.png";
		StartCoroutine (LoadTexture (url, cut_eye_r));
	}

	/// <summary>
	/// Tool sprites are kept at sorting order 0 while the design content jumps in from x = -8, and
	/// are raised to 3 only after it lands.
	/// </summary>
	void ShowJianDao(bool haveEye){
		foreach(var sr in anchorLeftContent.GetComponentsInChildren<SpriteRenderer>(true)){
			sr.sortingOrder = 0;
		}
		foreach(var sr in anchorRightContent.GetComponentsInChildren<SpriteRenderer>(true)){
			sr.sortingOrder = 0;
		}
		// Cut pieces faded by a previous style come back fully opaque and cuttable.
		foreach(var sr in designContent.GetComponentsInChildren<SpriteRenderer>()){
			sr.color = Color.white;
		}
		// The colliders are re-enabled, including inactive ones, because Reset and earlier cuts
		// turn them off.
		foreach(var c in designContent.GetComponentsInChildren<Collider2D>(true)){
			c.enabled = true;
		}
		// The authored position is captured first so the jump lands back where the content
		// belongs.
		Vector3 oldPos = designContent.localPosition;
		designContent.localPosition = new Vector3 (-8, 0, 0);
		designContent.DOLocalJump (oldPos, 1.2f, 1, 1.0f).OnComplete(() => {
			GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
			foreach(var sr in anchorLeftContent.GetComponentsInChildren<SpriteRenderer>(true)){
				sr.sortingOrder = 3;
			}
			foreach(var sr in anchorRightContent.GetComponentsInChildren<SpriteRenderer>(true)){
				sr.sortingOrder = 3;
			}
			jianDao.gameObject.SetActive(true);
			jianDao.GetComponent<SpriteCollisionTriggerTool>().enabled = true;
			SpriteDrag drager = jianDao.GetComponent<SpriteDrag>();
			// Dragging stays off until the scissors finish sliding in.
			drager.enabled = false;
			// Ends the previous style's pulse, so two never fight over the scale.
			jianDao.transform.DOKill();
			jianDao.transform.localScale = Vector3.one * 0.6f;
			jianDao.transform.localEulerAngles = new Vector3(0f, 0f, -15f);
			jianDao.transform.DOLocalMoveX(2.19f, 1.0f).SetEase(Ease.OutBack).OnComplete(() => {
				drager.enabled = true;
				// Pulses the scale between 0.6 and 0.7 every 0.5 s with no end, until DOKill stops
				// it.
				jianDao.transform.DOScale(jianDao.transform.localScale.x + 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
			});
		});
		m_uiController.HideSecondBar (false);
	}

	/// <summary>
	/// Each hover call lowers the touched piece's alpha by 0.006. Starting from 1, it needs about
	/// 157 calls to reach 0.06 ((1 - 0.06) / 0.006 ≈ 156.7).
	/// </summary>
	public void OnJianDaoToolHoverCut(){
		var ps = jianDao.GetComponentInChildren<ParticleSystem> ();
		if (!ps.isPlaying) {
			ps.Play ();
		}
		SpriteCollisionTriggerTool sct = jianDao.GetComponent<SpriteCollisionTriggerTool> ();
		if (sct.hoverCollider2D) {
			SpriteRenderer sr = sct.hoverCollider2D.GetComponent<SpriteRenderer> ();
			if (sr) {
				Color color = sr.color;
				color.a -= 0.006f;
				sr.color = color;
				if (sr.color.a <= 0.06f) {
					DG.Tweening.ShortcutExtensions43.DOFade(sr, 0, 0.2f);
					// Turning off the collider keeps a finished piece from being counted again.
					sct.hoverCollider2D.enabled = false;
					m_jianDaoCut --;
					// On the fourth finished piece, any cut sprite that is still visible is faded
					// out.
					if(m_jianDaoCut == 0){
						if(cut1.color.a > 0){
							DG.Tweening.ShortcutExtensions43.DOFade(cut1, 0, 0.2f);
						}
						if(cut2.color.a > 0){
							DG.Tweening.ShortcutExtensions43.DOFade(cut2, 0, 0.2f);
						}
						if(cut3.color.a > 0){
							DG.Tweening.ShortcutExtensions43.DOFade(cut3, 0, 0.2f);
						}
						if(cut4.color.a > 0){
							DG.Tweening.ShortcutExtensions43.DOFade(cut4, 0, 0.2f);
						}
						jianDao.enabled = false;
						jianDao.GetComponent<SpriteDrag>().enabled = false;
						jianDao.GetComponent<SpriteCollisionTriggerTool>().enabled = false;
						jianDao.transform.DOLocalMove(new Vector3(6.2f, -0.23f, -1), 0.75f).SetEase(Ease.InBack).OnComplete(() => {
							jianDao.gameObject.SetActive(false);
						});

						// Step 1 is set here only when there is no eye piece. Otherwise the knife
						// handles it.
						if(m_knifeCut > 0){
							ShowKnife();
						} else {
							replaceParticle.Play();
							m_step = 1;
							m_uiController.ResumeSecondIconBar();
						}
					}
				}
			}
		}
	}

	void ShowKnife(){
		knife.gameObject.SetActive (true);
		SpriteDrag drager = knife.GetComponent<SpriteDrag>();
		drager.enabled = false;
		knife.transform.DOKill();
		knife.transform.localScale = Vector3.one * 0.6f;
		knife.transform.localRotation = Quaternion.identity;
		knife.transform.DOLocalMoveX(2f, 1.0f).SetEase(Ease.OutBack).OnComplete(() => {
			drager.enabled = true;
			knife.transform.DOScale(knife.transform.localScale.x + 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		});
	}

	/// <summary>
	/// Each call lowers the alpha by 0.005, so about 190 calls take a piece from 1 to 0.05. The
	/// hovered alpha is also copied onto cut_eye_r, so both eyes fade together.
	/// </summary>
	public void OnKnifeToolHoverCut(){
		var ps = knife.GetComponentInChildren<ParticleSystem> ();
		if (!ps.isPlaying) {
			ps.Play ();
		}
		SpriteCollisionTriggerTool sct = knife.GetComponent<SpriteCollisionTriggerTool> ();
		if (sct.hoverCollider2D) {
			SpriteRenderer sr = sct.hoverCollider2D.GetComponent<SpriteRenderer> ();
			if (sr) {
				Color color = sr.color;
				color.a -= 0.005f;
				sr.color = color;
				cut_eye_r.color = color;
				if (sr.color.a <= 0.05f) {
					DG.Tweening.ShortcutExtensions43.DOFade(sr, 0, 0.2f);
					DG.Tweening.ShortcutExtensions43.DOFade(cut_eye_r, 0, 0.2f);
					sct.hoverCollider2D.enabled = false;
					m_knifeCut --;
					// Unlike the scissors path, step 1 and the icon bar are set only after the
					// knife's 0.75 s exit tween.
					if(m_knifeCut == 0){
						knife.enabled = false;
						knife.GetComponent<SpriteDrag>().enabled = false;
						knife.transform.DOLocalMove(new Vector3(5.5f, 0.86f, -1), 0.75f).SetEase(Ease.InBack).OnComplete(() => {
							knife.gameObject.SetActive(false);
							m_step = 1;
							m_uiController.ResumeSecondIconBar();
						});
						replaceParticle.Play();
					}
				}
			}
		}
	}

	/// <summary>
	/// The colored top layer starts fully transparent, so the brush reveals it. The callback brings
	/// the brush even if the load failed.
	/// </summary>
	public void ChangeColor(string i){
		m_colorIndex = i;
		PropDesignManager.Instance.uiController.HideFinishBtn ();
		string url = "Module2/DIY/" + m_styleIndex + "_" + i + ".png";
		styleTop.color = new Color (1f, 1f, 1f, 0f);
		StartCoroutine (LoadTexture (url, styleTop, (bool loaded) => {
			GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
			m_uiController.HideSecondBar (false);
			ShowBursh();
		}));
	}

	void ShowBursh(){
		PropDesignManager.Instance.uiController.ShowProgressBarUI ();
		brush.transform.DOKill();
		brush.transform.localScale = Vector3.one * 0.8f;
		brush.transform.localRotation = Quaternion.identity;
		brush.gameObject.SetActive (true);
		SpriteDrag drager = brush.GetComponent<SpriteDrag>();
		drager.enabled = false;
		brush.transform.DOLocalMoveX(2f, 1.0f).SetEase(Ease.OutBack).OnComplete(() => {
			drager.enabled = true;
			brush.transform.DOScale(brush.transform.localScale.x + 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		});
	}

	/// <summary>
	/// Each call adds 0.005 alpha, and the progress bar mirrors that value. From 0 it takes about
	/// 191 calls to pass 0.95, and then the bar is forced to 1.
	/// </summary>
	public void OnBurshHoverStyleTop(){
		var ps = brush.GetComponentInChildren<ParticleSystem> ();
		if (!ps.isPlaying) {
			ps.Play ();
		}
		SpriteCollisionTriggerTool sct = brush.GetComponent<SpriteCollisionTriggerTool> ();
		if (sct.hoverCollider2D) {
			SpriteRenderer sr = sct.hoverCollider2D.GetComponent<SpriteRenderer> ();
			if (sr) {
				Color color = sr.color;
				color.a += 0.005f;
				sr.color = color;
				PropDesignManager.Instance.uiController.SetProgress (color.a);
				if (sr.color.a > 0.95f) {
					PropDesignManager.Instance.uiController.SetProgress (1f);
					PropDesignManager.Instance.uiController.HideProgressBarUI (0.1f);
					DG.Tweening.ShortcutExtensions43.DOFade(sr, 1f, 0.2f).OnComplete(() => {
						styleTop.color = new Color (1f, 1f, 1f, 0f);
					});
					// The same colored texture ChangeColor loaded is placed on the base sprite.
					// The top layer is cleared once its fade finishes.
					string url = "Module2/DIY/" + m_styleIndex + "_" + m_colorIndex + ".png";
					StartCoroutine (LoadTexture (url, style));
					brush.GetComponent<SpriteDrag>().enabled = false;
					brush.enabled = false;
					brush.transform.DOLocalMove(new Vector3(4.82f, 1f, -1f), 0.75f).SetEase(Ease.InBack).OnComplete(() => {
						brush.gameObject.SetActive(false);
						m_uiController.ResumeSecondIconBar();
					});
					m_step = 2;
					replaceParticle.Play ();
				}
			}
		}
	}

	/// <summary>
	/// The disabled button is the first-bar child whose index equals the current step.
	/// </summary>
	public void ShowGlue(){
		var btn = PropDesignManager.Instance.uiController.firstContent.GetChild (PropDesignManager.Instance.viewController.step);
		btn.FindChild ("Tip").gameObject.SetActive (false);
		btn.GetComponent<UnityEngine.UI.Button> ().enabled = false;
		PropDesignManager.Instance.uiController.HideFirstIconBar ();	
		// The drop sits 0.3 units left of the style's GluePoints marker.
		glueDrop.transform.position = designContent.FindChild ("GluePoints/" + m_styleIndex).position + new Vector3 (-0.3f, 0f, 0f);
		glue.gameObject.SetActive (true);
		glue.enabled = false;
		glue.transform.DOJump (glueDrop.transform.position + new Vector3(1.6f, 0.4f, 0f), 1.2f, 1, 1f).OnComplete(() => {
			glue.enabled = true;
			glueDrop.DOFade(1f, 0.5f).SetDelay(1f);
		});
		// This exit runs on its own 3.2 s delay. The drop's fade ends at 2.5 s (1 s jump, 1 s
		// delay, 0.5 s fade), so the glue leaves after the drop is shown.
		glue.transform.DOLocalMoveX (6, 0.75f).SetEase(Ease.InBack).SetDelay(3.2f).OnComplete(() => {
			glue.enabled = false;
			glue.gameObject.SetActive(false);
			replaceParticle.Play();
			m_step = 3;
			PropDesignManager.Instance.uiController.ShowFirstIconBar();
		});
	}

	public void ShowStick(string i){
		m_stickIndex = i;
		string url = "Module2/Stick/" + i + ".png";
		// The drop fades out only if it is fully opaque.
		if (glueDrop.color.a == 1) {
			glueDrop.DOFade(0, 0.75f);
		}
		Transform stick = designContent.FindChild ("Stick");
		stick.position = glueDrop.transform.position + new Vector3(0.25f, -2.2f, 0f);
		// Step 4 and the finish button follow whether or not the stick texture loaded.
		StartCoroutine (LoadTexture (url, stick.GetComponent<SpriteRenderer>(), (bool loaded) => {
			m_step = 4;
			GamePageManager.gamePageInstance.PlayRandomSound();
			completeParticle.Play();
			PropDesignManager.Instance.uiController.ShowFinishBtn ();
		}));
	}

	/// <summary>
	/// Paths are relative to FileUtil.streamingAssetPath. The renderer's old sprite and texture are
	/// destroyed before the result is checked, so a failed load leaves no old image behind. Packed
	/// sprites are left alone. New sprites use the full texture with a centred pivot.
	/// </summary>
	IEnumerator LoadTexture(string url, SpriteRenderer sr, System.Action<bool> callBack = null){
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if( www.isDone){
			if(sr.sprite && !sr.sprite.packed && sr.sprite.texture){
				DestroyImmediate(sr.sprite.texture, false);
				DestroyImmediate(sr.sprite, false);
			}
			if( www.error == null || www.error.Length==0 ){
				Texture2D tex2D = www.textureNonReadable;
				tex2D.wrapMode = TextureWrapMode.Clamp;
				sr.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), Vector2.one * 0.5f);
				if(callBack != null){
					callBack(true);
				}
			} else {
				if(callBack != null){
					callBack(false);
				}
			}
		}
		www.Dispose ();
	}

	/// <summary>
	/// Keeps newest-first history capped at 8. A ninth save inserts at index 0 and drops the last,
	/// oldest entry.
	/// </summary>
	public void Save(){
		GameManager.DiyProp prop = new GameManager.DiyProp ();
		prop.style = m_styleIndex;
		prop.color = m_colorIndex;
		prop.stick = m_stickIndex;
		GameManager.Instance.diyProps.Insert (0, prop);
		if (GameManager.Instance.diyProps.Count > 8) {
			GameManager.Instance.diyProps.RemoveAt (GameManager.Instance.diyProps.Count - 1);
		}
	}

	/// <summary>
	/// The colliders stay off until ShowJianDao turns them back on. The cut counters are not
	/// touched here, because ChangeStyle resets them.
	/// </summary>
	public void Reset(){
		m_step = 0;
		foreach (var c in designContent.GetComponentsInChildren<Collider2D>(true)) {
			c.enabled = false;
		}
		if (style.sprite && !style.sprite.packed && style.sprite.texture) {
			DestroyImmediate (style.sprite.texture, false);
			DestroyImmediate (style.sprite, false);
		}
		if (styleTop.sprite && !styleTop.sprite.packed && styleTop.sprite.texture) {
			DestroyImmediate (styleTop.sprite.texture, false);
			DestroyImmediate (styleTop.sprite, false);
		}
		Transform stick = designContent.FindChild ("Stick");
		SpriteRenderer sr = stick.GetComponent<SpriteRenderer> ();
		if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) {
			DestroyImmediate (sr.sprite.texture, false);
			DestroyImmediate (sr.sprite, false);
		}
	}
}
