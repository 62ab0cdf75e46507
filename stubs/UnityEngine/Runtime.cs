// A stand-in of Unity for running the scripts, not Unity: Debug, Application, PlayerPrefs, Input, Camera, renderers, Animator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; public LogType filterLogType { get; set; } = LogType.Log; }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (!unityLogger.logEnabled) return;
            var text = exception.GetType().FullName + ": " + exception.Message;
            Console.Error.WriteLine(text + Environment.NewLine + exception.StackTrace);
            Application.Raise(text, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            // Only logEnabled is checked, and filterLogType is stored but never read; Unity's
            // logger drops messages less severe than that filter.
            if (!unityLogger.logEnabled) return;
            var text = message == null ? "Null" : message is Object o && o == null ? "null" : message.ToString();
            switch (type)
            {
                case LogType.Log: Console.WriteLine(text); break;
                case LogType.Warning: Console.WriteLine("Warning: " + text); break;
                default: Console.Error.WriteLine("Error: " + text); break;
            }
            // Log and Warning messages get an empty stack trace here, while Unity passes a stack
            // trace for them too under its default stack trace settings.
            Application.Raise(text, type == LogType.Log || type == LogType.Warning ? "" : Environment.StackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// Raised on the main thread only, as Unity does; logMessageReceivedThreaded gets every message.
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
                if (Engine.OnMainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e) { Console.Error.WriteLine("Error in a log handler: " + e); }
        }

        /// Set by Quit; the host decides what to do about it.
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
        public static bool isPlaying => true;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
    }

    /// Kept in a file under Application.persistentDataPath; written on each change, reloaded when that path changes.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values()
        {
            var path = FilePath;
            if (values != null && loadedFrom == path) return values;
            values = new Dictionary<string, string>();
            loadedFrom = path;
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    values[Unescape(p[1])] = Unescape(p[2]);
                }
            return values;
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                var c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = values.Select(kv => "s\t" + Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(FilePath, lines, new UTF8Encoding(false));
        }

        public static string GetString(string key) { lock (gate) return Values().TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { lock (gate) { Values()[key] = value ?? ""; Write(); } }
        public static bool HasKey(string key) { lock (gate) return Values().ContainsKey(key); }
        public static void Save() { lock (gate) { Values(); Write(); } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        /// True during the one frame after Host.PressKey(key).
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        internal static void Reset() { down.Clear(); pressed.Clear(); mousePosition = Vector3.zero; }
    }

    public static class GUIUtility
    {
        /// An in-process clipboard.
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        /// The first active, enabled Camera tagged "MainCamera"; null if none.
        public static Camera main => Engine.components.OfType<Camera>()
            .FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera" && !c.gameObject.InPrefab);
        public static Camera current => null;
        /// No projection here: screen and world coordinates are the same.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Texture : Object { public virtual int width { get; set; } public virtual int height { get; set; } }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        [SerializeField] bool m_enabled = true;
        [SerializeField] string m_sortingLayerName = "Default";
        [SerializeField] int m_sortingOrder;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public string sortingLayerName { get => m_sortingLayerName; set => m_sortingLayerName = value; }
        public int sortingOrder { get => m_sortingOrder; set => m_sortingOrder = value; }
    }
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_color = Color.white;
        [SerializeField] Sprite m_sprite;
        public Color color { get => m_color; set => m_color = value; }
        public Sprite sprite { get => m_sprite; set => m_sprite = value; }
    }

    public class Collider2D : Behaviour { }

    public struct AnimatorStateInfo
    {
        /// Nothing plays here: both are 0.
        public float length => 0f;
        public float normalizedTime => 0f;
    }

    public class Animator : Behaviour
    {
        readonly List<string> triggerList = new List<string>();
        /// Every trigger set, in order, for the host to check.
        public IReadOnlyList<string> triggers => triggerList;
        public void SetTrigger(string name) => triggerList.Add(name);
        /// <summary>
        /// Does nothing, so the trigger stays in the triggers list; in Unity this clears the
        /// trigger if it has not yet been consumed.
        /// </summary>
        public void ResetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }
}

namespace UnityEngine.Assertions
{
    /// CardFunctions imports this namespace and calls nothing in it.
    public static class Assert { }
}
