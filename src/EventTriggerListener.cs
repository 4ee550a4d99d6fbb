using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets code listen for clicks on a UI object without a script of its own on it.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public event Action<GameObject, PointerEventData> OnClick;

    /// <summary>
    /// The listener on go, added first if it has none.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(gameObject, eventData);
        }
    }
}
