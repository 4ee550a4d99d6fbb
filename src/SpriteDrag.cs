using System;
using UnityEngine;

/// <summary>
/// Drags a sprite by its Collider2D with the mouse or the first touch, in world space.
/// OnDragAction runs after each move, so a handler may clamp or correct the position.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    // Off while a pinch scales the object (RotateScaleButton); back on once the press ends.
    public bool canDrag = true;
    // When set, a press over a UI element does not start a drag.
    public bool dragCheckUGUI = false;
    // Added to the object's z while it is dragged, restored when the drag ends.
    public float dragOffsetZ = 0;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    bool m_isDragging;
    Vector3 m_offset;
    Vector3 m_lastScreenPos;
    float m_startZ;

    static bool PointerHeld()
    {
        return Input.GetMouseButton(0) || Input.touchCount > 0;
    }

    static bool PointerDown()
    {
        return Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
    }

    static Vector3 PointerScreenPos()
    {
        return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
    }

    void Update()
    {
        if (!PointerHeld())
        {
            canDrag = true;
            if (m_isDragging)
            {
                EndDrag();
            }
            return;
        }
        Vector3 screenPos = PointerScreenPos();
        if (!m_isDragging)
        {
            if (canDrag && PointerDown() && !(dragCheckUGUI && InputUtil.CheckMouseOnUI()) && IsOnMe(screenPos))
            {
                BeginDrag(screenPos);
            }
            return;
        }
        if (!canDrag || screenPos == m_lastScreenPos)
        {
            return;
        }
        m_lastScreenPos = screenPos;
        Vector3 p = Camera.main.ScreenToWorldPoint(screenPos) + m_offset;
        p.z = m_startZ + dragOffsetZ;
        transform.position = p;
        // A handler may destroy this component (HangBoneTool), so nothing runs after it.
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
    }

    // Only the top-most enabled SpriteDrag under the pointer takes the press; those behind stay put.
    bool IsOnMe(Vector3 screenPos)
    {
        return SpriteLayerInputManager.PickObject(screenPos, true) == gameObject;
    }

    void BeginDrag(Vector3 screenPos)
    {
        m_isDragging = true;
        m_lastScreenPos = screenPos;
        Vector3 pos = transform.position;
        m_startZ = pos.z;
        m_offset = pos - Camera.main.ScreenToWorldPoint(screenPos);
        pos.z = m_startZ + dragOffsetZ;
        transform.position = pos;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    void EndDrag()
    {
        StopDrag();
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    void StopDrag()
    {
        m_isDragging = false;
        Vector3 pos = transform.position;
        pos.z = m_startZ;
        transform.position = pos;
    }

    // A drag cut short by disabling ends without OnEndDragAction; re-enabling never resumes it.
    void OnDisable()
    {
        if (m_isDragging)
        {
            StopDrag();
        }
    }
}
