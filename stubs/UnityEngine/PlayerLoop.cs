// Stand-in for the player loop of the Unity engine (UnityEngine): the life cycle of components,
// coroutines, time, input, the screen, scenes and the application. The host (the start in example/)
// registers the scenes and runs the frames through PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float frameTime = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int? sceneToLoad;
        static bool loading;

        public static int activeScene { get; private set; } = -1;

        /// <summary>Registers the code that builds the scene with that build index when it loads.</summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Takes a hierarchy out of play, as Unity keeps a prefab: not found, never updated, only copied.</summary>
        public static void KeepAsAsset(GameObject prefab)
        {
            prefab.asset = true;
            roots.Remove(prefab);
        }

        /// <summary>Loads a scene now: what a scene load asked for in a frame does at the frame's end.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject root in roots.ToList())
                if (!root.keptOnLoad)
                    DestroyNow(root);
            var before = new HashSet<GameObject>(roots);

            loading = true;
            try
            {
                scenes[buildIndex]();
            }
            finally
            {
                loading = false;
            }
            activeScene = buildIndex;

            foreach (GameObject root in roots.ToList())
                if (!before.Contains(root) && root.activeSelf)
                    Activate(root);
            ProcessDestroys();
        }

        internal static void RequestLoad(int buildIndex)
        {
            // An index with no registered scene throws here, while Unity logs an error and loads
            // nothing.
            if (!scenes.ContainsKey(buildIndex))
                throw new ArgumentException("Scene with build index " + buildIndex + " is not registered.");
            sceneToLoad = buildIndex;
        }

        /// <summary>
        /// One frame: pending Starts, Updates, coroutine resumes, animators, then the Destroys and the
        /// scene load asked for in it.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(frameTime);
            RunPendingStarts();

            // Update is the only per-frame message sent here, while Unity also calls FixedUpdate
            // and LateUpdate, so those methods are never run.
            foreach (MonoBehaviour behaviour in SceneComponents<MonoBehaviour>().ToList())
                if (behaviour.started && Live(behaviour))
                    Call(behaviour, "Update");

            foreach (Coroutine routine in coroutines.ToList())
            {
                if (routine.done)
                    continue;
                if (!Live(routine.owner, false))
                    routine.done = true;
                else if (routine.ReadyToResume())
                    Step(routine);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (Animator animator in SceneComponents<Animator>().ToList())
                if (Live(animator))
                    animator.Advance();

            ProcessDestroys();
            Input.EndFrame();

            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
        }

        /// <summary>Runs frames for that many unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameTime - 0.001);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>Tells the scripts that the application was paused or resumed (OnApplicationPause).</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour behaviour in SceneComponents<MonoBehaviour>().ToList())
            {
                MethodInfo method = Find(behaviour.GetType(), "OnApplicationPause");
                if (method != null && Live(behaviour))
                    Invoke(behaviour, method, method.GetParameters().Length == 1 ? new object[] { paused } : null);
            }
        }

        /// <summary>A clean engine: no objects, no scenes, time and input at rest, saved keys read again.</summary>
        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            scenes.Clear();
            sceneToLoad = null;
            activeScene = -1;
            Time.Reset();
            Input.EndFrame();
            PlayerPrefs.Forget();
            Resources.prefabs.Clear();
            Debug.messages.Clear();
        }

        /// <summary>The objects of the running scene in hierarchy order; inactive ones only when asked.</summary>
        public static List<GameObject> SceneObjects(bool includeInactive)
        {
            var found = new List<GameObject>();
            foreach (GameObject root in roots.ToList())
                Collect(root.transform, includeInactive, found);
            return found;
        }

        static void Collect(Transform t, bool includeInactive, List<GameObject> found)
        {
            if (!includeInactive && !t.gameObject.activeSelf)
                return;
            found.Add(t.gameObject);
            foreach (Transform child in t.children)
                Collect(child, includeInactive, found);
        }

        static IEnumerable<T> SceneComponents<T>() where T : Component
        {
            return SceneObjects(false).SelectMany(go => go.components.OfType<T>());
        }

        static bool Live(Component component, bool mustBeEnabled = true)
        {
            return component != null && !component.destroyed && component.gameObject.activeInHierarchy && component.gameObject.inScene
                && (!mustBeEnabled || !(component is Behaviour behaviour) || behaviour.enabled);
        }

        // --- life cycle -------------------------------------------------------------------------

        /// <summary>Awake (once) and OnEnable for every component of an object that became active.</summary>
        internal static void Activate(GameObject go)
        {
            if (loading)
                return;
            foreach (Component component in go.components.ToList())
                Wake(component);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
        }

        internal static void Wake(Component component)
        {
            if (loading || component.destroyed)
                return;
            if (!component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
            if (component.destroyed || (component is Behaviour behaviour && !behaviour.enabled))
                return;
            component.OnEngineEnable();
            Call(component, "OnEnable");
            if (component is MonoBehaviour mono && !mono.started && !pendingStarts.Contains(mono))
                pendingStarts.Add(mono);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToList())
                if (component is Behaviour behaviour && behaviour.enabled && behaviour.awoken)
                    Disable(behaviour, true);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void Disable(Behaviour behaviour, bool objectDeactivated)
        {
            Call(behaviour, "OnDisable");
            if (objectDeactivated && behaviour is MonoBehaviour mono)
                StopCoroutines(mono);
        }

        static void RunPendingStarts()
        {
            while (true)
            {
                var order = new Dictionary<Component, int>();
                foreach (GameObject go in SceneObjects(false))
                    foreach (Component component in go.components)
                        order[component] = order.Count;
                var ready = pendingStarts.Where(m => Live(m) && order.ContainsKey(m)).OrderBy(m => order[m]).ToList();
                if (ready.Count == 0)
                    break;
                foreach (MonoBehaviour behaviour in ready)
                {
                    pendingStarts.Remove(behaviour);
                    if (!Live(behaviour))
                        continue;
                    behaviour.started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine)
                        StartCoroutine(behaviour, routine);
                }
            }
            pendingStarts.RemoveAll(m => m.destroyed);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script's message method, whatever its access; what it throws is logged, as Unity does.</summary>
        internal static object Call(Component target, string name, object argument = null)
        {
            if (!(target is MonoBehaviour))
                return null;
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
                return null;
            return Invoke(target, method, method.GetParameters().Length == 1 ? new[] { argument } : null);
        }

        static object Invoke(object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // --- coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.owner == (object)owner)
                    coroutine.done = true;
        }

        static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                coroutine.done = true;
                return;
            }
            coroutine.yieldFrame = Time.frameCount;
            object yielded = coroutine.routine.Current;
            if (yielded is IEnumerator nested)
                yielded = StartCoroutine(coroutine.owner, nested);
            coroutine.waitingFor = yielded;
            if (yielded is WaitForSeconds wait)
                coroutine.resumeTime = Time.now + wait.seconds;
        }

        // --- destruction ------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        /// <summary>
        /// Destruction here only unhooks and flags objects: no OnDisable or OnDestroy reaches a
        /// script, while Unity sends OnDestroy to destroyed behaviours, and sends OnDisable first
        /// when they were enabled and active.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                Transform parent = go.transform.parent;
                if (parent != null)
                    parent.children.Remove(go.transform);
                else
                    roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                component.gameObject?.components.Remove(component);
                MarkDestroyed(component);
            }
            else
            {
                // A Transform only gets the destroyed flag here, while Unity refuses to destroy a
                // Transform and logs an error.
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
                MarkDestroyed(child.gameObject);
            foreach (Component component in go.components)
                MarkDestroyed(component);
            go.destroyed = true;
        }

        static void MarkDestroyed(Component component)
        {
            component.destroyed = true;
            if (component is MonoBehaviour mono)
            {
                StopCoroutines(mono);
                pendingStarts.Remove(mono);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingFor;
        internal double resumeTime;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Not in the frame it yielded in; a WaitForSeconds once its scaled time has passed.</summary>
        internal bool ReadyToResume()
        {
            if (Time.frameCount <= yieldFrame)
                return false;
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.now >= resumeTime - 1e-6;
                case Coroutine inner:
                    return inner.done;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true here, even before the requested load runs at the frame's end, while Unity's
        /// turns true only once loading has finished.
        /// </summary>
        public bool isDone => true;
    }

    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>Input for one frame, set by the host before the frame runs.</summary>
    public static class Input
    {
        static bool mouseDown;
        static Vector3 mouse;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;

        /// <summary>
        /// Only the left button is ever reported and any other button gives false here, while Unity
        /// reports the other buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        /// <summary>The left button goes down at that screen point in the next frame.</summary>
        public static void PressMouse(Vector3 screenPoint)
        {
            mouseDown = true;
            mouse = screenPoint;
        }

        /// <summary>The key is held during the next frame.</summary>
        public static void HoldKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame()
        {
            mouseDown = false;
            keys.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>Set by the host; 1920 x 1080 unless it says otherwise.</summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum SystemLanguage
    {
        /// <summary>
        /// The numeric values differ from Unity's, whose list starts with other languages so
        /// English is not 0 there, and a language stored or compared as a number does not match.
        /// </summary>
        English,
        German,
        French,
        Spanish,
        Portuguese,
        Italian,
        Russian,
        Slovak,
        Unknown,
    }

    public static class Application
    {
        static readonly Dictionary<string, SystemLanguage> languages = new Dictionary<string, SystemLanguage>
        {
            { "en", SystemLanguage.English }, { "de", SystemLanguage.German }, { "fr", SystemLanguage.French },
            { "es", SystemLanguage.Spanish }, { "pt", SystemLanguage.Portuguese }, { "it", SystemLanguage.Italian },
            { "ru", SystemLanguage.Russian }, { "sk", SystemLanguage.Slovak },
        };

        /// <summary>The language of the current UI culture.</summary>
        public static SystemLanguage systemLanguage =>
            languages.TryGetValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene registered under that index loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => PlayerLoop.RequestLoad(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            PlayerLoop.RequestLoad(sceneBuildIndex);
            return new AsyncOperation();
        }
    }
}
