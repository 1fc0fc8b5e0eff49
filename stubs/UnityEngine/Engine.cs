// Stand-in for the Unity engine's player loop. Engine is the stand-in's own class, not a Unity
// API: the host (the example, the tests) steps frames through it and drops every object with
// Reset. It runs Awake, Start, FixedUpdate, Update, Invoke and coroutines as Unity does, and, as
// Unity does, SetActive and StartCoroutine throw when called from another thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Holds every registered object, coroutine, posted action and pending Invoke in static lists,
    /// and each Step walks them in one fixed order: posted actions, Start for behaviours not yet
    /// started, FixedUpdate, coroutines waiting on WaitForFixedUpdate, Update, due Invokes, then
    /// the other due coroutines. A coroutine never resumes in the frame it yielded in.
    /// </summary>
    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal int frame;
        internal float scaledAt = -1;
        internal float realAt = -1;
        internal bool fixedStep;
        internal bool waiting;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate : YieldInstruction { }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> queued = new List<Action>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int mainThread = Thread.CurrentThread.ManagedThreadId;
        static int frame;

        /// <summary>The scene that SceneManager.LoadScene was last asked for.</summary>
        public static string loadedScene;

        internal static void Register(GameObject go) { lock (objects) objects.Add(go); }

        internal static void Unregister(GameObject go) { lock (objects) objects.Remove(go); }

        static GameObject[] Objects() { lock (objects) return objects.ToArray(); }

        /// <summary>Drops every object, coroutine and saved preference and resets the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects())
            {
                go.Destroy();
            }
            lock (queued) queued.Clear();
            coroutines.Clear();
            invokes.Clear();
            loadedScene = null;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Time.time = 0;
            Time.realtimeSinceStartup = 0;
            Input.keyDown = null;
            PlayerPrefs.DeleteAll();
            mainThread = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>Runs one frame of 1/60 s (scaled by Time.timeScale).</summary>
        public static void Step()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            frame++;
            // Every frame lasts exactly FrameTime here, unlike Unity, where deltaTime follows the
            // real time between frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;
            Action[] posted;
            lock (queued)
            {
                posted = queued.ToArray();
                queued.Clear();
            }
            foreach (Action action in posted)
            {
                action();
            }
            MonoBehaviour[] live = Behaviours();
            foreach (MonoBehaviour b in live.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            // FixedUpdate runs exactly once per Step here, unlike Unity, which runs it on its own
            // fixed timestep, zero or more times in a frame.
            Each(live, "FixedUpdate");
            ResumeWhere(c => c.fixedStep);
            Each(live, "Update");
            var due = invokes.Where(i => i.at <= Time.time).ToList();
            invokes.RemoveAll(i => i.at <= Time.time);
            foreach (var i in due.Where(i => !i.owner.IsDead))
            {
                Call(i.owner, i.method, null);
            }
            ResumeWhere(c => !c.fixedStep && Time.time >= c.scaledAt && Time.realtimeSinceStartup >= c.realAt);
            Input.keyDown = null;
        }

        /// <summary>Steps frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Step();
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            return Objects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.IsDead && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
        }

        static void Each(MonoBehaviour[] live, string message)
        {
            foreach (MonoBehaviour b in live.Where(b => b.started && Live(b)))
            {
                Call(b, message, null);
            }
        }

        internal static void Awaken(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
            {
                Awake(b);
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
        }

        /// <summary>Calls a message by name, private ones too, when the behaviour has it.</summary>
        internal static void Call(MonoBehaviour b, string name, object value)
        {
            MethodInfo method;
            lock (methods)
            {
                var key = (b.GetType(), name);
                if (!methods.TryGetValue(key, out method))
                {
                    method = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.DeclaringType == b.GetType() ? 0 : 1).FirstOrDefault();
                    methods[key] = method;
                }
            }
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(b, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine)
            {
                b.StartCoroutine(routine);
            }
        }

        /// <summary>Runs the action on the main thread at the start of the next frame.</summary>
        internal static void RunOnMainThread(Action action)
        {
            lock (queued) queued.Add(action);
        }

        internal static void MainThreadOnly(string method)
        {
            if (Thread.CurrentThread.ManagedThreadId != mainThread)
            {
                throw new InvalidOperationException(method + " can only be called from the main thread.");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            MainThreadOnly("StartCoroutine");
            var c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                // This is logged as a plain message here, where Unity logs it as an error.
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            c.waiting = false;
            if (c.stopped || c.owner.IsDead || !c.routine.MoveNext() || c.stopped)
            {
                coroutines.Remove(c);
                return;
            }
            c.waiting = true;
            c.frame = frame;
            c.scaledAt = c.realAt = -1;
            object wait = c.routine.Current;
            c.fixedStep = wait is WaitForFixedUpdate;
            if (wait is WaitForSeconds seconds)
            {
                c.scaledAt = Time.time + seconds.seconds;
            }
            if (wait is WaitForSecondsRealtime real)
            {
                c.realAt = Time.realtimeSinceStartup + real.seconds;
            }
        }

        static void ResumeWhere(Func<Coroutine, bool> ready)
        {
            var due = coroutines.Where(c => c.waiting && c.frame < frame && ready(c)).ToList();
            foreach (Coroutine c in due)
            {
                Resume(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                c.stopped = true;
            }
            coroutines.RemoveAll(c => c.stopped);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        internal static void LoadScene(string name)
        {
            loadedScene = name;
            // Objects are destroyed at once here, while Unity's SceneManager.LoadScene finishes
            // loading in the next frame.
            foreach (GameObject go in Objects().Where(go => !go.transform.root.gameObject.keep && !go.destroyed))
            {
                go.Destroy();
            }
        }
    }
}
