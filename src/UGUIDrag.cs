using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag handler on a bottom-bar item: while dragged, dragTarget (the item's picture) leaves its
/// slot and follows the pointer in world space; it goes back to the slot when the drag ends.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform dragTarget;

    public event Action<UGUIDrag> OnBeginDragAction;
    public event Action<UGUIDrag> OnDragAction;
    public event Action<UGUIDrag> OnEndDragAction;

    bool m_isDragging;
    Transform m_parent;
    int m_siblingIndex;
    Vector3 m_localPos;
    Vector3 m_localScale;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        m_isDragging = true;
        m_parent = dragTarget.parent;
        m_siblingIndex = dragTarget.GetSiblingIndex();
        m_localPos = dragTarget.localPosition;
        m_localScale = dragTarget.localScale;
        // Lifted to the root so it draws above the bar and is no longer part of the item.
        dragTarget.SetParent(transform.root);
        dragTarget.SetAsLastSibling();
        MoveTarget(eventData);
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !m_isDragging)
        {
            return;
        }
        MoveTarget(eventData);
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        // A hover handler may already have destroyed the picture.
        if (dragTarget)
        {
            dragTarget.SetParent(m_parent);
            dragTarget.SetSiblingIndex(m_siblingIndex);
            dragTarget.localPosition = m_localPos;
            dragTarget.localScale = m_localScale;
        }
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    void MoveTarget(PointerEventData eventData)
    {
        if (!dragTarget)
        {
            return;
        }
        Vector3 p = Camera.main.ScreenToWorldPoint(eventData.position);
        p.z = dragTarget.position.z;
        dragTarget.position = p;
    }
}
