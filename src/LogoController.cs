/*
 * Squashes and stretches the logo on click around the x scale saved in Start, then sets it back
 * and restarts the title music.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_sc;

    void Start()
    {
        m_sc = transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect("UI/show");
        var sequence = DOTween.Sequence();
        // With m_sc 1 the scale goes to (1.07, 0.93), then (0.93, 1.07), then back to (1, 1), over
        // 0.55 s in total.
        sequence.Append(transform.DOScale(new Vector3(m_sc + 0.07f, m_sc - 0.07f, 1), 0.2f));
        sequence.Append(transform.DOScale(new Vector3(m_sc - 0.07f, m_sc + 0.07f, 1), 0.2f));
        sequence.Append(transform.DOScale(new Vector3(m_sc, m_sc, 1), 0.15f));
        sequence.Play();
        AudioManager.Instance.PlayMusic("InGame/Title");
    }

}
