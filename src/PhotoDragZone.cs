/*
 * Keeps an object inside a box while it is dragged: on each drag step its local x and y are
 * clamped to plus or minus size, and z is left as it is. The object needs a SpriteDrag component
 * when Start runs.
 */
using UnityEngine;


public class PhotoDragZone : MonoBehaviour {

    SpriteDrag m_Drager;
    public Vector2 size;

    // Use this for initialization
    void Start()
    {
        m_Drager = GetComponent<SpriteDrag>();
        // With size (3, 2), dragging to (5, -4) puts the object at (3, -2).
        m_Drager.OnDragAction += delegate(SpriteDrag obj)
        {
            Vector3 p = obj.transform.localPosition;

            if (p.x < -size.x)
            {
                p.x = -size.x;
            }
            else if (p.x > size.x)
            {
                p.x = size.x;
            }
            if (p.y < -size.y)
            {
                p.y = -size.y;
            }
            else if (p.y > size.y)
            {
                p.y = size.y;
            }

            obj.transform.localPosition = p;
        };
    }

}
