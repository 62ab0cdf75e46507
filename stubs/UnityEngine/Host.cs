// A stand-in of Unity for running the scripts, not Unity: the host part (what the editor and scene files do) and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        public static float frameStep = 0.02f;
        public static int frameSleepMs = 2;

        public static SynchronizationContext MainThread => Engine.context;
        public static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// Sets a serialized field (any visibility, base classes searched) or a settable property by name.
        public static T Set<T>(T target, string field, object value) where T : Object
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, flags);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return target; }
                var p = t.GetProperty(field, flags);
                if (p != null && p.GetSetMethod(true) != null) { p.GetSetMethod(true).Invoke(target, new[] { Convert(value, p.PropertyType) }); return target; }
            }
            throw new ArgumentException(target.GetType().Name + " has no field or settable property '" + field + "'");
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
            if (value is IEnumerable items && !(value is string))
            {
                Type et = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (et != null)
                {
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    foreach (var i in items) list.Add(Convert(i, et));
                    if (!type.IsArray) return list;
                    var arr = Array.CreateInstance(et, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// Runs build with Awake deferred until it returns (then in creation order, for active objects).
        public static void Build(Action build)
        {
            Engine.Install();
            Engine.buildDepth++;
            try { build(); }
            finally { if (--Engine.buildDepth == 0) Engine.FinishBuild(); }
        }

        /// A GameObject in no scene: no lifecycle calls for it, its children or components; Instantiate clones it into the scene.
        public static GameObject Prefab(string name) => new GameObject(name, true);

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = new KeyValuePair<string, Action>(name, build);

        public static void Frame() => Engine.Frame();

        public static bool RunUntil(Func<bool> condition, double timeoutSeconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                if (condition()) return true;
                if (watch.Elapsed.TotalSeconds > timeoutSeconds) return false;
                Frame();
            }
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        public static void RunSeconds(float gameSeconds)
        {
            var until = Engine.time + gameSeconds - 1e-6;
            while (Engine.time < until) Frame();
        }

        public static void PressKey(KeyCode key) => Input.pressed.Add(key);

        /// For tests: destroys every object (OnDestroy called), clears scenes, pending loads, posted work and time.
        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            Application.quitRequested = false;
            Debug.unityLogger.logEnabled = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// Completes at the end of the current frame, or at the next frame when called outside one.
        public static void LoadScene(string sceneName)
        {
            if (!Engine.scenes.TryGetValue(sceneName ?? "", out var scene))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.pendingScene = scene.Key;
        }
    }
}
