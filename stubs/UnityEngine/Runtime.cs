// Stand-in for Unity's Time, Input, Screen, Application, Debug and Resources; their values follow Engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>The game time the fixed steps have reached.</summary>
        public static float fixedTime { get; private set; }
        static float s_frameDeltaTime;

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Not capped: Unity limits deltaTime to Time.maximumDeltaTime, a third of a second by
            // default.
            deltaTime = s_frameDeltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            // Sums the simulated frame steps, whereas Unity reads the real clock here regardless
            // of frames.
            realtimeSinceStartup += dt;
        }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

        /// <summary>
        /// As in Unity: true while the fixed steps lag behind the game time, for one more step, in
        /// which deltaTime is the fixed step; false once they have caught up.
        /// </summary>
        internal static bool NextFixedStep()
        {
            if (fixedTime + fixedDeltaTime > time + 1e-5f)
            {
                deltaTime = s_frameDeltaTime;
                return false;
            }
            fixedTime += fixedDeltaTime;
            deltaTime = fixedDeltaTime;
            return true;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, D = 100 }

    /// <summary>Holds what Engine sets for the coming frame: touches, mouse, keys, axes, acceleration.</summary>
    public static class Input
    {
        static Touch[] s_touches = new Touch[0];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static bool[] s_mouse = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];

        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// An axis never set reads 0, where Unity throws an ArgumentException for an axis missing
        /// from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return s_mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_mouseUp[button]; }

        /// <summary>Touches for the next frame only.</summary>
        public static void SetTouches(params Touch[] t) { s_touches = t; }

        /// <summary>A key held; pressed marks its first frame (GetKeyDown) for the next frame only.</summary>
        public static void SetKey(KeyCode key, bool held, bool pressed = false)
        {
            if (held) s_keys.Add(key); else s_keys.Remove(key);
            if (pressed) s_keysDown.Add(key);
        }

        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

        /// <summary>Mouse button state; down and up hold for the next frame only.</summary>
        public static void SetMouseButton(int button, bool held, bool down = false, bool up = false)
        {
            s_mouse[button] = held;
            s_mouseDown[button] = down;
            s_mouseUp[button] = up;
        }

        internal static void EndFrame()
        {
            s_touches = new Touch[0];
            s_keysDown.Clear();
            s_mouseDown = new bool[3];
            s_mouseUp = new bool[3];
        }

        internal static void Reset()
        {
            EndFrame();
            s_keys.Clear();
            s_axes.Clear();
            s_mouse = new bool[3];
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values a test may change; Unity reports the actual screen size and offers no
        /// setters.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }

        /// <summary>The last address OpenURL was asked to open.</summary>
        public static string lastOpenedURL { get; internal set; }

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadLevel(string name) { Engine.RequestLevel(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLevelAsync(name); }

        public static void OpenURL(string url)
        {
            // Only recorded and logged; Unity hands the address to the system and logs nothing.
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Only logs; a Unity player quits.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class Debug
    {
        /// <summary>
        /// Kind becomes a text prefix; Unity leaves the message unchanged and records the log type.
        /// </summary>
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Engine.log.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Only what the host or a test registered; nothing else is found.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> s_assets = new Dictionary<string, List<Object>>();

        public static void Register(string path, Object asset)
        {
            List<Object> list;
            if (!s_assets.TryGetValue(path, out list)) s_assets[path] = list = new List<Object>();
            list.Add(asset);
        }

        public static T Load<T>(string path) where T : Object
        {
            // Also matches assets registered under a folder of that path, where Unity's Load takes
            // only the asset at that exact path.
            return LoadAll<T>(path).FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path).OfType<T>().ToArray(); }

        public static Object[] LoadAll(string path)
        {
            return s_assets.Where(p => p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")).SelectMany(p => p.Value).ToArray();
        }

        internal static void Clear() { s_assets.Clear(); }
    }
}
