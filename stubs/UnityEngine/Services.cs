// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement): Time, Input, Screen,
// Application, Debug, PlayerPrefs (in memory), Resources (what the host registered), LayerMask and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = Engine.FrameTime;
        public static float fixedDeltaTime = Engine.FrameTime;
        public static float time;
        public static float timeSinceLevelLoad;
        public static float timeScale = 1f;
        public static int frameCount;

        internal static void Reset()
        {
            deltaTime = Engine.FrameTime;
            time = 0;
            timeSinceLevelLoad = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>Key and mouse state that the host sets; a press is "down" for the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts fixed at 1280 by 720 and changes only when assigned, whereas Unity
        /// reports the real window size and doesn't let it be set.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Application
    {
        public static bool isQuitting;

        /// <summary>
        /// The URL is only reported through the engine, not opened.
        /// </summary>
        public static void OpenURL(string url) => Engine.Report("Application.OpenURL: " + url);

        public static void Quit()
        {
            // Quit only sets this flag and reports it, and play goes on, unlike Unity, which
            // closes the player.
            isQuitting = true;
            Engine.Report("Application.Quit");
        }

        internal static void Reset() { isQuitting = false; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Engine.Report("Error: " + message);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Save writes nothing: values live in memory only, so they don't outlast the process as
        /// Unity's do.
        /// </summary>
        public static void Save() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An operation is finished from the start, with full progress, whereas Unity's loads run
        /// over several frames.
        /// </summary>
        public bool isDone = true;
        public float progress = 1f;
        public bool allowSceneActivation = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset;
    }

    /// <summary>Resources hold what the host registered under each exact path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> entries = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) Engine.MakeAsset(g);
            entries[path] = asset;
        }

        internal static void Clear() => entries.Clear();

        public static Object Load(string path) => entries.TryGetValue(path, out Object o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string>();
        public int value;

        static LayerMask() { Reset(); }

        internal static void Reset()
        {
            names.Clear();
            names.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null });
        }

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        /// <summary>Unity's built-in layers; a further name gets the next free number when first asked for.</summary>
        public static int NameToLayer(string name)
        {
            int i = names.IndexOf(name);
            if (i >= 0) return i;
            // An unknown name is given the next free layer number, whereas Unity returns -1 for a
            // layer not defined in the project.
            if (names.Count >= 32) return -1;
            names.Add(name);
            return names.Count - 1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    /// <summary>Scene loading: done at the end of the current frame (or the next frame's start), by the host's builder.</summary>
    public static class SceneManager
    {
        internal static Scene active;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(Engine.SceneName(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
            return new AsyncOperation();
        }
    }
}
