// Stand-in for the Unity player's loop (UnityEngine): frames at Application.targetFrameRate,
// the MonoBehaviour messages in Unity's order, coroutines, the main thread's
// SynchronizationContext, deferred Destroy and simulated key presses. The Player program and
// the tests drive it; the game's code never calls it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
    public static class PlayerLoop {
        [ThreadStatic] internal static bool buildingAsset;
        static readonly MainThreadContext context = new MainThreadContext();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        static readonly List<(Animator animator, float at, string method)> animationEvents = new List<(Animator, float, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;
        static Thread mainThread;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool quitting;

        public static bool IsQuitting => quitting;
        internal static double RealTime => clock.Elapsed.TotalSeconds;
        internal static bool OnMainThread => Thread.CurrentThread == mainThread;

        // Makes the calling thread the main thread: awaits in game code resume in the loop.
        public static void Initialize() {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
            lastFrame = RealTime;
        }

        // One frame: Start, the triggers, Update, coroutines, queued continuations, LateUpdate, end of frame,
        // then the objects destroyed in it.
        public static void RunFrame() {
            var now = RealTime;
            var dt = (float) Math.Min(now - lastFrame, 1d / 3);
            lastFrame = now;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            var behaviours = LiveBehaviours();
            foreach (var mb in behaviours)
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            // No FixedUpdate is sent at any point in the frame, unlike Unity, which calls
            // FixedUpdate on its fixed timestep before Update.
            Triggers.Step();
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "Update");
            foreach (var c in behaviours.SelectMany(mb => mb.coroutines).ToArray()) c.Resume(false);
            var due = animationEvents.Where(e => e.at <= Time.time).ToArray();
            animationEvents.RemoveAll(e => e.at <= Time.time);
            foreach (var e in due)
                if (e.animator && e.animator.gameObject.activeInHierarchy) e.animator.gameObject.SendMessage(e.method);
            context.RunQueued();
            SceneManagement.SceneManager.Step();
            foreach (var mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "LateUpdate");
            var ends = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (var c in ends) c.Resume(true);
            keysDown.Clear();
            DestroyDue();
        }

        // Frames in real time at the target rate until the condition holds or the time is up;
        // true when the condition held.
        public static bool RunUntil(Func<bool> condition, float seconds) {
            var end = RealTime + seconds;
            while (!quitting) {
                if (condition != null && condition()) return true;
                if (RealTime >= end) return false;
                var rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                var wait = lastFrame + 1d / rate - RealTime;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                RunFrame();
            }
            return false;
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        // The scene built into the player, as scene JSON.
        public static void OpenFirstScene(string name, Newtonsoft.Json.Linq.JObject scene) =>
            SceneManagement.SceneManager.Open(name, scene, null);

        // Sends OnApplicationQuit to every behaviour, destroys every object and ends the loop.
        internal static void Quit() {
            if (quitting) return;
            foreach (var mb in LiveBehaviours()) Send(mb, "OnApplicationQuit");
            quitting = true;
            foreach (var root in SceneManagement.SceneManager.Roots()) DestroyNow(root);
        }

        static List<MonoBehaviour> LiveBehaviours() =>
            SceneManagement.SceneManager.Roots().SelectMany(go => go.Tree())
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        // A Unity message: the method of that name on the class or a base class, public or not.
        internal static object Send(MonoBehaviour mb, string message, params object[] args) {
            var type = mb.GetType();
            if (!messages.TryGetValue((type, message), out var method)) {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, args.Select(a => a.GetType()).ToArray(), null);
                messages[(type, message)] = method;
            }
            return method == null ? null : Call(mb, method, args);
        }

        // Exceptions are logged and the loop goes on, as in Unity.
        internal static object Call(object target, MethodInfo method, object[] args) {
            try {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // A component added to an active object wakes at once.
        internal static void Activate(Component c) {
            if (c is MonoBehaviour mb) Wake(mb);
        }

        static void Wake(MonoBehaviour mb) {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy && !mb.destroyed) {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb) {
            mb.StopAllCoroutines();
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Send(mb, "OnDisable");
        }

        // A new tree (instantiated or built from a scene) joins the scene and wakes.
        internal static void Adopt(GameObject root) {
            if (root.isAsset) return;
            foreach (var go in root.Tree()) SceneManagement.SceneManager.Register(go);
            if (root.activeInHierarchy) ActivationChanged(root, true);
        }

        internal static void ActivationChanged(GameObject root, bool nowActive) {
            foreach (var go in root.Tree().ToArray()) {
                if (go.activeInHierarchy != nowActive) continue;
                if (nowActive) foreach (var a in go.components.OfType<Animator>().ToArray()) a.Enter("");
                else animationEvents.RemoveAll(e => e.animator.gameObject == go);
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                    if (nowActive) Wake(mb);
                    else Sleep(mb);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb) {
            if (mb.gameObject == null || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.onEnabled) {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void AnimationEvent(Animator animator, float after, string method) =>
            animationEvents.Add((animator, Time.time + after, method));

        internal static void DestroyLater(Object obj, float delay) {
            // The lock lets other threads queue a destroy, whereas Unity throws when Destroy is
            // called off the main thread.
            lock (toDestroy) toDestroy.Add((obj, Time.time + delay));
        }

        static void DestroyDue() {
            (Object obj, float at)[] due;
            lock (toDestroy) {
                due = toDestroy.Where(d => d.at <= Time.time).ToArray();
                toDestroy.RemoveAll(d => d.at <= Time.time);
            }
            foreach (var (obj, _) in due) DestroyNow(obj);
        }

        // OnDisable then OnDestroy for every behaviour that woke, then the objects are gone.
        internal static void DestroyNow(Object obj) {
            if (!obj) return;
            if (obj is GameObject go) {
                var tree = go.Tree().ToArray();
                foreach (var mb in tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray()) Sleep(mb);
                foreach (var mb in tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                    if (mb.awoken) Send(mb, "OnDestroy");
                go.transform.SetParent(null);
                foreach (var g in tree) {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    SceneManagement.SceneManager.Unregister(g);
                }
            }
            else if (obj is Component c) {
                // A Transform is silently kept, whereas Unity logs an error that destroying the
                // Transform component is not permitted.
                if (c is Transform) return;
                if (c is MonoBehaviour mb) {
                    Sleep(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            var c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            c.Resume(false);
            return c;
        }

        internal static void WaitEndOfFrame(Coroutine c) => endOfFrame.Add(c);

        // Runs what other threads and awaits queue, on the main thread, once a frame.
        sealed class MainThreadContext : SynchronizationContext {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state) {
                if (Thread.CurrentThread == mainThread) d(state);
                else {
                    using (var done = new ManualResetEventSlim()) {
                        Post(s => { d(s); done.Set(); }, state);
                        done.Wait();
                    }
                }
            }

            public void RunQueued() {
                for (var n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--) {
                    try {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e) {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    // A running coroutine: a stack of enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        int resumeFrame;
        float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            stack.Push(routine);
            resumeFrame = -1;
        }

        internal void Resume(bool atEndOfFrame) {
            if (done) return;
            if (!atEndOfFrame && !Ready()) return;
            while (stack.Count > 0) {
                var top = stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                }
                catch (Exception e) {
                    Debug.LogException(e);
                    break;
                }
                if (done) return;
                if (!moved) {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is YieldInstruction)) {
                    stack.Push(nested);
                    continue;
                }
                Wait(current);
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }

        void Wait(object current) {
            waitFor = current;
            resumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
            if (current is WaitForEndOfFrame) PlayerLoop.WaitEndOfFrame(this);
        }

        bool Ready() {
            switch (waitFor) {
                case WaitForSeconds _: return Time.time >= resumeTime;
                case WaitForEndOfFrame _: return false;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount >= resumeFrame;
            }
        }
    }
}
