using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press effect for UI buttons: the object shrinks while pressed and gets its scale back on release.
/// </summary>
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    const float PressScale = 0.9f;
    Vector3 m_scale;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Read on each press, since tweens may change the rest scale between presses.
        m_scale = transform.localScale;
        transform.localScale = m_scale * PressScale;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = m_scale;
    }
}
