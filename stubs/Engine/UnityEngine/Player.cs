// Stand-in for the Unity engine: the player loop. The host (the example, or a test) registers one builder per
// scene and per Resources prefab, loads the first scene and calls RunFrame in a loop. These builders and
// this class are the only additions to Unity's surface.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Behaviour> _pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> _destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly Queue<string> _sceneQueue = new Queue<string>();
        static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        static int _deferred;
        static int _buildingAsset;

        /// <summary>Exceptions that scripts threw; the engine logged them and went on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The name of the scene now loaded.</summary>
        public static string ActiveScene { get; private set; } = "";

        /// <summary>Registers the builder of a scene: it creates the scene's objects with their fields set.</summary>
        public static void RegisterScene(string name, Action builder) { _sceneBuilders[name] = builder; }

        /// <summary>Registers the builder of a prefab that Resources.Load returns for the path.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder) { _prefabBuilders[path] = builder; _prefabs.Remove(path); }

        /// <summary>Loads a scene at once (SceneManager.LoadScene waits for the next frame).</summary>
        public static void LoadSceneNow(string name)
        {
            if (!_sceneBuilders.TryGetValue(name, out var builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in _objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            ActiveScene = name;
            var before = new HashSet<GameObject>(_objects);
            using (Deferred()) builder();
            foreach (var go in _objects.ToList())
                if (!before.Contains(go) && go.transform.parent == null && !go.destroyed) Activate(go);
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        internal static void QueueScene(string name) { _sceneQueue.Enqueue(name); }

        /// <summary>Runs one frame: scene loads, Start, Update, coroutines and Invoke, LateUpdate, end of frame, destroys.</summary>
        public static void RunFrame()
        {
            while (_sceneQueue.Count > 0) LoadSceneNow(_sceneQueue.Dequeue());
            RunStarts();
            foreach (var b in Live()) if (b.started && b.enabledState) b.Message("Update");
            RunInvokes();
            foreach (var co in _coroutines.ToList()) if (co.Ready(false)) co.Step();
            foreach (var b in Live()) if (b.started && b.enabledState) b.Message("LateUpdate");
            foreach (var co in _coroutines.ToList()) if (co.Ready(true)) co.Step();
            _coroutines.RemoveAll(c => c.done);
            foreach (var entry in _destroyQueue.ToList())
                if (entry.at <= Time.time)
                {
                    _destroyQueue.Remove(entry);
                    DestroyNow(entry.obj);
                }
            _objects.RemoveAll(go => go.destroyed);
            Input.EndFrame();
            Time.Advance();
        }

        /// <summary>True while a web transfer, a scene load or a coroutine's asynchronous operation is pending.</summary>
        public static bool Busy { get { return Transfer.InFlight > 0 || _sceneQueue.Count > 0 || _coroutines.Any(c => c.WaitsForOperation); } }

        /// <summary>Runs frames until nothing has been pending for a few frames in a row (at most maxFrames).</summary>
        public static void Settle(int quietFrames = 5, int maxFrames = 3000)
        {
            int quiet = 0;
            for (int i = 0; i < maxFrames && quiet < quietFrames; i++)
            {
                bool busy = Busy;
                Frame();
                quiet = busy || Busy ? 0 : quiet + 1;
            }
        }

        /// <summary>Runs frames until the condition holds; false when it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>A frame; while a web transfer is on its way, the frame waits for it up to one frame's time, as a
        /// player running in real time would.</summary>
        static void Frame()
        {
            if (Transfer.InFlight > 0) Transfer.WaitForOne((int)(Time.Step * 1000));
            RunFrame();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Wait(float seconds)
        {
            float until = Time.time + seconds;
            while (Time.time < until) RunFrame();
        }

        /// <summary>The host's pointer in place of a finger: the mouse and one touch at a screen position, pressed or not.</summary>
        public static void Pointer(Vector2 position, bool pressed)
        {
            var previous = (Vector2)Input.mousePosition;
            Input.mousePosition = position;
            if (pressed && !Input.mouseHeld) Input.mouseDown = true;
            if (!pressed && Input.mouseHeld) Input.mouseUp = true;
            Input.mouseHeld = pressed;
            var touch = new Touch { position = position };
            if (Input.touchList.Length == 0)
            {
                if (!pressed) return;
                touch.phase = TouchPhase.Began;
            }
            else
            {
                touch.deltaPosition = position - previous;
                touch.phase = pressed ? (touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved) : TouchPhase.Ended;
            }
            Input.touchList = new[] { touch };
        }

        /// <summary>Destroys every object, forgets loaded prefabs and resets time, for a new start.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            _objects.Clear();
            _pendingStart.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _invokes.Clear();
            _sceneQueue.Clear();
            _prefabs.Clear();
            Exceptions.Clear();
            ActiveScene = "";
            Time.Reset();
            PlayerPrefs.Reload();
            Facebook.Unity.FB.Reset();
            SceneManagement.SceneManager.ClearHandlers();
        }

        /// <summary>The live objects of the scene and the persistent ones, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects() { return _objects.Where(go => !go.destroyed).ToList(); }

        static IEnumerable<Behaviour> Live()
        {
            return _objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Behaviour>()).Where(b => !b.destroyed).ToList();
        }

        static void RunStarts()
        {
            while (_pendingStart.Count > 0)
            {
                var batch = _pendingStart.ToList();
                _pendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.started || b.destroyed || !b.enabledState) continue;
                    b.started = true;
                    b.Message("Start");
                }
            }
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (_prefabs.TryGetValue(path, out var cached) && cached != null) return cached;
            if (!_prefabBuilders.TryGetValue(path, out var builder)) return null;
            _buildingAsset++;
            try { return _prefabs[path] = builder(); }
            finally { _buildingAsset--; }
        }

        internal static bool BuildingAsset { get { return _buildingAsset > 0; } }

        internal static void Register(GameObject go) { if (!go.isAsset) _objects.Add(go); }

        internal static IDisposable Deferred()
        {
            _deferred++;
            return new Scope(() => _deferred--);
        }

        sealed class Scope : IDisposable
        {
            readonly Action _end;
            public Scope(Action end) { _end = end; }
            public void Dispose() { _end(); }
        }

        internal static void Activate(GameObject root) { Refresh(root); }

        /// <summary>Brings the behaviours of a subtree in line with their object's activity: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (_deferred > 0 || go.isAsset || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed || go.destroyed) continue;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    b.Message("Awake");
                    if (!go.activeInHierarchy) return;
                }
                bool shouldRun = active && b.enabledValue && !b.destroyed;
                if (shouldRun && !b.enabledState)
                {
                    b.enabledState = true;
                    b.Message("OnEnable");
                    if (!b.started) _pendingStart.Add(b);
                }
                else if (!shouldRun && b.enabledState)
                {
                    b.enabledState = false;
                    b.Message("OnDisable");
                }
                if (!active && b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.Children()) Refresh(child.gameObject);
        }

        internal static void AddCoroutine(Coroutine co) { _coroutines.Add(co); }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is GameObject go && go.isAsset) return;
            _destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Disable(go);
                foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
                go.transform.DetachFromParent();
                go.transform.destroyed = true;
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.enabledState) { b.enabledState = false; b.Message("OnDisable"); }
                    if (b.awoken) b.Message("OnDestroy");
                    if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
                }
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>A destroyed hierarchy is disabled first, parents before children, as Unity deactivates it.</summary>
        static void Disable(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
                if (b.enabledState && !b.destroyed) { b.enabledState = false; b.Message("OnDisable"); }
            foreach (Transform child in go.transform.Children()) Disable(child.gameObject);
        }

        internal static void LogException(Exception e)
        {
            lock (Exceptions) Exceptions.Add(e);
        }

        // ---- Invoke

        sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float At;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            _invokes.Add(new Invocation { Target = target, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in _invokes.ToList())
            {
                if (inv.At > Time.time || !_invokes.Contains(inv)) continue;
                if (inv.Target.destroyed) { _invokes.Remove(inv); continue; }
                if (inv.Repeat > 0) inv.At += inv.Repeat; else _invokes.Remove(inv);
                if (inv.Target.isActiveAndEnabled || inv.Repeat <= 0) inv.Target.Receive(inv.Method, null);
            }
        }
    }
}
