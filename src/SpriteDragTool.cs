using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits beside a SpriteDrag; each drag move made while the object is inside dragZone raises
/// OnDragInZone (a stir or press step counts one call per move).
/// </summary>
public class SpriteDragTool : MonoBehaviour
{
    public Collider2D dragZone;

    public UnityEvent OnDragInZone = new UnityEvent();

    void Start()
    {
        GetComponent<SpriteDrag>().OnDragAction += OnDragAction;
    }

    void OnDragAction(SpriteDrag drag)
    {
        // OverlapPoint is false while the zone is disabled.
        if (enabled && dragZone.OverlapPoint(transform.position))
        {
            OnDragInZone.Invoke();
        }
    }
}
