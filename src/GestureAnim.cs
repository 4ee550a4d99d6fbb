/*
 * Grows the container from zero to its own scale over half a second, then lets one click on the
 * mask remove the listener and destroy the object.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GestureAnim : MonoBehaviour {
    public Image mask;
    public Transform container;

    void Start () {
		float scale = container.localScale.x;
		container.localScale = Vector3.zero;
        container.DOScale(scale, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>{
            // Added only after the tween ends, so clicks while it grows do nothing.
            EventTriggerListener.Get(mask.gameObject).OnClick += OnClick;;
        });
	}
	
    void OnClick(GameObject go, PointerEventData eventData)
    {
        EventTriggerListener.Get(mask.gameObject).OnClick -= OnClick; ;
        Destroy(gameObject);
    }
}
