using UnityEngine;
using UnityEngine.EventSystems;

public static class InputUtil
{
    /// <summary>
    /// True while the pointer (the first touch, else the mouse) is over a UI element.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
        {
            return false;
        }
        if (Input.touchCount > 0)
        {
            return eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return eventSystem.IsPointerOverGameObject();
    }
}
