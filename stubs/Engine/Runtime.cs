// Stand-in for Unity's runtime services (the frame loop as Host, Time, Input, Screen, PlayerPrefs, Application,
// Resources, SceneManager, Debug and the script attributes): the host side steps frames and sets input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The runner's side of the engine: it steps frames, registers scenes and assets, and sets input.
    /// </summary>
    public static class Host
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static List<KeyValuePair<string, AsyncOperation>> pendingScenes = new List<KeyValuePair<string, AsyncOperation>>();
        internal static int deferDepth;
        internal static bool assetMode;
        static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        /// <summary>Raised once a frame after Update, coroutines, Invoke and LateUpdate (tweens advance here).</summary>
        public static event Action FrameTick;
        /// <summary>Raised by Reset so stand-ins clear their static state.</summary>
        public static event Action OnReset;
        /// <summary>Raised when a scene has been loaded, with its name.</summary>
        public static event Action<string> SceneLoaded;

        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static int ScreenWidth = 1280;
        public static int ScreenHeight = 720;
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled;
        /// <summary>Exceptions the scripts threw; Unity logs them and goes on, and so does the host.</summary>
        public static List<Exception> Errors = new List<Exception>();
        /// <summary>Settings: where PlayerPrefs are kept and where StreamingAssets are read from.</summary>
        public static string PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "dailycare-playerprefs.txt");
        public static string StreamingAssetsPath = Environment.GetEnvironmentVariable("DAILYCARE_STREAMING_ASSETS") ?? FindStreamingAssets();

        static string FindStreamingAssets()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "StreamingAssets");
                if (Directory.Exists(path))
                {
                    return path;
                }
            }
            return Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        }

        /// <summary>Destroys every object and clears the engine's state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyTree();
                }
            }
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            assets.Clear();
            pendingScenes.Clear();
            OpenedUrls.Clear();
            Errors.Clear();
            deferDepth = 0;
            assetMode = false;
            QuitCalled = false;
            Platform = RuntimePlatform.LinuxPlayer;
            SceneManager.active = "";
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Clear();
            if (OnReset != null)
            {
                OnReset();
            }
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

        /// <summary>Builds a prefab: its objects are assets, outside the scene, until instantiated.</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            assetMode = true;
            try
            {
                GameObject go = build();
                assets[path] = go;
                return go;
            }
            finally
            {
                assetMode = false;
            }
        }

        /// <summary>Builds scene objects as a scene load would: Awake and OnEnable run once it is done.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Activate(go);
                }
            }
        }

        public static void Step(float dt = 1f / 60)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object result = Invoke(mb, "Start", null);
                    if (result is System.Collections.IEnumerator && mb)
                    {
                        mb.StartCoroutine((System.Collections.IEnumerator)result);
                    }
                }
            }
            Each("Update");
            RunCoroutines(false);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.time <= Time.time + 1e-5f && invokes.Contains(i))
                {
                    if (i.repeat > 0)
                    {
                        i.time += i.repeat;
                    }
                    else
                    {
                        invokes.Remove(i);
                    }
                    if (i.owner)
                    {
                        Invoke(i.owner, i.method, null);
                    }
                }
            }
            Each("LateUpdate");
            if (FrameTick != null)
            {
                FrameTick();
            }
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> pair in pendingDestroy.ToArray())
            {
                if (pair.Value <= Time.time + 1e-5f)
                {
                    pendingDestroy.Remove(pair);
                    Object.DestroyImmediate(pair.Key);
                }
            }
            foreach (KeyValuePair<string, AsyncOperation> scene in pendingScenes.ToArray())
            {
                pendingScenes.Remove(scene);
                LoadScene(scene.Key);
                scene.Value.isDone = true;
            }
            Input.EndFrame();
        }

        public static void Run(float seconds, float dt = 1f / 60)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt)
            {
                Step(dt);
            }
        }

        /// <summary>Steps frames until the condition holds; false if it did not within maxSeconds.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30, float dt = 1f / 60)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (condition())
                {
                    return true;
                }
                Step(dt);
            }
            return condition();
        }

        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            Input.buttons[0] = pressed;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                Input.keys.Add(key);
            }
            else
            {
                Input.keys.Remove(key);
            }
        }

        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

        static void LoadScene(string name)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go && go.transform.parent == null && !go.keep)
                {
                    go.DestroyTree();
                }
            }
            SceneManager.active = name;
            Action builder;
            if (scenes.TryGetValue(name, out builder))
            {
                Build(builder);
            }
            if (SceneLoaded != null)
            {
                SceneLoaded(name);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Finish();
                }
                else if (c.Ready(endOfFrame))
                {
                    c.Advance();
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Invoke(mb, message, null);
                }
            }
        }

        internal static void LogError(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (!s_methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1)
                        {
                            m = candidate;
                            break;
                        }
                    }
                }
                s_methods[key] = m;
            }
            return m;
        }

        static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                LogError(e.InnerException);
                return null;
            }
        }

        /// <summary>Sends a message to one behaviour; true if it has a method of that name.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            if (Find(mb.GetType(), name) == null)
            {
                return false;
            }
            Invoke(mb, name, arg);
            return true;
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset)
            {
                return;
            }
            behaviours.Add(mb);
            if (deferDepth == 0 && c.gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake", null);
            }
            if (mb && mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Invoke(mb, "OnEnable", null);
            }
        }

        /// <summary>Wakes the behaviours of a new hierarchy that is active.</summary>
        internal static void Activate(GameObject root)
        {
            if (deferDepth > 0 || root.isAsset)
            {
                return;
            }
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!mb.awoken && mb && mb.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (deferDepth > 0 || go.isAsset || was == go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!mb)
                {
                    continue;
                }
                if (was && mb.awoken && mb.enabled && !mb.gameObject.activeInHierarchy)
                {
                    Invoke(mb, "OnDisable", null);
                    foreach (Coroutine c in coroutines.ToArray())
                    {
                        if (c.owner == mb)
                        {
                            c.Finish();
                        }
                    }
                }
                else if (!was && mb.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        internal static void Destroyed(MonoBehaviour mb, bool active)
        {
            if (mb.awoken && !mb.destroyed)
            {
                if (active && mb.enabled)
                {
                    Invoke(mb, "OnDisable", null);
                }
                Invoke(mb, "OnDestroy", null);
            }
            behaviours.Remove(mb);
            foreach (Coroutine c in coroutines.FindAll(c => c.owner == mb))
            {
                c.Finish();
            }
            invokes.RemoveAll(i => i.owner == mb);
        }

        /// <summary>Sends OnApplicationPause to every active behaviour, as the player does.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.isActiveAndEnabled)
                {
                    Invoke(mb, "OnApplicationPause", paused);
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = time = 0;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool[] buttons = new bool[3];
        static bool[] s_prevButtons = new bool[3];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_prevKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !s_prevButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && s_prevButtons[button]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !s_prevKeys.Contains(key); }

        internal static void EndFrame()
        {
            Array.Copy(buttons, s_prevButtons, 3);
            s_prevKeys = new HashSet<KeyCode>(keys);
        }

        internal static void Reset()
        {
            buttons = new bool[3];
            s_prevButtons = new bool[3];
            keys.Clear();
            s_prevKeys.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(Host.PlayerPrefsPath))
                    {
                        foreach (string line in File.ReadAllLines(Host.PlayerPrefsPath))
                        {
                            string[] kv = line.Split(new[] { '\t' }, 2);
                            s_values[kv[0]] = kv.Length > 1 ? kv[1] : "";
                        }
                    }
                }
                return s_values;
            }
        }

        /// <summary>Empties the prefs in memory without reading the file again (a fresh install).</summary>
        internal static void Clear() { s_values = new Dictionary<string, string>(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        /// <summary>
        /// A stored value that is not an integer makes int.Parse throw here, unlike Unity, which
        /// returns defaultValue when a key holds another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                lines.Add(kv.Key + "\t" + kv.Value);
            }
            File.WriteAllLines(Host.PlayerPrefsPath, lines);
        }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// The stub never applies this value, so frames last whatever dt is given to Host.Step; in
        /// Unity it caps the frame rate.
        /// </summary>
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }
        /// <summary>
        /// This only records the URL in Host.OpenedUrls, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        /// <summary>
        /// This only sets Host.QuitCalled, whereas the Unity player exits.
        /// </summary>
        public static void Quit() { Host.QuitCalled = true; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 straight to 1, unlike Unity, which reports values in between.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Host.assets.TryGetValue(path, out asset) && asset ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return ((GameObject)asset).GetComponent<T>();
            }
            return asset as T;
        }

        /// <summary>
        /// The asset is loaded at once and the request comes back already done, unlike Unity, where
        /// it finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest();
            request.asset = Load<T>(path);
            request.isDone = true;
            return request;
        }

        /// <summary>
        /// Nothing is freed, and the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            return op;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>
        /// The mode is ignored, so an Additive load still destroys every root object not marked
        /// keep, unlike Unity, which keeps the scenes already loaded for Additive.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            Host.pendingScenes.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }
    }
}
