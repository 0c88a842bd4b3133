// Stand-in for the Unity player loop: the scene (root objects), the component lifecycle (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, animations, deferred
// destruction, the UI layout pass after LateUpdate and game time, driven frame by frame by the
// headless player or tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine.Headless
{
    public static class Engine
    {
        public const float FrameDeltaTime = 1f / 60f;

        public static int PendingRequests;

        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<string> _errors = new List<string>();
        private static string _dataPath;

        public static string DataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("PLAYER_DATA");
                    _dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "player-data") : env;
                }
                return _dataPath;
            }
            set
            {
                _dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static List<string> Errors { get { return _errors; } }

        public static IEnumerable<GameObject> RootObjects { get { return _roots.ToArray(); } }

        // Marks a GameObject (and its hierarchy) as a prefab: outside the live scene, so it gets no
        // Awake/Update and FindObjectOfType does not see it until it is instantiated. Call it right
        // after creating the object, before adding components that must not wake up.
        public static GameObject MakePrefab(GameObject go)
        {
            Transform root = go.transform.root;
            root._gameObject._prefab = true;
            _roots.Remove(root._gameObject);
            UpdateState(root._gameObject);
            return go;
        }

        /// <summary>
        /// Unlike Unity's player loop, a frame runs only when this is called, and it has no
        /// FixedUpdate, physics or rendering step. The order is: Start for scripts not yet started,
        /// then Update, then coroutines, then the RunInvokes pass, then Animation, then LateUpdate,
        /// then layout, then end-of-frame coroutines, and last, destroys that are due.
        /// </summary>
        public static void Frame()
        {
            Time.BeginFrame();
            Component[] snapshot = _components.ToArray();
            foreach (Component c in snapshot)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb._started && IsRunning(mb))
                {
                    mb._started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null && IsRunning(mb))
                    {
                        Coroutines.Start(mb, routine, "Start");
                    }
                }
            }
            foreach (Component c in snapshot)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._started && IsRunning(mb)) { Call(mb, "Update"); }
            }
            Coroutines.RunFrame();
            Coroutines.RunInvokes();
            foreach (Component c in _components.ToArray())
            {
                Animation animation = c as Animation;
                if (animation != null && IsRunning(animation))
                {
                    Guard(animation.Advance, "Animation");
                }
            }
            foreach (Component c in snapshot)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._started && IsRunning(mb)) { Call(mb, "LateUpdate"); }
            }
            Guard(UnityEngine.UI.LayoutRebuilder.Run, "Layout");
            Coroutines.RunEndOfFrame();
            ProcessDestroys();
            Time.EndFrame();
            // Unity paces frames by real time, but here frames run back to back. Only while
            // PendingRequests is above zero does a frame sleep out the rest of FrameDeltaTime
            // (1/60 s, about 16.7 ms) as measured by Time.RealFrameSeconds. For example, a frame
            // that took 5 ms sleeps about 11.7 ms.
            if (PendingRequests > 0)
            {
                double remaining = FrameDeltaTime - Time.RealFrameSeconds;
                if (remaining > 0) { Thread.Sleep(TimeSpan.FromSeconds(remaining)); }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) { Frame(); }
        }

        public static bool RunUntil(Func<bool> condition, float maxRealSeconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > maxRealSeconds) { return false; }
                Frame();
            }
            return true;
        }

        public static void RunSeconds(float gameSeconds)
        {
            float end = Time.time + gameSeconds;
            while (Time.time < end - FrameDeltaTime * 0.5f) { Frame(); }
        }

        public static void Reset()
        {
            foreach (GameObject root in _roots.ToArray())
            {
                Object.DestroyImmediate(root);
            }
            _roots.Clear();
            foreach (Component c in _components.ToArray())
            {
                c._destroyed = true;
            }
            _components.Clear();
            _pendingDestroy.Clear();
            Coroutines.Clear();
            Time.Reset();
            PlayerPrefs.Reload();
            lock (Device.Log) { Device.Log.Clear(); }
            lock (_errors) { _errors.Clear(); }
            PendingRequests = 0;
        }

        // Called by the engine stand-in when something must be reported the way Unity logs it.
        public static void ReportException(Exception e, string context)
        {
            // Scripts are invoked through MethodInfo.Invoke, which wraps their exceptions in
            // TargetInvocationException. Unwrapping the exception here makes the logged type,
            // message and stack those of the script's own exception, as Unity would show them.
            while (e is TargetInvocationException && e.InnerException != null) { e = e.InnerException; }
            string text = e.GetType().Name + ": " + e.Message + (context == null ? "" : " (in " + context + ")") + "\n" + e.StackTrace;
            AddError(text);
            Console.Error.WriteLine(text);
        }

        internal static void AddError(string text)
        {
            lock (_errors) { _errors.Add(text); }
        }

        internal static void Guard(Action action, string context)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ReportException(e, context);
            }
        }

        internal static bool IsRunning(Behaviour b)
        {
            return !b._destroyed && b._enabled && b._gameObject != null && b._gameObject.IsLiveActive;
        }

        internal static object Call(MonoBehaviour target, string methodName)
        {
            MethodInfo method = Messages.FindMethod(target.GetType(), methodName, 0);
            if (method == null) { return null; }
            try
            {
                return method.Invoke(target, null);
            }
            catch (Exception e)
            {
                ReportException(e, target.GetType().Name + "." + methodName);
                return null;
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!_roots.Contains(go) && !go._prefab) { _roots.Add(go); }
        }

        internal static void RemoveRoot(GameObject go)
        {
            _roots.Remove(go);
        }

        internal static void Register(Component c)
        {
            _components.Add(c);
        }

        // Brings every component in the hierarchy of go in line with its activation: Awake the first
        // time it is active in the live scene, OnEnable/OnDisable when running state changes.
        internal static void UpdateState(GameObject go)
        {
            if (go == null || go._destroyed) { return; }
            foreach (Component c in go._components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null) { UpdateComponent(b); }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                UpdateState(child._gameObject);
            }
        }

        internal static void UpdateComponent(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb._destroyed || mb._gameObject == null) { return; }
            bool active = mb._gameObject.IsLiveActive;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
                if (mb._destroyed) { return; }
                active = mb._gameObject.IsLiveActive;
            }
            if (active && mb._enabled && !mb._onEnableCalled)
            {
                mb._onEnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if ((!active || !mb._enabled) && mb._onEnableCalled)
            {
                mb._onEnableCalled = false;
                if (!active) { Coroutines.StopAll(mb); }
                Call(mb, "OnDisable");
            }
            if (!active) { Coroutines.StopAll(mb); }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            _pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < _pendingDestroy.Count; i++)
            {
                if (_pendingDestroy[i].Value <= Time.time + 0.0001f)
                {
                    due.Add(_pendingDestroy[i]);
                    _pendingDestroy.RemoveAt(i);
                    i--;
                }
            }
            foreach (KeyValuePair<Object, float> entry in due)
            {
                Guard(() => Object.DestroyImmediate(entry.Key), "Destroy");
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go._destroyed) { return; }
            foreach (Transform child in go._transform._children.ToArray())
            {
                DestroyGameObject(child._gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is Transform)) { DestroyComponent(c); }
            }
            Transform t = go._transform;
            if (t._parent != null) { t._parent._children.Remove(t); }
            else { _roots.Remove(go); }
            go._destroyed = true;
            t._destroyed = true;
            _components.Remove(t);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c._destroyed) { return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Coroutines.CancelInvoke(mb, null);
                if (mb._onEnableCalled)
                {
                    mb._onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb._awoken) { Call(mb, "OnDestroy"); }
            }
            c._destroyed = true;
            if (c._gameObject != null) { c._gameObject._components.Remove(c); }
            _components.Remove(c);
        }

        // Live components (or game objects) of a type, in scene order; only active ones unless asked.
        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in _roots.ToArray())
            {
                Collect(root, type, found, firstOnly);
                if (firstOnly && found.Count > 0) { break; }
            }
            return found;
        }

        private static void Collect(GameObject go, Type type, List<Object> found, bool firstOnly)
        {
            if (go._destroyed || !go._activeSelf) { return; }
            if (type.IsInstanceOfType(go))
            {
                found.Add(go);
                if (firstOnly) { return; }
            }
            foreach (Component c in go._components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly) { return; }
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                Collect(child._gameObject, type, found, firstOnly);
                if (firstOnly && found.Count > 0) { return; }
            }
        }

        // Sends OnApplicationPause(paused) to every running script, as the device does on suspend/resume.
        public static void Pause(bool paused)
        {
            foreach (Component c in _components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && IsRunning(mb)) { Messages.SendTo(mb, "OnApplicationPause", paused); }
            }
        }
    }
}
