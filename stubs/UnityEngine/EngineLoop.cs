// Stand-in for the Unity engine: the frame loop (lifecycle calls, coroutines, destroys) that the start and the tests step. Renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Game time one Step advances.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Real seconds a Step waits at most for the pending tasks (HTTP, ping) before the frame.</summary>
        public static float NetworkWait = 15f;

        public static event Action BeforeFrame, AfterFrame, FixedStep;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _routines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Task> _pending = new List<Task>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static readonly List<MonoBehaviour> _deferred = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _deferDepth, _assetDepth, _fixedSteps;

        internal static bool BuildingAsset => _assetDepth > 0;

        public static void AddPending(Task t)
        {
            lock (_pending)
                _pending.Add(t);
        }

        #region Frames

        public static void Step()
        {
            Task[] tasks;
            lock (_pending)
            {
                tasks = _pending.ToArray();
                _pending.Clear();
            }
            // Blocks the frame until every pending task ends or NetworkWait real seconds pass,
            // which the engine never does; a failed task's exception is dropped, and a task still
            // running after the wait is not waited on by later Steps.
            try { Task.WaitAll(tasks, TimeSpan.FromSeconds(NetworkWait)); }
            catch (AggregateException) { }

            Safely(BeforeFrame);
            // Game time moves by the fixed FrameTime each Step however long the Step took in real
            // seconds, while the engine's deltaTime follows the real frame time.
            Time.Advance(FrameTime);
            foreach (Action a in _nextFrame.ToList())
            {
                _nextFrame.Remove(a);
                Safely(a);
            }
            RunStarts();
            // Fixed steps catch up with game time with no cap, while the engine caps a frame's
            // time at Time.maximumDeltaTime; a FrameTime of 1 with a fixedDeltaTime of 0.02 gives
            // 50 FixedUpdate calls in one Step.
            while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-5)
            {
                Time._fixedTime += Time.fixedDeltaTime;
                Time._inFixed = true;
                Each("FixedUpdate");
                Safely(FixedStep);
                _fixedSteps++;
                Resume(c => c.Wait is WaitForFixedUpdate && _fixedSteps > c.WaitFixedStep);
                Time._inFixed = false;
            }
            RunStarts();
            Each("Update");
            Resume(ReadyInUpdate);
            Each("LateUpdate");
            Resume(c => c.Wait is WaitForEndOfFrame);
            foreach (var d in _destroys.Where(d => d.Value <= Time.time).ToList())
            {
                _destroys.Remove(d);
                if (d.Key)
                    DestroyNow(d.Key);
            }
            Safely(AfterFrame);
        }

        /// <summary>Runs a frame's callback; an exception it throws is logged and the frame goes on, as in the engine.</summary>
        private static void Safely(Action callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public static void Run(float seconds)
        {
            double end = Time._unscaledTime + seconds - 1e-5;
            while (Time._unscaledTime < end)
                Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time._unscaledTime + maxSeconds - 1e-5;
            while (!done())
            {
                if (Time._unscaledTime >= end)
                    return false;
                Step();
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour, as the device does when the app goes to or comes back from the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in _behaviours.ToList())
                if (b._live)
                    Call(b, "OnApplicationPause", paused);
        }

        /// <summary>Destroys every scene object and forgets every routine; resets Time. Also forgets the registered builders if asked.</summary>
        public static void Reset(bool clearBuilders = false)
        {
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null).ToList())
                if (go)
                    DestroyNow(go);
            Objects.Clear();
            _behaviours.Clear();
            _routines.Clear();
            _destroys.Clear();
            _nextFrame.Clear();
            _deferred.Clear();
            lock (_pending)
                _pending.Clear();
            _deferDepth = _assetDepth = _fixedSteps = 0;
            Time.Reset();
            PlayerPrefs.Forget();
            if (clearBuilders)
            {
                Resources.Clear();
                SceneManagement.SceneManager.Clear();
            }
        }

        internal static void NextFrame(Action a) => _nextFrame.Add(a);

        private static void RunStarts()
        {
            foreach (MonoBehaviour b in _behaviours.ToList())
                if (b._live && !b._started && !b._destroyed)
                {
                    b._started = true;
                    Call(b, "Start", null);
                }
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour b in _behaviours.ToList())
                if (b._live && b._started && !b._destroyed)
                    Call(b, message, null);
        }

        #endregion

        #region Lifecycle

        /// <summary>Collects the behaviours created until EndDefer, then wakes them in order (a scene or a clone is built whole first).</summary>
        internal static void BeginDefer() => _deferDepth++;

        internal static void EndDefer()
        {
            if (--_deferDepth > 0)
                return;
            List<MonoBehaviour> batch = _deferred.ToList();
            _deferred.Clear();
            batch.ForEach(b => b._pending = false);
            batch.ForEach(Wake);
        }

        /// <summary>Runs a builder; for a prefab its objects are assets (no lifecycle, not found). Fills the placeholders of what it built.</summary>
        internal static GameObject Build(Func<GameObject> build, bool asset)
        {
            var before = new HashSet<GameObject>(Objects);
            if (asset)
                _assetDepth++;
            BeginDefer();
            try
            {
                GameObject root = build();
                IEnumerable<GameObject> made = asset ? root?.Tree(true) ?? Enumerable.Empty<GameObject>() : Objects.Where(g => !before.Contains(g));
                foreach (Component c in made.SelectMany(g => g._components).ToList())
                    Serialization.FillPlaceholders(c);
                return root;
            }
            finally
            {
                EndDefer();
                if (asset)
                    _assetDepth--;
            }
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b) || c.gameObject._isAsset)
                return;
            _behaviours.Add(b);
            if (_deferDepth > 0)
            {
                b._pending = true;
                _deferred.Add(b);
            }
            else
                Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b._pending || b._destroyed || b.gameObject._isAsset || !b.gameObject.activeInHierarchy)
                return;
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake", null);
            }
            if (b._enabled && !b._live && !b._destroyed && b.gameObject.activeInHierarchy)
            {
                b._live = true;
                Call(b, "OnEnable", null);
            }
        }

        internal static void Sleep(MonoBehaviour b, bool stopRoutines)
        {
            if (b._live)
            {
                b._live = false;
                Call(b, "OnDisable", null);
            }
            if (stopRoutines)
                StopRoutines(b, c => !c.IsInvoke);
        }

        /// <summary>After SetActive or SetParent: wakes or puts to sleep the objects whose activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || go._isAsset)
                return;
            foreach (MonoBehaviour b in Changed(go).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList())
                if (now)
                    Wake(b);
                else
                    Sleep(b, true);
        }

        private static IEnumerable<GameObject> Changed(GameObject go) =>
            new[] { go }.Concat(go.transform._children.ToList().Where(c => c.gameObject._activeSelf).SelectMany(c => Changed(c.gameObject)));

        internal static void QueueDestroy(Object obj, float delay) => _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is ignored silently here, where Unity logs an error and does
            // not destroy it.
            if (obj is GameObject go)
            {
                List<GameObject> all = go.Tree(true).ToList();
                foreach (GameObject g in all)
                    g._components.ToList().ForEach(Kill);
                go.transform._parent?._children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g._destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                Kill(c);
                c.gameObject._components.Remove(c);
            }
            else if (!(obj is Transform))
                obj._destroyed = true;
        }

        private static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Sleep(b, true);
                StopRoutines(b, r => true);
                if (b._awoken)
                    Call(b, "OnDestroy", null);
                _behaviours.Remove(b);
            }
            c._destroyed = true;
        }

        #endregion

        #region Messages

        /// <summary>Calls the named instance method (any access, 0 or 1 parameter) if the behaviour has one; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
                return false;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator becomes a coroutine here, Awake and
                // Update included, while Unity allows this only for some messages such as Start.
                if (r is IEnumerator e)
                    StartRoutine(b, e, name, false);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex is TargetInvocationException t ? t.InnerException : ex);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[(type, name)] = m;
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name, bool invoke)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Root = routine, MethodName = name, IsInvoke = invoke };
            c.Stack.Push(routine);
            _routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _routines)
                if (c.Owner == (object)owner && match(c))
                    c.Done = true;
        }

        private static bool ReadyInUpdate(Coroutine c)
        {
            if (Time.frameCount <= c.WaitFrame)
                return false;
            switch (c.Wait)
            {
                case WaitForEndOfFrame _:
                case WaitForFixedUpdate _:
                    return false;
                case WaitForSeconds _:
                    return Time.time >= c.ResumeAt;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in _routines.ToList())
                if (!c.Done && ready(c))
                    Advance(c);
            _routines.RemoveAll(c => c.Done);
        }

        /// <summary>Runs the coroutine to its next yield; nested enumerators (and CustomYieldInstructions) run on its stack.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.Done = true;
                    return;
                }
                if (c.Done)
                    return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Done = c.Stack.Count == 0)
                        foreach (Coroutine parent in _routines.Where(r => r.Wait == c && !r.Done).ToList())
                            Advance(parent);
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Wait = top.Current;
                c.WaitFrame = Time.frameCount;
                c.WaitFixedStep = _fixedSteps;
                if (c.Wait is WaitForSeconds w)
                    c.ResumeAt = Time.time + w.Seconds;
                return;
            }
        }

        #endregion
    }
}
