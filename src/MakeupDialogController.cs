/*
 * Plays a one-time intro as a coroutine: it darkens the screen, slides the character in, shows a
 * speech bubble with sound and an animation for four seconds, then reverses the steps, destroys
 * its own object and starts the makeup game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MakeupDialogController : MonoBehaviour 
{
	public Image mask;

	public Transform jasmine;
	public Transform dialog;

	public AudioClip audioClip;

	// Use this for initialization
	void Start () 
	{
	}

	public IEnumerator ShowDialog()
	{
		gameObject.SetActive(true);
		mask.gameObject.SetActive(true);
		mask.transform.SetAsLastSibling();
		mask.color = new Color(0, 0, 0, 0);
		mask.DOFade(0.7f, 0.5f);
		yield return jasmine.DOLocalMoveX(-1, 0.75f).SetEase(Ease.OutBack).WaitForCompletion();

		yield return new WaitForSeconds(0.25f);
		dialog.gameObject.SetActive(true);
		dialog.localScale = Vector3.zero;
		// Not yielded, so the text, sound and animation start while the bubble is still growing.
		dialog.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).WaitForCompletion();
		dialog.GetComponentInChildren<TextMesh>().text = "Excited~~~\nTime to try\nmy glitter\neye shadow on~";

		AudioManager.Instance.PlaySoundEffect(audioClip, 1f, 0f);

		jasmine.GetComponentInChildren<Animator>().Play("jasmine_m4_excited");

		yield return new WaitForSeconds(4f);
		yield return dialog.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).WaitForCompletion();

		yield return jasmine.DOLocalMoveX(-8, 0.75f).SetDelay(0.25f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return mask.DOFade(0, 0.25f).WaitForCompletion();
		mask.gameObject.SetActive(false);

		// Destroy takes effect at frame end, so the StartGame call below still runs.
		Destroy(gameObject);

		MakeupManager.Instance.StartGame();
	}
}
