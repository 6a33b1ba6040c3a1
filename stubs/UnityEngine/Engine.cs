// Plain stand-in for the Unity engine: the frame loop the host and tests drive (Engine), messages, coroutines and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: the registry of live objects and the frame loop.</summary>
    public static class Engine
    {
        internal const double TimeEpsilon = 1e-5;

        private class InvokeTimer
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> _invokes = new List<InvokeTimer>();
        private static readonly List<Object> _destroyQueue = new List<Object>();

        internal static bool InFrame { get; private set; }

        internal static Action PendingSceneLoad;

        internal static IReadOnlyList<GameObject> GameObjects => _gameObjects;

        internal static void Register(GameObject go) => _gameObjects.Add(go);

        internal static void Register(MonoBehaviour mb) => _behaviours.Add(mb);

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, destruction.</summary>
        public static void Step(float deltaTime = 0.02f)
        {
            ProcessDestroyQueue();
            InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (mb._on && !mb._started)
                    {
                        mb._started = true;
                        Messages.Send(mb, "Start");
                    }
                }
                // Every fixed step owed is caught up with no upper bound, unlike Unity, which
                // limits a frame's time to Time.maximumDeltaTime. For example, Step(1f) with
                // fixedDeltaTime 0.02 sends FixedUpdate fifty times in one frame.
                while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + TimeEpsilon)
                {
                    Time._fixedTime += Time.fixedDeltaTime;
                    Time._inFixedStep = true;
                    try
                    {
                        SendToStarted("FixedUpdate");
                        Physics.SyncTransforms();
                    }
                    finally
                    {
                        Time._inFixedStep = false;
                    }
                }
                AudioSource.WakeNewSources();
                SendToStarted("Update");
                RunCoroutines();
                RunTimers();
                SendToStarted("LateUpdate");
            }
            finally
            {
                InFrame = false;
            }
            ProcessDestroyQueue();
            Action load = PendingSceneLoad;
            PendingSceneLoad = null;
            load?.Invoke();
            Input.EndFrame();
        }

        /// <summary>Steps frames until that much game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (double t = 0; t + TimeEpsilon < seconds; t += deltaTime)
            {
                Step(deltaTime);
            }
        }

        public static void Pause(bool paused) => SendToAll("OnApplicationPause", paused);

        public static void Focus(bool focus) => SendToAll("OnApplicationFocus", focus);

        /// <summary>OnApplicationQuit to every behaviour, then every object is destroyed.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit", null);
            DestroyAll();
        }

        /// <summary>Destroys every object and resets the stand-in's static state, for the next test.</summary>
        public static void Reset()
        {
            DestroyAll();
            _gameObjects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            PendingSceneLoad = null;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Application.Reset();
            Physics.Reset();
            AudioSource.Reset();
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._on && mb._started) Messages.Send(mb, message);
            }
        }

        private static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._on) Messages.Send(mb, message, 1, arg);
            }
        }

        // Destruction

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        private static void ProcessDestroyQueue()
        {
            while (_destroyQueue.Count > 0)
            {
                Object obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void DestroyAll()
        {
            foreach (GameObject go in _gameObjects.ToArray())
            {
                if (go._transform._parent == null) DestroyNow(go);
            }
        }

        internal static void DestroyAllExceptDontDestroyOnLoad()
        {
            foreach (GameObject go in _gameObjects.ToArray())
            {
                if (go._transform._parent == null && !go._dontDestroyOnLoad) DestroyNow(go);
            }
        }

        /// <summary>OnDisable then OnDestroy (a GameObject: its whole hierarchy), then the object compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed || obj._dying) return;
            if (obj is Component component)
            {
                component._dying = true;
                SendGoodbye(new[] { component });
                component._destroyed = true;
                component._gameObject._components.Remove(component);
                Forget(component as MonoBehaviour);
                return;
            }
            GameObject go = (GameObject)obj;
            List<GameObject> all = go.SelfAndDescendants().ToList();
            all.ForEach(g => g._dying = true);
            SendGoodbye(all.SelectMany(g => g._components).ToArray());
            foreach (GameObject g in all)
            {
                g._destroyed = true;
                foreach (Component c in g._components)
                {
                    c._destroyed = true;
                    Forget(c as MonoBehaviour);
                }
            }
            Transform parent = go._transform._parent;
            if (parent != null) parent._children.Remove(go._transform);
            _gameObjects.RemoveAll(g => g._destroyed);
        }

        private static void SendGoodbye(Component[] components)
        {
            foreach (Component c in components)
            {
                if (c is MonoBehaviour mb && mb._on)
                {
                    mb._on = false;
                    Messages.Send(mb, "OnDisable");
                }
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour mb && mb._awoken) Messages.Send(mb, "OnDestroy");
            }
        }

        private static void Forget(MonoBehaviour mb)
        {
            if (ReferenceEquals(mb, null)) return;
            _behaviours.Remove(mb);
            StopCoroutines(mb);
            CancelInvokes(mb, null);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
            {
                if (co._owner == owner) co._done = true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._owner._destroyed) co._done = true;
                if (co.Ready) co.Advance();
            }
            _coroutines.RemoveAll(co => co._done);
        }

        // Invoke timers

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            _invokes.Add(new InvokeTimer { Owner = owner, Method = method, Due = Time._time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeTimer t in _invokes)
            {
                if (t.Owner == owner && (method == null || t.Method == method)) t.Cancelled = true;
            }
        }

        private static void RunTimers()
        {
            foreach (InvokeTimer t in _invokes.ToArray())
            {
                while (!t.Cancelled && !t.Owner._destroyed && Time._time + TimeEpsilon >= t.Due)
                {
                    if (t.Repeat > 0f) t.Due += t.Repeat;
                    else t.Cancelled = true;
                    Messages.Send(t.Owner, t.Method);
                }
            }
            _invokes.RemoveAll(t => t.Cancelled || t.Owner._destroyed);
        }
    }

    /// <summary>Calls engine messages by name on methods declared in the class or its bases, any access level.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived method of that name with at most maxParams parameters (the most preferred), or null.</summary>
        internal static MethodInfo Find(Type type, string name, int maxParams)
        {
            if (_cache.TryGetValue((type, name, maxParams), out MethodInfo found)) return found;
            for (Type t = type; !Object.EngineBases.Contains(t) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParams)
                    .OrderByDescending(m => m.GetParameters().Length)
                    .FirstOrDefault();
            }
            _cache[(type, name, maxParams)] = found;
            return found;
        }

        /// <summary>Sends a parameterless message (Awake, Start, Update...). Exceptions are logged, like Unity.</summary>
        internal static void Send(object target, string name) => Send(target, name, 0, null);

        internal static void Send(object target, string name, int maxParams, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, maxParams);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    /// <summary>Started by MonoBehaviour.StartCoroutine and resumed by the loop; a nested IEnumerator runs to its end first.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        private int _frame;
        private double _resumeAt = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (_done) return false;
                if (Time.frameCount <= _frame) return false;
                return _resumeAt < 0 || Time._time + Engine.TimeEpsilon >= _resumeAt;
            }
        }

        internal void Advance()
        {
            _resumeAt = -1;
            while (_stack.Count > 0 && !_done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _done = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator inner)
                {
                    _stack.Push(inner);
                    continue;
                }
                _frame = Time.frameCount;
                if (yielded is WaitForSeconds wait) _resumeAt = Time._time + wait._seconds;
                return;
            }
            _done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Holds the coroutine until that much time has passed (checked once a frame).</summary>
    public class WaitForSecondsRealtime : IEnumerator
    {
        private readonly float _seconds;
        private double _waitUntil = -1;

        public WaitForSecondsRealtime(float time) { _seconds = time; }

        public object Current => null;

        public bool MoveNext()
        {
            // The wait counts game time advanced by Engine.Step, unlike Unity, which measures
            // unscaled real time.
            if (_waitUntil < 0) _waitUntil = Time._time + _seconds;
            bool wait = Time._time + Engine.TimeEpsilon < _waitUntil;
            if (!wait) _waitUntil = -1;
            return wait;
        }

        public void Reset() { _waitUntil = -1; }
    }

    /// <summary>Game time, advanced only by Engine.Step.</summary>
    public static class Time
    {
        internal static double _time, _fixedTime;
        internal static bool _inFixedStep;
        private static float _deltaTime;

        public static float time => (float)(_inFixedStep ? _fixedTime : _time);
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        /// <summary>
        /// This is the game time advanced by Engine.Step, unlike Unity, which reads the real clock
        /// since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)_time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            _deltaTime = dt;
            _time += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            _time = _fixedTime = 0;
            _deltaTime = 0f;
            _inFixedStep = false;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
