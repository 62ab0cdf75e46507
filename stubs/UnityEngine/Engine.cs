// A stand-in of Unity for running the scripts, not Unity: MonoBehaviour lifecycle, the frame loop, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Engine.Stop(routine); }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines.ToArray()) if (c.owner == this) Engine.Stop(c); }
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class WaitForSeconds { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        double until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // Counts from Engine.time, the game clock, unlike Unity, where this instruction
                // waits in real, unscaled time. The deadline is set on the first poll and cleared
                // when it is reached, so the same object can be yielded again.
                if (until < 0) until = Engine.time + waitTime;
                if (Engine.time >= until - 1e-5) { until = -1; return false; }
                return true;
            }
        }
    }

    /// <summary>
    /// Only isDone is offered here, unlike Unity's AsyncOperation, which also has progress,
    /// priority, allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation
    {
        volatile bool done;
        public bool isDone => done;
        internal void Complete() => done = true;
    }

    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Async, Custom }
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished, running;
        internal Wait wait;
        internal int readyFrame;
        internal double readyTime;
        internal object waitOn;
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        /// <summary>
        /// Time advances by the fixed frameStep every frame, so deltaTime is that constant and game
        /// time ignores the wall clock. In Unity both follow real elapsed time.
        /// </summary>
        public static float deltaTime => Host.frameStep;
    }

    sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Engine.OnMainThread) { d(state); return; }
            Exception error = null;
            using (var ev = new ManualResetEventSlim())
            {
                queue.Enqueue(() => { try { d(state); } catch (Exception e) { error = e; } finally { ev.Set(); } });
                ev.Wait();
            }
            if (error != null) throw new System.Reflection.TargetInvocationException(error);
        }
        public override SynchronizationContext CreateCopy() => this;
        internal void Drain()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var work); n--)
                try { work(); } catch (Exception e) { Debug.LogException(e); }
        }
        internal void Clear() { while (queue.TryDequeue(out _)) { } }
    }

    /// The engine's state: objects, the frame loop, lifecycle calls and coroutines.
    static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly MainThreadContext context = new MainThreadContext();
        internal static readonly Dictionary<string, KeyValuePair<string, Action>> scenes = new Dictionary<string, KeyValuePair<string, Action>>(StringComparer.OrdinalIgnoreCase);
        internal static string activeScene = "", pendingScene;
        internal static int buildDepth, frameCount, mainThreadId = -1;
        internal static bool inFrame, endOfFramePhase;
        internal static double time;

        internal static bool OnMainThread => mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == mainThreadId;
        internal static void Install()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        // ---- lifecycle calls
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue(type, out var byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return byName[name] = m;
        }
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
        static object Call(MonoBehaviour mb, string name) { var m = Find(mb.GetType(), name); return m == null ? null : Invoke(mb, m, null); }

        internal static void AwakeCheck(GameObject go)
        {
            if (buildDepth > 0 || go.destroyed || !go.activeInHierarchy || go.InPrefab) return;
            foreach (var c in go.GetComponentsInChildren<Component>()) DoAwake(c);
        }
        static void DoAwake(Component c)
        {
            if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            if (c is MonoBehaviour mb) Call(mb, "Awake");
        }
        internal static void FinishBuild()
        {
            foreach (var c in components.ToArray()) if (!c.awoken && !c.gameObject.InPrefab) DoAwake(c);
        }

        // ---- the frame
        internal static void Frame()
        {
            Install();
            if (inFrame) throw new InvalidOperationException("Host.Frame called from inside a frame");
            if (pendingScene != null) LoadPending();
            inFrame = true; endOfFramePhase = false;
            frameCount++;
            time += Host.frameStep;
            Input.BeginFrame();
            try
            {
                foreach (var mb in Behaviours())
                    if (mb.awoken && !mb.started && Live(mb) && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                    }
                foreach (var mb in Behaviours()) if (mb.started && Live(mb) && mb.isActiveAndEnabled) Call(mb, "Update");
                RunCoroutines(false);
                context.Drain();
                // FixedUpdate runs exactly once per frame here, after Update and the coroutines.
                // Unity runs it zero or more times per frame at a fixed timestep, before Update.
                // This loop also calls no LateUpdate.
                foreach (var mb in Behaviours()) if (mb.started && Live(mb) && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
                endOfFramePhase = true;
                RunCoroutines(true);
                ProcessDestroys();
                if (pendingScene != null) LoadPending();
            }
            finally { inFrame = false; }
            if (Host.frameSleepMs > 0) Thread.Sleep(Host.frameSleepMs);
        }
        static MonoBehaviour[] Behaviours() => components.OfType<MonoBehaviour>().ToArray();
        static bool Live(Component c) => !c.destroyed && !c.gameObject.destroyed;

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c == null || c.finished) return;
            c.finished = true;
            coroutines.Remove(c);
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (var w in coroutines.ToArray()) if (w.wait == Coroutine.Wait.Routine && w.waitOn == c && !w.finished) Step(w);
        }

        static void Step(Coroutine c)
        {
            if (c.finished || c.running) return;
            c.running = true;
            try
            {
                while (true)
                {
                    if (c.stack.Count == 0) { Finish(c); return; }
                    var top = c.stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                    if (c.finished) return;
                    if (!moved) { c.stack.Pop(); continue; }
                    var y = top.Current;
                    c.waitOn = y;
                    c.readyFrame = frameCount + 1;
                    switch (y)
                    {
                        case WaitForSeconds ws: c.wait = Coroutine.Wait.Seconds; c.readyTime = time + ws.seconds; return;
                        case WaitForEndOfFrame _:
                            c.wait = Coroutine.Wait.EndOfFrame;
                            c.readyFrame = inFrame && !endOfFramePhase ? frameCount : frameCount + 1;
                            return;
                        case Coroutine co:
                            if (co.finished) continue;
                            c.wait = Coroutine.Wait.Routine; return;
                        case AsyncOperation _: c.wait = Coroutine.Wait.Async; return;
                        case CustomYieldInstruction cy:
                            if (!cy.keepWaiting) continue;
                            c.wait = Coroutine.Wait.Custom; return;
                        case IEnumerator nested: c.stack.Push(nested); continue;
                        default: c.wait = Coroutine.Wait.NextFrame; return;
                    }
                }
            }
            finally { c.running = false; }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.finished || c.running) continue;
                if (!Live(c.owner)) { Stop(c); continue; }
                bool ready;
                try
                {
                    if (endOfFrame) ready = c.wait == Coroutine.Wait.EndOfFrame && frameCount >= c.readyFrame;
                    else switch (c.wait)
                        {
                            case Coroutine.Wait.NextFrame: ready = frameCount >= c.readyFrame; break;
                            case Coroutine.Wait.Seconds: ready = frameCount >= c.readyFrame && time >= c.readyTime - 1e-5; break;
                            case Coroutine.Wait.Routine: ready = ((Coroutine)c.waitOn).finished; break;
                            case Coroutine.Wait.Async: ready = frameCount >= c.readyFrame && ((AsyncOperation)c.waitOn).isDone; break;
                            case Coroutine.Wait.Custom: ready = frameCount >= c.readyFrame && !((CustomYieldInstruction)c.waitOn).keepWaiting; break;
                            default: ready = false; break;
                        }
                }
                catch (Exception e) { Debug.LogException(e); Stop(c); continue; }
                if (ready) Step(c);
            }
        }

        // ---- destroying
        internal static void QueueDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                foreach (var gg in all) foreach (var c in gg.components.ToArray()) BeforeDestroy(c);
                var t0 = g.transform;
                if (t0.parentT != null) { t0.parentT.children.Remove(t0); t0.parentT = null; }
                foreach (var gg in all)
                {
                    foreach (var c in gg.components) { c.destroyed = true; components.Remove(c); }
                    gg.destroyed = true;
                    gameObjects.Remove(gg);
                }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                BeforeDestroy(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void BeforeDestroy(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            mb.StopAllCoroutines();
            if (mb.awoken) Call(mb, "OnDestroy");
            mb.StopAllCoroutines();
        }

        // ---- scenes
        internal static void LoadPending()
        {
            var name = pendingScene;
            pendingScene = null;
            ProcessDestroys();
            foreach (var g in gameObjects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.isPrefab && !g.dontDestroy) DestroyNow(g);
            ProcessDestroys();
            if (!scenes.TryGetValue(name, out var scene)) return;
            activeScene = scene.Key;
            Host.Build(scene.Value);
        }

        internal static void Reset()
        {
            pendingDestroy.Clear();
            foreach (var g in gameObjects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            ProcessDestroys();
            foreach (var g in gameObjects.ToArray()) DestroyNow(g);
            gameObjects.Clear(); components.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            scenes.Clear(); pendingScene = null; activeScene = "";
            context.Clear();
            time = 0; frameCount = 0;
            buildDepth = 0; inFrame = false;
        }
    }
}
