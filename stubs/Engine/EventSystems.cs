// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, PointerEventData, pointer handler interfaces):
// nothing is drawn, so UI screen rects are plain boxes; EventSystem.Click and Drag act as the input module.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public bool dragging;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;

        /// <summary>An active, enabled EventSystem of the scene, or null.</summary>
        public static EventSystem current
        {
            get
            {
                if (!s_current || !s_current.isActiveAndEnabled)
                {
                    s_current = FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
                }
                return s_current;
            }
        }

        /// <summary>Whether the mouse is over a UI element that takes raycasts.</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        /// <summary>Whether the pointer (the touch with that fingerId, or the mouse for -1) is over UI.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 p = Input.mousePosition;
            if (pointerId >= 0)
            {
                if (!Input.touches.Any(t => t.fingerId == pointerId))
                {
                    return false;
                }
                p = Input.touches.First(t => t.fingerId == pointerId).position;
            }
            foreach (Graphic g in FindObjectsOfType<Graphic>())
            {
                Rect r;
                if (Hittable(g) && ScreenRect(g.rectTransform, out r) && p.x >= r.x && p.x <= r.xMax && p.y >= r.y && p.y <= r.yMax)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A tap on go as the input module sends it: pointer down (bubbling up to the first object
        /// with a handler), up on the pressed object, then click if that object is also go's click
        /// handler. The mouse moves to go's screen centre, unpressed; no frame passes. A UI object
        /// takes the tap only if it or a child is a Graphic that takes raycasts (active, raycastTarget,
        /// enabled GraphicRaycaster on its canvas). Returns whether the tap reached go.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (!Reachable(go))
            {
                return false;
            }
            PointerEventData data = new PointerEventData(current);
            data.position = ScreenPoint(go);
            Host.SetMouse(data.position, false);
            GameObject press = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? Handler<IPointerClickHandler>(go);
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            if (press != null && press == Handler<IPointerClickHandler>(go))
            {
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
            }
            return true;
        }

        /// <summary>
        /// A press on go at screen point from, moved to to in steps, then released, one frame
        /// (Host.Step) after the press, after each move and after the release, with the mouse held
        /// (Host.SetMouse) so scripts that poll Input see it too. If go takes pointer events (see
        /// Click) it gets pointer down, then its drag handler begin drag and drag per move, pointer up
        /// and end drag; no click follows a drag here.
        /// </summary>
        public static void Drag(GameObject go, Vector2 from, Vector2 to, int steps)
        {
            PointerEventData data = new PointerEventData(current);
            data.position = from;
            Host.SetMouse(from, true);
            GameObject press = null, drag = null;
            if (Reachable(go))
            {
                press = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? Handler<IPointerClickHandler>(go);
                drag = Handler<IDragHandler>(go);
            }
            Host.Step();
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                data.position = p;
                Host.SetMouse(p, true);
                if (i == 1)
                {
                    Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
                    data.dragging = drag != null;
                }
                Execute<IDragHandler>(drag, h => h.OnDrag(data));
                Host.Step();
            }
            Host.SetMouse(to, false);
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            Execute<IEndDragHandler>(drag, h => h.OnEndDrag(data));
            Host.Step();
        }

        // As ExecuteEvents: a disabled behaviour gets no events.
        static bool Receives(Component c)
        {
            Behaviour b = c as Behaviour;
            return c && (b == null || b.isActiveAndEnabled);
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go ? go.transform : null; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponents<Component>().Any(c => c is T && Receives(c)))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (!go)
            {
                return;
            }
            foreach (Component c in go.GetComponents<Component>().Where(c => c is T && Receives(c)).ToList())
            {
                call((T)(object)c);
            }
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call)
        {
            GameObject target = Handler<T>(go);
            Execute(target, call);
            return target;
        }

        static bool Reachable(GameObject go)
        {
            if (!go || !go.activeInHierarchy)
            {
                return false;
            }
            return go.GetComponentInParent<Canvas>() == null || go.GetComponentsInChildren<Graphic>().Any(Hittable);
        }

        static bool Hittable(Graphic g)
        {
            Canvas canvas = g.canvas;
            if (!g.isActiveAndEnabled || !g.raycastTarget || canvas == null)
            {
                return false;
            }
            GraphicRaycaster raycaster = canvas.GetComponent<GraphicRaycaster>();
            if (raycaster == null || !raycaster.isActiveAndEnabled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The rect's box on screen from its position, sizeDelta, pivot and scale (anchors and
        /// rotation are not laid out). Canvases are taken as overlays: world units are pixels.
        /// </summary>
        static bool ScreenRect(RectTransform rt, out Rect rect)
        {
            Canvas root = null;
            for (Transform t = rt; t != null; t = t.parent)
            {
                root = t.GetComponent<Canvas>() ?? root;
            }
            Vector3 p = rt.position, s = rt.lossyScale;
            Vector3 a = new Vector3(p.x - rt.sizeDelta.x * s.x * rt.pivot.x, p.y - rt.sizeDelta.y * s.y * rt.pivot.y, p.z);
            Vector3 b = new Vector3(p.x + rt.sizeDelta.x * s.x * (1 - rt.pivot.x), p.y + rt.sizeDelta.y * s.y * (1 - rt.pivot.y), p.z);
            rect = new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
            return root != null;
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            Rect r;
            if (go.transform is RectTransform && ScreenRect((RectTransform)go.transform, out r))
            {
                return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
            }
            Camera cam = Camera.main;
            return cam ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
        }
    }
}
