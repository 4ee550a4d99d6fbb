using UnityEngine;

/// <summary>
/// Turns presses on sprites into messages to its own GameObject: "OnDown" on a press on a
/// collider, "OnClick" when press and release land on the same collider, "OnClickNone" for a
/// click on no collider. Each receives a TouchEvent. Presses over UI are ignored.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        // The object under the pointer when the press began.
        public GameObject pressObject;
        // The object under the pointer now (at release for "OnClick").
        public GameObject pointerOnObject;
    }

    TouchEvent m_event;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_event = null;
            if (InputUtil.CheckMouseOnUI())
            {
                return;
            }
            m_event = new TouchEvent();
            m_event.pressObject = m_event.pointerOnObject = PickObject(Input.mousePosition, false);
            if (m_event.pressObject)
            {
                SendMessage("OnDown", m_event, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Input.GetMouseButtonUp(0) && m_event != null)
        {
            TouchEvent evt = m_event;
            m_event = null;
            evt.pointerOnObject = PickObject(Input.mousePosition, false);
            if (evt.pointerOnObject == null)
            {
                if (evt.pressObject == null)
                {
                    SendMessage("OnClickNone", evt, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (evt.pointerOnObject == evt.pressObject)
            {
                SendMessage("OnClick", evt, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // The top-most collider's object under screenPos (only those with an enabled SpriteDrag if
    // dragsOnly): highest SpriteRenderer sortingOrder, then nearest the camera (smallest z).
    public static GameObject PickObject(Vector3 screenPos, bool dragsOnly)
    {
        GameObject best = null;
        int bestOrder = 0;
        float bestZ = 0;
        foreach (Collider2D hit in Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(screenPos)))
        {
            SpriteDrag drag = hit.GetComponent<SpriteDrag>();
            if (dragsOnly && !(drag && drag.isActiveAndEnabled))
            {
                continue;
            }
            SpriteRenderer sr = hit.GetComponent<SpriteRenderer>();
            int order = sr ? sr.sortingOrder : 0;
            float z = hit.transform.position.z;
            if (best == null || order > bestOrder || (order == bestOrder && z < bestZ))
            {
                best = hit.gameObject;
                bestOrder = order;
                bestZ = z;
            }
        }
        return best;
    }
}
