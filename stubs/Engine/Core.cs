// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, coroutines): it runs the game's scripts in memory, frame by frame, with nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] int m_id = ++s_nextId;
        [NonSerialized] string m_name;
        static int s_nextId;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        internal void NewId() { m_id = ++s_nextId; destroyed = false; }

        /// <summary>
        /// Gives just the name, unlike Unity, whose ToString adds the type in parentheses, so log
        /// text built from objects differs.
        /// </summary>
        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }

        public override int GetHashCode() { return m_id; }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj)
            {
                Host.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject)
            {
                ((GameObject)obj).DestroyTree();
            }
            else if (obj is Component)
            {
                ((Component)obj).DestroyComponent();
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            if (go)
            {
                go.transform.root.gameObject.keep = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone.Instantiate(original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T obj = Instantiate(original);
            Clone.Root(obj).SetParent(parent, false);
            return obj;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T obj = Instantiate(original);
            Clone.Root(obj).position = position;
            Clone.Root(obj).rotation = rotation;
            return obj;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T obj = Instantiate(original, parent);
            Clone.Root(obj).position = position;
            Clone.Root(obj).rotation = rotation;
            return obj;
        }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go && go.activeInHierarchy)
                {
                    if (go is T)
                    {
                        list.Add(go as T);
                    }
                    foreach (Component c in go.components)
                    {
                        if (c is T)
                        {
                            list.Add(c as T);
                        }
                    }
                }
            }
            return list.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();

        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool keep;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal Transform m_transform;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Host.assetMode;
            if (!isAsset)
            {
                all.Add(this);
            }
            m_transform = new Transform();
            m_transform.gameObject = this;
            this.components.Add(m_transform);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Host.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return m_transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform)
            {
                ((Transform)c).Replace(m_transform);
                return c;
            }
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_transform.children.ToArray())
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] list = GetComponentsInChildren<T>(includeInactive);
            return list.Length > 0 ? list[0] : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null))
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(new[] { this }, method, value, options);
        }

        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }

        public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                list.Add(t.gameObject);
            }
            Send(list, method, value, options);
        }

        public void SendMessageUpwards(string method, SendMessageOptions options) { SendMessageUpwards(method, null, options); }

        static void Send(IEnumerable<GameObject> objects, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour && c)
                    {
                        received |= Host.Call((MonoBehaviour)c, method, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Host.LogError(new MissingMethodException("SendMessage " + method + " has no receiver!"));
            }
        }

        /// <summary>
        /// A name that contains '/' but does not start with it is compared here with each object's
        /// whole name, unlike Unity, which follows it as a path; only a leading '/' walks the
        /// hierarchy in this stub.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (path.StartsWith("/"))
            {
                string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
                foreach (GameObject go in all)
                {
                    if (go.activeInHierarchy && go.m_transform.parent == null && go.name == parts[0])
                    {
                        if (parts.Length == 1)
                        {
                            return go;
                        }
                        Transform t = go.m_transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in all)
            {
                if (go.activeInHierarchy && go.name == path)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] list = FindGameObjectsWithTag(tag);
            return list.Length > 0 ? list[0] : null;
        }

        /// <summary>
        /// A tag that is not defined in the project gives an empty array here, and the tag field
        /// accepts any string, unlike Unity, which throws for undefined tags.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            foreach (Transform child in m_transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Host.Destroyed((MonoBehaviour)c, was);
                }
                c.destroyed = true;
            }
            destroyed = true;
            if (m_transform.parent != null)
            {
                m_transform.parent.children.Remove(m_transform);
            }
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } internal set { m_gameObject = value; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessage(method, value, options);
        }

        public void SendMessage(string method, SendMessageOptions options) { m_gameObject.SendMessage(method, null, options); }

        public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessageUpwards(method, value, options);
        }

        public void SendMessageUpwards(string method, SendMessageOptions options) { m_gameObject.SendMessageUpwards(method, null, options); }

        internal void DestroyComponent()
        {
            // A Transform is silently kept here, where Unity logs an error saying it cannot be
            // destroyed.
            if (destroyed || this is Transform)
            {
                return;
            }
            if (this is MonoBehaviour)
            {
                Host.Destroyed((MonoBehaviour)this, m_gameObject.activeInHierarchy);
            }
            destroyed = true;
            m_gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour && gameObject.activeInHierarchy && ((MonoBehaviour)this).awoken)
                {
                    Host.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield even when the object is inactive, unlike Unity,
        /// which logs an error and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines.ToArray())
            {
                if (c.owner == this)
                {
                    c.Finish();
                }
            }
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_until;
        int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            m_stack.Push(routine);
        }

        internal void Finish()
        {
            done = true;
            Host.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || m_frame >= Time.frameCount)
            {
                return false;
            }
            if (m_wait is WaitForSeconds)
            {
                return Time.time >= m_until - 1e-5f;
            }
            if (m_wait is Coroutine)
            {
                return ((Coroutine)m_wait).done;
            }
            if (m_wait is AsyncOperation)
            {
                return ((AsyncOperation)m_wait).isDone;
            }
            return true;
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.LogError(e);
                    Finish();
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                m_wait = top.Current;
                m_frame = Time.frameCount;
                if (m_wait is IEnumerator)
                {
                    m_stack.Push((IEnumerator)m_wait);
                    continue;
                }
                if (m_wait is WaitForSeconds)
                {
                    m_until = Time.time + ((WaitForSeconds)m_wait).seconds;
                }
                return;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void Replace(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            m_parent = old.m_parent;
            children = old.children;
            foreach (Transform child in children)
            {
                child.m_parent = this;
            }
            if (m_parent != null)
            {
                m_parent.children[m_parent.children.IndexOf(old)] = this;
            }
            gameObject.m_transform = this;
            gameObject.components[0] = this;
            old.destroyed = true;
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.children.Remove(this);
            }
            m_parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Host.ActivationChanged(gameObject, was);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        /// <summary>
        /// Root transforms have no sibling list here, so GetSiblingIndex gives 0 for each of them
        /// and SetSiblingIndex does nothing, whereas Unity keeps the roots of a scene in order.
        /// </summary>
        List<Transform> Siblings { get { return m_parent != null ? m_parent.children : null; } }
        public int GetSiblingIndex() { return Siblings != null ? Siblings.IndexOf(this) : 0; }

        public void SetSiblingIndex(int index)
        {
            if (Siblings != null)
            {
                Siblings.Remove(this);
                Siblings.Insert(Mathf.Clamp(index, 0, Siblings.Count), this);
            }
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 TransformPoint(Vector3 p)
        {
            p = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null)
            {
                p = m_parent.InverseTransformPoint(p);
            }
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
    }

    /// <summary>
    /// No anchors are modelled: anchoredPosition is localPosition's x and y, which in Unity holds
    /// only when the anchors meet at the parent's pivot, and rect takes its size straight from
    /// sizeDelta.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>
    /// Copies a hierarchy for Instantiate as Unity's serializer would, pointing references inside it at the copy.
    /// </summary>
    static class Clone
    {
        static readonly Assembly s_stubs = typeof(Clone).Assembly;

        internal static Transform Root(Object obj)
        {
            return obj is GameObject ? ((GameObject)obj).transform : ((Component)obj).transform;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (src == null)
            {
                // A non-hierarchy object such as a Material or ScriptableObject has every field
                // copied as is, so arrays and lists inside it stay shared with the original,
                // whereas Unity's serializer gives the clone its own.
                Object copy = (Object)Copy(original, new Dictionary<object, object>(), true);
                copy.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            bool was = Host.assetMode;
            Host.assetMode = false;
            Host.deferDepth++;
            GameObject dst = Make(src, map);
            Host.assetMode = was;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            dst.name = src.name + "(Clone)";
            Host.deferDepth--;
            Host.Activate(dst);
            return original is Component ? (Object)map[original] : dst;
        }

        static GameObject Make(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.tag = src.tag;
            dst.active = src.active;
            map[src] = dst;
            foreach (Component c in src.components)
            {
                map[c] = dst.AddComponent(c.GetType());
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject copy = Make(child.gameObject, map);
                copy.transform.m_parent = dst.transform;
                dst.transform.children.Add(copy.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == s_stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !stub)
                    {
                        continue;
                    }
                    if (!stub && (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(dst, Value(f.GetValue(src), map));
                }
            }
        }

        /// <summary>
        /// Unlike Unity's serializer, a field of a type Unity does not serialize is not left at the
        /// clone's own initial value: a type marked serializable, such as Dictionary, is
        /// deep-copied and any other plain class is shared with the original by reference;
        /// references shared in the source also stay shared through map, and a null stays null,
        /// where Unity gives each serialized class field its own instance.
        /// </summary>
        static object Value(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            object mapped;
            if (map.TryGetValue(v, out mapped))
            {
                return mapped;
            }
            if (v is Object)
            {
                return v;
            }
            if (v is Delegate)
            {
                Delegate result = null;
                foreach (Delegate d in ((Delegate)v).GetInvocationList())
                {
                    object target = d.Target != null && map.TryGetValue(d.Target, out mapped) ? mapped : null;
                    result = Delegate.Combine(result, target != null ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
                }
                return result;
            }
            Type t = v.GetType();
            if (v is Array || v is IList || t.Assembly == s_stubs || t.IsSerializable)
            {
                return Copy(v, map, false);
            }
            return v;
        }

        static object Copy(object v, Dictionary<object, object> map, bool asset)
        {
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                map[v] = a;
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Value(a.GetValue(i), map), i);
                }
                return a;
            }
            if (v is IList)
            {
                IList list = (IList)Activator.CreateInstance(v.GetType());
                map[v] = list;
                foreach (object item in (IList)v)
                {
                    list.Add(Value(item, map));
                }
                return list;
            }
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = copy;
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, asset || f.IsNotSerialized ? f.GetValue(v) : Value(f.GetValue(v), map));
                }
            }
            return copy;
        }
    }
}
