// Stand-in for Unity's core services (UnityEngine): Time, Application, Screen, Input, Debug,
// PlayerPrefs, Resources, coroutine yield types, inspector attributes and the plain assets
// (TextAsset, Material, Texture, Sprite, Mesh), which hold what is set on them and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float deltaTimeValue;
        private static float timeScaleValue = 1f;
        private static float unscaledDelta;
        private static bool inFixed;

        public static float deltaTime { get { return inFixed ? fixedDeltaTime : deltaTimeValue; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Follows the frame clock here, so it stands still within a frame and only moves as frames
        /// are stepped, unlike Unity, where it reads the real clock at each call.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return EngineHost.FrameCount; } }
        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = Mathf.Max(0f, value); }
        }

        internal static void BeginFrame(float dt)
        {
            unscaledDelta = dt;
            deltaTimeValue = dt * timeScaleValue;
            time += deltaTimeValue;
            unscaledTime += dt;
        }
        internal static void InFixed(bool value) { inFixed = value; }
        internal static void ResetClock()
        {
            time = 0f;
            unscaledTime = 0f;
            deltaTimeValue = 0f;
            unscaledDelta = 0f;
            timeScaleValue = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Points into the system's temp folder here, unlike Unity, which uses a folder named after
        /// the company and product.
        /// </summary>
        internal static string persistentDataPathValue = Path.Combine(Path.GetTempPath(), "UnityStandIn");
        public static string persistentDataPath { get { return persistentDataPathValue; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        // Nothing is opened: the address is recorded and printed.
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("[Application.OpenURL] " + url);
        }
        /// <summary>
        /// Only sets a flag for the host and logs, unlike Unity, where the player closes.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Debug.Log("[Application.Quit]");
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    /// <summary>
    /// Only a few keys, numbered in order from zero, unlike Unity's KeyCode, whose values are key
    /// codes such as 32 for Space, so casts to int give other numbers here.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftArrow, RightArrow, UpArrow, DownArrow,
        A, D, P, S, W, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static Vector3 mousePositionValue;
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsBefore = new bool[3];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get { return mousePositionValue; } }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !buttonsBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
        /// <summary>
        /// An axis nobody set reads 0 here, unlike Unity, which throws for an axis not set up in
        /// the input settings; values are returned as set, with no smoothing.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        internal static void SetButton(int button, bool held) { buttons[button] = held; }
        internal static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        internal static void EndFrame()
        {
            Array.Copy(buttons, buttonsBefore, 3);
            keysBefore.Clear();
            keysBefore.UnionWith(keys);
        }
        internal static void ResetState()
        {
            mousePositionValue = Vector3.zero;
            Array.Clear(buttons, 0, 3);
            Array.Clear(buttonsBefore, 0, 3);
            keys.Clear();
            keysBefore.Clear();
            axes.Clear();
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every line logged, with its type, for the host and the tests to read.</summary>
        public static event Action<string, LogType> logged;

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
            EngineHost.Log?.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + text);
            logged?.Invoke(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        /// <summary>
        /// Does nothing here, unlike Unity, which pauses the editor.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// Draws nothing here, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Keys kept in a file in the persistent-data folder, as the player's registry would.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = FilePath;
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                    }
                }
                return values;
            }
        }
        internal static void DeleteAllInMemory() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        private static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    /// <summary>Loads files from the Resources folder beside the program, by path without extension.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".md", ".yaml" };

        public static Object Load(string path) { return Load<Object>(path); }
        /// <summary>
        /// Only text files are found, as TextAsset, and each result is cached by path; any other
        /// asset type comes back null here, unlike Unity, which also loads prefabs, textures and
        /// the rest.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue(path, out Object cached)) return cached as T;
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string file = textExtensions.Select(e => basePath + e).FirstOrDefault(File.Exists);
            if (file == null) return null;
            TextAsset asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            loaded[path] = asset;
            return asset as T;
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    #region Coroutines
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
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
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        private readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    #endregion

    #region Attributes
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute(float height) { this.height = height; }
    }
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    public class MinAttribute : PropertyAttribute
    {
        public readonly float min;
        public MinAttribute(float min) { this.min = min; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    #endregion

    #region Plain assets
    public class Shader : Object
    {
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    /// <summary>A material holds the values set on it; nothing is drawn.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private static readonly Dictionary<int, string> idNames = new Dictionary<int, string>();

        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
        }

        internal static string NameOf(int id)
        {
            return idNames.TryGetValue(id, out string n) ? n : id.ToString(CultureInfo.InvariantCulture);
        }
        internal static int Register(string name)
        {
            int id = Shader.PropertyToID(name);
            idNames[id] = name;
            return id;
        }

        private T Get<T>(string key, T fallback) { return properties.TryGetValue(key, out object v) && v is T t ? t : fallback; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public bool HasProperty(string key) { return properties.ContainsKey(key); }
        public void SetFloat(string key, float value) { properties[key] = value; }
        public void SetFloat(int id, float value) { SetFloat(NameOf(id), value); }
        public float GetFloat(string key) { return Get(key, 0f); }
        public float GetFloat(int id) { return GetFloat(NameOf(id)); }
        public void SetInt(string key, int value) { properties[key] = (float)value; }
        public void SetColor(string key, Color value) { properties[key] = value; }
        public void SetColor(int id, Color value) { SetColor(NameOf(id), value); }
        public Color GetColor(string key) { return Get(key, Color.white); }
        public Color GetColor(int id) { return GetColor(NameOf(id)); }
        public void SetVector(string key, Vector4 value) { properties[key] = value; }
        public void SetTexture(string key, Texture value) { properties[key] = value; }
        public Texture GetTexture(string key) { return Get<Texture>(key, null); }
    }

    public class Texture : Object { }
    public class RenderTexture : Texture { }
    public class Sprite : Object { }
    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }
    #endregion
}
