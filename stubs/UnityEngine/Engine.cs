// Stand-in for Unity's player loop: the messages (Awake, OnEnable, Start, FixedUpdate, Update,
// OnDisable, OnDestroy, OnTriggerEnter/Exit), coroutines, Invoke, Time, the frames and the scene
// loading. Engine is this stand-in's own entry for the host: it registers scene builders, loads
// a scene and runs frames of 0.02 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame here is 0.02 s of game time times timeScale. In Unity, deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public const float FrameLength = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static int nextOrder;
        internal static bool deferred;

        internal class Invocation { public MonoBehaviour target; public string method; public float at; }

        /// <summary>Exceptions that the scripts threw: Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string ActiveScene { get; private set; }
        /// <summary>How many scenes were loaded, reloads of the same scene included.</summary>
        public static int SceneLoads { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Unloads the scene's objects (not those kept by DontDestroyOnLoad) and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList()) Destroy(go);
            ActiveScene = name;
            SceneLoads++;
            deferred = true;
            try { scenes[name](); }
            finally { deferred = false; }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                if (go.activeSelf) ActivationChanged(go, true);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Destroys every object and forgets the time, as a new start of the game.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) Destroy(go);
            objects.Clear();
            kept.Clear();
            invokes.Clear();
            Exceptions.Clear();
            pendingScene = null;
            Time.timeScale = 1f;
            Time.time = 0f;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameLength); i < n; i++) Frame();
        }

        internal static int frameCount;

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameLength;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started && b.isActiveAndEnabled).OrderBy(b => b.order).ToList()).Count > 0)
                foreach (MonoBehaviour b in fresh)
                    if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once a frame here, and not at all
                // while timeScale is 0. Unity runs them zero or more times a frame to keep its
                // fixed timestep.
                foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled) Send(b, "FixedUpdate");
                Physics.Step();
            }
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled) Send(b, "Update");
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.target) Send(inv.target, inv.method);
            }
            foreach (MonoBehaviour b in Behaviours().ToList())
                foreach (Coroutine c in b.coroutines.ToList())
                    if (b.gameObject.activeInHierarchy && c.Ready) c.Step();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        /// <summary>The objects at the top of the hierarchy, in the order they were made.</summary>
        public static List<GameObject> Roots()
        {
            return objects.Where(o => o.transform.parent == null).ToList();
        }

        /// <summary>The active objects in the order they were made, found by one walk down from the roots.</summary>
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            HashSet<GameObject> active = new HashSet<GameObject>();
            Stack<Transform> open = new Stack<Transform>(Roots().Where(o => o.activeSelf).Select(o => o.transform));
            while (open.Count > 0)
            {
                Transform t = open.Pop();
                active.Add(t.gameObject);
                foreach (Transform child in t.children) if (child.gameObject.activeSelf) open.Push(child);
            }
            return objects.Where(active.Contains).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null) Collect(go.transform, list);
            return list;
        }
        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeSelf) return;
            list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
            foreach (Transform c in t.children.ToList()) Collect(c, list);
        }

        public static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>The object at a path of names from a root, active or not.</summary>
        public static GameObject Find(string path)
        {
            return objects.FirstOrDefault(o => PathOf(o) == path);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[key] = m;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, args);
                if (r is IEnumerator && message == "Start") b.StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            b.order = nextOrder++;
            if (!deferred && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (deferred || go.destroyed) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) Wake(b);
                else
                {
                    if (b.enabled && b.awoken) Send(b, "OnDisable");
                    b.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (deferred || b == null) return;
            if (b.enabled) Wake(b);
            else if (b.awoken) Send(b, "OnDisable");
        }

        internal static void Destroy(Object o)
        {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = o as Component;
                if (c != null)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.isActiveAndEnabled && b.awoken) Send(b, "OnDisable");
                    if (b != null && b.awoken) Send(b, "OnDestroy");
                    c.gameObject.components.Remove(c);
                }
                o.destroyed = true;
                return;
            }
            // Destruction happens within this call: OnDisable and OnDestroy are sent and the
            // objects leave the lists at once. Unity's Object.Destroy leaves the object in place
            // until the end of the current frame.
            if (go.activeInHierarchy) ActivationChanged(go, false);
            DestroyTree(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
                if (b.awoken) Send(b, "OnDestroy");
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
            kept.Remove(go);
        }
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        float until;
        int frame;
        internal bool done;
        internal string name;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready
        {
            get
            {
                if (done) return false;
                Coroutine inner = wait as Coroutine;
                // Any yielded value other than a WaitForSeconds or a Coroutine, null included,
                // resumes on the next frame. This differs from Unity, where WaitForEndOfFrame
                // resumes later in the same frame and WaitForFixedUpdate after the next physics
                // step.
                return Engine.frameCount > frame && (inner != null ? inner.done : Time.time >= until);
            }
        }

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                Engine.Exceptions.Add(e);
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                owner.coroutines.Remove(this);
                return;
            }
            wait = routine.Current;
            frame = Engine.frameCount;
            WaitForSeconds w = wait as WaitForSeconds;
            until = w != null ? Time.time + w.seconds : 0f;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.RequestScene(name); }
    }
}
