/*
 * Runs a timed hidden-object round. StartGame arms a frame-counted timer, OnDown animates each
 * tapped object away and ticks its matching icon, and Complete ends the round as a win or a loss.
 * Update and OnDown act only while m_IsRunningGame is true and m_isPause is false. A loss offers a
 * retry through RestartGame or a return to the map.
 */
using UnityEngine;
using DG.Tweening;

public class HiddViewController : MonoBehaviour 
{
	public Transform hiddIcons;

	public ParticleSystem hitParticlePrefab;

	private bool m_IsRunningGame;
	public bool isRunningGame { get { return m_IsRunningGame; } }

	/// <summary>
	/// Round length in seconds as shown to the player; Start turns it into ticks at 60 per second,
	/// so 30 gives 1800.
	/// </summary>
	public float time = 30f;

	private bool m_isPause;
	private float m_totalTick;
	private float m_currentTick;

	private int m_foundCount;
	/// <summary>
	/// Count needed to win, and also the denominator of the progress bar.
	/// </summary>
	private int m_itemsToFind = 6;

	void Start()
	{
		m_totalTick = time*60;
		DiyEyeShadowManager.Instance.uiController.timeText.text = time + "";
	}

	void Update()
	{
		if(m_isPause || !m_IsRunningGame)
			return;
		
		// Zero is checked before decrementing, so the tick count never goes negative, and the end
		// branch runs once because Complete clears the running flag.
		if(m_currentTick == 0f)
		{
			DiyEyeShadowManager.Instance.uiController.timeText.text = time + "";

			if(m_foundCount >= m_itemsToFind)
			{
				Complete(true);
			}
			else
			{
				Complete(false);
			}

			print("时间到");
		}
		else
		{
			// Shows whole seconds left: at tick 1799 it prints 29.
			DiyEyeShadowManager.Instance.uiController.timeText.text = Mathf.FloorToInt(m_currentTick/60) + "";

			m_currentTick--;
		}
	}

	private void Complete(bool isSuccess = true)
	{
		print("Complte: issuccess:" + isSuccess);

		m_IsRunningGame = false;
		PauseGame();

		if(isSuccess)
		{
			AudioManager.Instance.PlaySoundEffect("Audio/8 - Great", 1f, 0f);
			DiyEyeShadowManager.Instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
			// The 2 s delay lets the sound and particles play before Next starts the eye shadow
			// step.
			Invoke("Next", 2f);
		}
		else
		{
			var popup = ConfirmPopUpController.CreateAlert();
			popup.Show("You failed to find all the resources, would you like to try again?", (yes)=>{
				if(yes)
				{
					RestartGame();
				}
				else
				{
					var loading = Instantiate(Resources.Load<Loading>("Loading"));
					loading.nextScene = "MapPage";
				}
			});
		}
	}

	private void Next()
	{
		DiyEyeShadowManager.Instance.StartCreateEyeShadow();
	}

	private void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
		// As in Update, a tap counts only while the round runs.
		if(m_isPause || !m_IsRunningGame)
			return;

		AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);

		if(hitParticlePrefab)
		{
			var particle = Instantiate(hitParticlePrefab);
			particle.transform.parent = transform;
			particle.transform.localScale = Vector3.one;
			particle.transform.localPosition = evt.pressObject.transform.position;

			Destroy(particle.gameObject, 2f);
		}

		AudioManager.Instance.PlaySoundEffect("Tools/hidd_find", 1f, 0f);

		// Turning off the collider keeps the same object from counting twice while it shrinks.
		evt.pressObject.GetComponent<Collider2D>().enabled = false;
		evt.pressObject.transform.DOScale(0f, 1f).SetEase(Ease.OutBack);

		// The found count rises only after the spin finishes, so a win can arrive up to a second
		// after the last tap; if the timer expires first, the round stays lost.
		evt.pressObject.transform.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).OnComplete(()=>{
			m_foundCount++;
			// The icon row must hold a child with the tapped object's exact name, and that child
			// an "OK" node.
			var okNode = hiddIcons.FindChild(evt.pressObject.name).FindChild("OK");
			okNode.gameObject.SetActive(true);
			okNode.localScale = Vector3.zero;
			okNode.DOScale(0.5f, 0.5f).SetEase(Ease.OutBack);

			AudioManager.Instance.PlaySoundEffect("UI/congratulations", 1f, 0f);

			var particle = Instantiate(Resources.Load<Transform>("IconParticle"));
			particle.transform.SetParent(okNode);
			particle.transform.localScale = Vector3.one;
			particle.transform.localPosition = Vector3.zero;
			Destroy(particle.gameObject, 3f);
			// Progress is found over needed, e.g. 3 of 6 gives 0.5.
			DiyEyeShadowManager.Instance.uiController.SetProgress((float)m_foundCount / m_itemsToFind);

			if(m_IsRunningGame && m_foundCount >= m_itemsToFind)
			{
				Complete(true);
			}
		});
	}

	public void StartGame()
	{
		m_IsRunningGame = true;
		m_isPause = false;

		m_currentTick = m_totalTick;
	}

	public void PauseGame()
	{
		m_isPause = true;
	}

	public void ResumeGame()
	{
		m_isPause = false;
	}

	/// <summary>
	/// Restores the board for another try but leaves the round stopped; StartGame must follow to
	/// run the timer again.
	/// </summary>
	public void RestartGame()
	{
		DiyEyeShadowManager.Instance.uiController.timeText.text = time + "";
		m_foundCount = 0;

		DiyEyeShadowManager.Instance.uiController.SetProgress(0);
		DiyEyeShadowManager.Instance.uiController.ShowCountDown();

		// The true argument includes inactive objects, and DOKill stops any unfinished shrink or
		// spin before scale and rotation are reset.
		var colliders = this.transform.GetComponentsInChildren<Collider2D>(true);
		foreach (var item in colliders)
		{
			item.transform.DOKill();

			item.transform.localScale = Vector3.one*0.8f;
			item.transform.localRotation = Quaternion.identity;
			item.enabled = true;
		}

		for (int i = 0; i < hiddIcons.childCount; i++) 
		{
			var childNode = hiddIcons.GetChild(i).FindChild("OK");
			childNode.DOKill();
			childNode.gameObject.SetActive(false);
		}
	}
}
