/*
 * Plays the intro cutscene as a coroutine. A mask fades in and the character slides in. A speech
 * bubble pops up while her animation and sound run for three seconds. Then everything leaves in
 * reverse order, and the object destroys itself and calls DiyEyeShadowManager.StartHidd.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class DiyEyeShadowDialogController : MonoBehaviour {

	public UnityEngine.UI.Image mask;
	public Transform jasmine;
	public Transform dialog;
	public AudioClip audioClip;

	void Start () {
		
	}

	public IEnumerator ShowDialog(){
		gameObject.SetActive (true);
		mask.gameObject.SetActive (true);
		mask.transform.SetAsLastSibling ();
		mask.color = new Color (0, 0, 0, 0);
		mask.DOFade (0.7f, 0.5f);
		yield return jasmine.DOLocalMoveX (-1, 0.75f).SetEase (Ease.OutBack).WaitForCompletion ();
		yield return new WaitForSeconds (0.25f);
		dialog.gameObject.SetActive (true);
		dialog.localScale = Vector3.zero;
		// This scale-up is not yielded, so the text, animation and sound start while the bubble is
		// still growing.
		dialog.DOScale (Vector3.one, 0.25f).SetEase (Ease.OutBack).WaitForCompletion ();
		dialog.GetComponentInChildren<TextMesh>().text = "Humm...let's see,\nwhat do I need.";
		jasmine.GetComponentInChildren<Animator>().Play("jasmine_m3_hummletssee");
        AudioManager.Instance.PlaySoundEffect(audioClip, 1f, 0);
		yield return new WaitForSeconds (3);
		yield return dialog.DOScale (Vector3.zero, 0.25f).SetEase (Ease.InBack).WaitForCompletion ();
		yield return jasmine.DOLocalMoveX (-8, 0.75f).SetEase (Ease.OutBack).SetDelay(0.25f).WaitForCompletion ();
		yield return mask.DOFade (0, 0.25f).WaitForCompletion ();
		mask.gameObject.SetActive (false);
		// Unity destroys the object at the end of the frame, so the StartHidd call below still
		// runs.
		Destroy (gameObject);
		DiyEyeShadowManager.Instance.StartHidd ();
	}


}
