/*
 * Shows a speech bubble whose text follows the index that AnimationAudios reports. A valid index
 * sets the text from words and scales the bubble up to its recorded size. An index of -1 or one
 * outside words, or the animation-over message, shrinks the bubble to zero. Awake records the
 * bubble's scale, then hides it at zero.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(AnimationAudios))]
public class DialogText : MonoBehaviour {
	[Multiline]
	public string[] words;
	public Transform textDialog;
	public TextMesh textMesh;
	AnimationAudios m_animAudios;
	Vector3 m_sc;
	void Awake() {
		m_sc = textDialog.localScale;
		textDialog.localScale = Vector3.zero;
		m_animAudios = GetComponent<AnimationAudios>();
		// Plain assignment replaces any handler set earlier.
		m_animAudios.onChanage = onAudioChange;
	}

	void onAudioChange(int index) {
		if(index > -1 && index < words.Length) {
			textDialog.gameObject.SetActive(true);
			textMesh.text = words[index];
			textDialog.DOKill();
			textDialog.DOScale(m_sc, 0.3f).SetEase(Ease.OutBack);
		} else if(textDialog.gameObject.activeSelf) {
			textDialog.DOKill();
			textDialog.DOScale(0, 0.3f).SetEase(Ease.InBack);
		}
	}

	void OnAnimationOverCallBack() {
		if(textDialog.gameObject.activeSelf) {
			textDialog.DOKill();
			textDialog.DOScale(0, 0.3f).SetEase(Ease.InBack);
		}
	}
}
