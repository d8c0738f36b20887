// The engine stand-in's own frame loop, which the host and the tests drive: scene builders, frames of a fixed step (each with as many physics steps as fixed time lags behind), time, input and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
        static readonly List<MonoBehaviour> s_toStart = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<string> s_sceneOrder = new List<string>();
        static string s_pendingLevel;
        static int s_building;
        static bool s_inFrame;

        /// <summary>Unity's built-in layer names; a test may set others in the free slots.</summary>
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        /// <summary>Every line Debug wrote since the last Reset.</summary>
        public static readonly List<string> log = new List<string>();

        /// <summary>Told when a scene has loaded, after its objects' Awake and OnEnable; emptied by Reset.</summary>
        internal static event Action levelLoaded;

        /// <summary>Length of one frame in seconds (unscaled).</summary>
        public static float frameTime = 1f / 30f;

        internal static bool Building { get { return s_building > 0; } }
        internal static bool CreatingAssets;

        /// <summary>Empties the scene, the scene builders and the timers, and points PlayerPrefs at dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in s_objects.ToArray()) MarkDestroyed(go);
            s_objects.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_loads.Clear();
            s_toStart.Clear();
            s_scenes.Clear();
            s_sceneOrder.Clear();
            s_pendingLevel = null;
            s_building = 0;
            levelLoaded = null;
            log.Clear();
            Resources.Clear();
            // Random restarts from seed 0 at every Reset, so each run draws the same numbers,
            // whereas Unity seeds it differently at each start of the player.
            Random.source = new System.Random(0);
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            // The screen is fixed at 1280 by 720 until a test changes it, where Unity reports the
            // real window or display size.
            Screen.width = 1280;
            Screen.height = 720;
            Application.persistentDataPath = dataPath;
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            Application.lastOpenedURL = null;
            AudioListener.volume = 1f;
            Social.Reset();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action builder)
        {
            s_scenes[name] = builder;
            if (!s_sceneOrder.Contains(name)) s_sceneOrder.Add(name);
        }

        /// <summary>Runs the action as a scene file would load: Awake and OnEnable come after all its objects exist.</summary>
        public static void Build(Action build)
        {
            s_building++;
            try { build(); }
            finally { s_building--; }
            if (s_building == 0)
            {
                foreach (GameObject go in SceneObjects()) Lifecycle.Sync(go);
            }
        }

        /// <summary>A prefab: objects made inside build belong to it, are not in the scene and never run.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            bool was = CreatingAssets;
            CreatingAssets = true;
            try
            {
                var root = new GameObject(name);
                if (build != null) build(root);
                return root;
            }
            finally { CreatingAssets = was; }
        }

        /// <summary>Loads a scene at once, as the first scene of the game is loaded.</summary>
        public static void LoadScene(string name) { LoadLevelNow(name); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_objects.Where(g => g.inScene).ToArray();
        }

        static IEnumerable<MonoBehaviour> LiveScripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.m_components)
                {
                    var b = c as MonoBehaviour;
                    if (b != null && b.m_live) list.Add(b);
                }
            return list;
        }

        static void Frame()
        {
            s_inFrame = true;
            // Every frame moves time on by the same frameTime, so frames never vary in length,
            // unlike Unity, where a frame's time follows the real time it took.
            Time.Advance(frameTime);

            foreach (AsyncOperation op in s_loads.ToArray()) AdvanceLoad(op);

            StartNew();
            while (Time.NextFixedStep())
            {
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(typeof(WaitForFixedUpdate));
                StartNew();
            }
            CallAll("Update");
            RunCoroutines(null);
            RunInvokes();
            StartNew();
            CallAll("LateUpdate");
            RunCoroutines(typeof(WaitForEndOfFrame));

            foreach (var pair in s_destroyQueue.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    s_destroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                LoadLevelNow(level);
            }
            Input.EndFrame();
            s_inFrame = false;
        }

        /// <summary>Start for the scripts made or enabled since the last pass: as in Unity, before their first FixedUpdate, Update or LateUpdate.</summary>
        static void StartNew()
        {
            List<MonoBehaviour> pending = s_toStart.ToList();
            s_toStart.Clear();
            foreach (MonoBehaviour b in pending)
            {
                if (!b.m_started && b.m_live && !b.m_destroyed && b.m_gameObject.inScene)
                {
                    b.m_started = true;
                    Lifecycle.Call(b, "Start");
                }
            }
        }

        /// <summary>A script that became live; it starts at the next pass unless it has started.</summary>
        internal static void Woke(MonoBehaviour b)
        {
            if (!b.m_started) s_toStart.Add(b);
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in LiveScripts())
            {
                if (b.m_live && b.m_started && !b.m_destroyed) Lifecycle.Call(b, message);
            }
        }

        // ---- scenes ----

        internal static void RequestLevel(string name) { s_pendingLevel = name; }

        internal static AsyncOperation RequestLevelAsync(string name)
        {
            var op = new AsyncOperation { m_scene = name };
            s_loads.Add(op);
            return op;
        }

        static void AdvanceLoad(AsyncOperation op)
        {
            op.m_frames++;
            // Loading takes a fixed four frames: progress reads 0.3, 0.6 and 0.9 after the first
            // three, and the fourth frame loads the scene and sets isDone. In Unity, progress
            // follows the real loading work.
            if (op.m_frames < 4)
            {
                op.progress = Math.Min(0.9f, op.m_frames * 0.3f);
                return;
            }
            s_loads.Remove(op);
            LoadLevelNow(op.m_scene);
            op.progress = 1f;
            op.isDone = true;
        }

        static void LoadLevelNow(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
            }
            if (!s_sceneOrder.Contains(name)) s_sceneOrder.Add(name);
            Application.loadedLevelName = name;
            // The index is the order in which scenes were registered or first loaded here, whereas
            // Unity takes a scene's index from the build settings.
            Application.loadedLevel = s_sceneOrder.IndexOf(name);
            Time.LevelLoaded();
            Action builder;
            if (s_scenes.TryGetValue(name, out builder)) Build(builder);
            else Debug.Log("Scene '" + name + "' has no builder: it is empty");
            foreach (MonoBehaviour b in LiveScripts()) Lifecycle.Call(b, "OnLevelWasLoaded", Application.loadedLevel);
            if (levelLoaded != null) levelLoaded();
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (Transform t in all)
                    foreach (Component c in t.gameObject.m_components.ToArray()) Lifecycle.Destroying(c);
                if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
                foreach (Transform t in all) MarkDestroyed(t.gameObject);
            }
            else if (comp != null && !(comp is Transform))
            {
                Lifecycle.Destroying(comp);
                comp.m_destroyed = true;
                comp.gameObject.m_components.Remove(comp);
            }
            else obj.m_destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            s_objects.Remove(go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner, m_root = routine };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_owner == (object)owner && which(c))
                {
                    c.m_done = true;
                    s_coroutines.Remove(c);
                }
            }
        }

        static void RunCoroutines(Type phase)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy)
                {
                    c.m_done = true;
                    s_coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, phase)) Advance(c);
            }
        }

        static bool Ready(Coroutine c, Type phase)
        {
            object w = c.m_wait;
            if (phase != null || w is WaitForEndOfFrame || w is WaitForFixedUpdate)
                return w != null && w.GetType() == phase && Time.frameCount >= c.m_frame;
            if (w is WaitForSeconds) return Time.time >= c.m_until;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= c.m_until;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).isDone;
            return Time.frameCount >= c.m_frame;
        }

        static void Advance(Coroutine c)
        {
            while (c.m_stack.Count > 0)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.m_stack.Clear();
                    break;
                }
                if (!more)
                {
                    c.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_wait = y;
                c.m_frame = Time.frameCount + (y is WaitForEndOfFrame && s_inFrame ? 0 : 1);
                if (y is WaitForSeconds) c.m_until = Time.time + ((WaitForSeconds)y).m_seconds;
                if (y is WaitForSecondsRealtime) c.m_until = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).m_seconds;
                return;
            }
            c.m_done = true;
            s_coroutines.Remove(c);
        }

        // ---- Invoke ----

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
                if (Time.time < e.time || !s_invokes.Contains(e)) continue;
                if (e.repeat < 0f) s_invokes.Remove(e);
                else e.time += Math.Max(e.repeat, frameTime);
                Lifecycle.Call(e.owner, e.method);
            }
        }
    }
}
