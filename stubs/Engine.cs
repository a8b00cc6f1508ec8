// Stand-in for Unity's player loop, not Unity: life cycle, messages, coroutines, Instantiate and Destroy, and the
// driver that only the start and the tests use (load a scene, run frames, tap, click, application pause).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const int FramesPerSecond = 60;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object target, double time)> _destroys = new List<(Object, double)>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _loading, _endOfFrame, _tap;
        private static double _fixedTime;
        internal static int FrameCount;
        internal static double Now;

        /// <summary>
        /// Every line that Debug printed since the scene was loaded.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>
        /// The objects that DontDestroyOnLoad marked since the scene was loaded (this driver's Load still destroys all).
        /// </summary>
        public static readonly List<Object> KeptOnLoad = new List<Object>();

        /// <summary>
        /// The objects of the running scene (prefabs and destroyed objects left out).
        /// </summary>
        public static IEnumerable<GameObject> Live => Objects.Where(o => o.InScene).ToList();

        #region Driver

        /// <summary>
        /// Destroys everything, builds the scene, then sends Awake and OnEnable to its active objects.
        /// </summary>
        public static void Load(Action build)
        {
            // Unlike a Unity scene change, the old objects are only marked destroyed, and none of
            // them gets OnDisable or OnDestroy.
            foreach (var component in Objects.SelectMany(o => o.Components.Append<Object>(o)))
            {
                component.Destroyed = true;
            }
            Objects.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _nextFrame.Clear();
            Log.Clear();
            KeptOnLoad.Clear();
            Physics2D.Touching.Clear();
            FrameCount = 0;
            Now = _fixedTime = 0;
            _tap = Input.Down = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.localUser = new LocalUser();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.Reset();
            Vungle.Reset();
            // While this flag is set, AddComponent wakes nothing, whereas Unity's AddComponent on
            // an active object runs Awake and OnEnable at once.
            _loading = true;
            build();
            _loading = false;
            foreach (var go in Objects.ToList())
            {
                Refresh(go, false);
            }
        }

        /// <summary>
        /// Runs one frame: Start, FixedUpdate and physics every 0.02 s, Update, coroutines, end of frame, destroys.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            Now += 1.0 / FramesPerSecond;
            Time.deltaTime = 1f / FramesPerSecond;
            Input.Down = _tap;
            _tap = false;
            var actions = _nextFrame.ToList();
            _nextFrame.Clear();
            actions.ForEach(a => a());
            foreach (var b in Behaviours().Where(b => b.Enabled && !b.Started))
            {
                b.Started = true;
                Call(b, "Start", null);
            }
            while (_fixedTime + Time.fixedDeltaTime <= Now + 1e-6)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = 1f / FramesPerSecond;
            }
            Each("Update");
            Resume(false);
            _endOfFrame = true;
            Resume(true);
            _endOfFrame = false;
            foreach (var entry in _destroys.Where(d => d.time <= Now + 1e-6).ToList())
            {
                _destroys.Remove(entry);
                DestroyNow(entry.target);
            }
            Input.Down = false;
        }

        /// <summary>
        /// Runs frames for that much game time, at 60 frames a second.
        /// </summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds * FramesPerSecond); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Mouse button 0 goes down for the next frame.
        /// </summary>
        public static void Tap() => _tap = true;

        /// <summary>
        /// Clicks the active object of that name: every IPointerClickHandler on it. False when there is none.
        /// </summary>
        public static bool Click(string name)
        {
            var target = GameObject.Find(name);
            if (target == null)
            {
                return false;
            }
            foreach (var handler in target.GetComponents<IPointerClickHandler>())
            {
                Guard(() => handler.OnPointerClick(new PointerEventData()));
            }
            return true;
        }

        public static void ApplicationPause(bool paused) => Each("OnApplicationPause", paused);

        /// <summary>
        /// A new template object outside the running scene: it gets no messages; its copies do.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { IsPrefab = true };

        #endregion

        #region Life cycle and messages

        internal static void Later(Action action) => _nextFrame.Add(action);

        private static List<MonoBehaviour> Behaviours() => Live.SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();

        private static void Each(string method, object arg = null)
        {
            foreach (var b in Behaviours().Where(b => b.Enabled && b.Started))
            {
                Call(b, method, arg);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            go.Components.Add(component);
            if (component is MonoBehaviour behaviour) Refresh(behaviour);
            return component;
        }

        /// <summary>
        /// Brings the behaviours below an object in line with activeInHierarchy: Awake and OnEnable, or OnDisable.
        /// </summary>
        internal static void Refresh(GameObject go, bool tree = true)
        {
            foreach (var o in tree ? go.Tree().ToList() : new List<GameObject> { go })
            {
                o.Components.OfType<MonoBehaviour>().ToList().ForEach(Refresh);
            }
        }

        private static void Refresh(MonoBehaviour b)
        {
            if (_loading || b.Destroyed || !b.gameObject.InScene) return;
            if (b.gameObject.activeInHierarchy)
            {
                if (!b.Awoken)
                {
                    b.Awoken = true;
                    Call(b, "Awake", null);
                }
                if (!b.Enabled && b.gameObject.activeInHierarchy && !b.Destroyed)
                {
                    b.Enabled = true;
                    Call(b, "OnEnable", null);
                }
            }
            else if (b.Enabled)
            {
                b.Enabled = false;
                StopAll(b);
                Call(b, "OnDisable", null);
            }
        }

        internal static void Message(GameObject go, string method, object arg, bool enabledOnly = true)
        {
            foreach (var b in go.Components.OfType<MonoBehaviour>().ToList().Where(b => b.Enabled || !enabledOnly))
            {
                Call(b, method, arg);
            }
        }

        private static void Call(MonoBehaviour target, string method, object arg)
        {
            var key = (target.GetType(), method);
            if (!_methods.TryGetValue(key, out var info))
            {
                for (var t = target.GetType(); info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method);
                }
                _methods[key] = info;
            }
            if (info != null)
            {
                Guard(() => info.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { arg }));
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine not started: the game object '{owner.name}' is inactive");
                return null;
            }
            var coroutine = new Coroutine { Owner = owner };
            coroutine.Stack.Push(routine);
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var coroutine in _coroutines.Where(c => c.Owner == (object)owner))
            {
                coroutine.Done = true;
            }
        }

        private static void Resume(bool endOfFrame)
        {
            _coroutines.RemoveAll(c => c.Done);
            foreach (var c in _coroutines.ToList())
            {
                var ready = !c.Done && FrameCount >= c.ReadyFrame && (c.Wait is WaitForEndOfFrame) == endOfFrame
                    && (!(c.Wait is WaitForSeconds) || Now >= c.ReadyTime - 1e-6)
                    && (!(c.Wait is Coroutine awaited) || awaited.Done);
                if (ready) Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                var more = false;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception: " + e);
                    c.Done = true;
                }
                if (c.Done) return;
                if (!more)
                {
                    c.Stack.Pop();
                    c.Done = c.Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Wait = top.Current;
                c.ReadyFrame = c.Wait is WaitForEndOfFrame && !_endOfFrame ? FrameCount : FrameCount + 1;
                c.ReadyTime = Now + (c.Wait is WaitForSeconds wait ? wait.Seconds : 0);
                return;
            }
        }

        #endregion

        #region Instantiate and Destroy

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsInitOnly || !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                        var value = field.GetValue(pair.Key);
                        // A value is copied by reference unless it is itself a copied object or
                        // component. A list such as a brick's colors therefore stays shared
                        // between prefab and clone, whereas Unity's Instantiate gives the clone
                        // its own copy of a serialized list.
                        field.SetValue(pair.Value, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                    }
                }
            }
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation.Value);
            Refresh(copy);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, ActiveSelf = source.ActiveSelf };
            var t = go.transform;
            (t.localPosition, t.localRotation, t.localScale) = (source.transform.localPosition, source.transform.localRotation, source.transform.localScale);
            t._parent = parent;
            parent?.Children.Add(t);
            map[source] = go;
            map[source.transform] = t;
            foreach (var component in source.Components.Where(c => !(c is Transform)))
            {
                var created = (Component)Activator.CreateInstance(component.GetType(), true);
                created.gameObject = go;
                go.Components.Add(created);
                map[component] = created;
            }
            foreach (var child in source.transform.Children)
            {
                CopyTree(child.gameObject, t, map);
            }
            return go;
        }

        /// <summary>
        /// Nothing stops a Transform from being queued here, while Unity refuses to destroy a
        /// Transform and logs an error.
        /// </summary>
        internal static void Destroy(Object target, float delay) => _destroys.Add((target, delay > 0 ? Now + delay : 0));

        private static void DestroyNow(Object target)
        {
            if (!(target is GameObject || target is Component))
            {
                target.Destroyed = true;
                return;
            }
            var go = target as GameObject;
            foreach (var component in go != null ? go.Tree().SelectMany(o => o.Components).ToList() : new List<Component> { (Component)target })
            {
                if (component is MonoBehaviour b && !b.Destroyed)
                {
                    if (b.Enabled) Call(b, "OnDisable", null);
                    b.Enabled = false;
                    StopAll(b);
                    Call(b, "OnDestroy", null);
                }
                component.Destroyed = true;
                component.gameObject.Components.Remove(component);
            }
            if (go == null) return;
            go.transform.parent?.Children.Remove(go.transform);
            foreach (var o in go.Tree().ToList())
            {
                o.Destroyed = true;
                Objects.Remove(o);
            }
        }

        #endregion
    }
}
