// Stand-in for the Unity engine (UnityEngine): the host-facing Engine (scene builders, loading, one frame, keys,
// quit/pause, reset) and what it drives: lifecycle messages by reflection, coroutines, Invoke, deferred Destroy,
// Instantiate and scene loading at the end of the frame. Single-threaded: everything runs on the caller of Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        enum Message { Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double due;
        }

        const double Epsilon = 1e-5;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(Object obj, double due)> timedDestroys = new List<(Object, double)>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static string sceneToLoad;
        static bool endOfFrame = true; // at the end of a frame or between frames
        static int frameCount;
        internal static double time;
        internal static float deltaTime;

        public static bool Offline { get; set; }
        public static string CurrentScene { get; private set; } = "";
        public static IEnumerable<GameObject> Roots => objects.Where(g => !g.destroyed && g.tr.p is null).ToArray();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name)
        {
            if (!SceneKnown(name)) return;
            sceneToLoad = null;
            Load(name);
        }

        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static void Quit() => Broadcast(Message.OnApplicationQuit);
        public static void Pause(bool paused) => Broadcast(Message.OnApplicationPause, paused);

        // input runs as Unity delivers taps: at the start of the frame, before its scripts' Update.
        public static void Frame(float deltaTime, Action input = null)
        {
            Engine.deltaTime = Math.Max(0f, deltaTime);
            time += Engine.deltaTime;
            frameCount++;
            endOfFrame = false;
            keys.Clear();
            keys.UnionWith(pressed);
            pressed.Clear();

            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, Message.Start);
                }
            input?.Invoke();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, Message.Update);
            foreach (Invocation inv in invokes.Where(i => i.due <= time + Epsilon).OrderBy(i => i.due).ToArray())
                if (invokes.Remove(inv) && !inv.owner.destroyed) Call(inv.owner, inv.method, null);
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && frameCount >= co.frame && Ready(co)) Step(co);

            endOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.waitFor is WaitForEndOfFrame && frameCount >= co.frame) Step(co);
            foreach (var timed in timedDestroys.ToArray())
                if (timed.due <= time + Epsilon && timedDestroys.Remove(timed)) toDestroy.Add(timed.obj);
            for (int pass = 0; toDestroy.Count > 0 && pass < 100; pass++)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            if (sceneToLoad is not null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
            keys.Clear();
            objects.RemoveAll(g => g.destroyed);
        }

        // Destroys every object at once (with OnDisable/OnDestroy), forgets pending work and PlayerPrefs, and sets
        // the clock back to 0. Registered scenes stay.
        public static void Reset()
        {
            foreach (GameObject root in Roots) DestroyNow(root);
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            timedDestroys.Clear();
            pressed.Clear();
            keys.Clear();
            sceneToLoad = null;
            CurrentScene = "";
            Offline = false;
            time = 0;
            deltaTime = 0;
            frameCount = 0;
            endOfFrame = true;
            PlayerPrefs.DeleteAll();
        }

        internal static void RequestLoad(string name)
        {
            if (SceneKnown(name)) sceneToLoad = name;
        }

        static bool SceneKnown(string name)
        {
            if (name is not null && scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        static void Load(string name)
        {
            foreach (GameObject root in Roots)
                if (!root.dontDestroy) DestroyNow(root);
            CurrentScene = name;
            try { scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void Broadcast(Message message, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, message, args);
        }

        // ---- lifecycle ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters = -1)
        {
            for (Type t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Members))
                    if (m.Name == name && (parameters < 0 || m.GetParameters().Length == parameters)) return m;
            return null;
        }

        static void Send(MonoBehaviour mb, Message message, params object[] args)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue(type, out MethodInfo[] methods))
                messages[type] = methods = Enum.GetNames(typeof(Message))
                    .Select(n => FindMethod(type, n, n == nameof(Message.OnApplicationPause) ? 1 : 0)).ToArray();
            MethodInfo method = methods[(int)message];
            if (method is not null) Call(mb, method, args.Length == 0 ? null : args);
        }

        static void Call(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            try
            {
                // Any message or invoked method that returns IEnumerator is run as a coroutine
                // here, including Update, while Unity allows this for Start but reports an error
                // for an Update written as a coroutine.
                if (method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed) Awaken(c);
            }
            foreach (Transform kid in go.tr.kids.ToArray())
                if (ReferenceEquals(kid.p, go.tr) && kid.go.activeInHierarchy) Activate(kid.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
            }
            foreach (Transform kid in go.tr.kids.ToArray())
                if (kid.go.self && !kid.go.destroyed) Deactivate(kid.go);
        }

        // Awake once, then OnEnable if enabled; called when the component's object is (or becomes) active.
        internal static void Awaken(Component c)
        {
            if (c is not MonoBehaviour mb)
            {
                c.awoken = true;
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, Message.Awake);
            }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                Send(mb, Message.OnEnable);
            }
        }

        internal static void Disable(Component c)
        {
            if (c is MonoBehaviour mb && mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, Message.OnDisable);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            if (delay > 0) timedDestroys.Add((obj, time + delay));
            else toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    var tree = new List<GameObject>();
                    Tree(go, tree);
                    foreach (GameObject g in tree)
                        foreach (Component c in g.components.ToArray())
                            Ending(c);
                    foreach (GameObject g in tree)
                    {
                        g.destroyed = true;
                        foreach (Component c in g.components) c.destroyed = true;
                    }
                    go.tr.p?.kids.Remove(go.tr);
                    go.tr.p = null;
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
                    break;
                case Component c:
                    Disable(c);
                    Ending(c);
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Tree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform kid in go.tr.kids) Tree(kid.go, into);
        }

        static void Ending(Component c)
        {
            if (c is not MonoBehaviour mb) return;
            StopCoroutines(co => co.owner == mb);
            CancelInvoke(mb, null);
            if (mb.awoken) Send(mb, Message.OnDestroy);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (owner.go is null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = yielded;
                co.frame = yielded is WaitForEndOfFrame && !endOfFrame ? frameCount : frameCount + 1;
                if (yielded is WaitForSeconds wait) co.until = time + wait.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co) => co.waitFor switch
        {
            WaitForEndOfFrame => false,
            WaitForSeconds => time + Epsilon >= co.until,
            WWW www => www.isDone,
            Coroutine other => other.done,
            _ => true,
        };

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (match(co)) Finish(co);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            MethodInfo method = FindMethod(owner.GetType(), methodName, 0);
            if (method is null)
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
            else
                invokes.Add(new Invocation { owner = owner, method = method, due = time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName) =>
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (methodName is null || i.method.Name == methodName));

        // ---- Instantiate ----

        // Without a parent the clone sits where the original is in the world; under a parent it keeps the local values.
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.self = false;
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && c is not Transform) CopyFields(c, pair.Value, typeof(Component), map);
            if (parent is null)
            {
                root.tr.lp = source.tr.position;
                root.tr.lr = source.tr.rotation;
            }
            else root.tr.SetParent(parent, false);
            if (source.self) root.SetActive(true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name) { self = source.self };
            if (source.tr is RectTransform rect)
            {
                clone.UseRectTransform();
                ((RectTransform)clone.tr).sizeDelta = rect.sizeDelta;
            }
            clone.tr.lp = source.tr.lp;
            clone.tr.lr = source.tr.lr;
            clone.tr.ls = source.tr.ls;
            map[source] = clone;
            map[source.tr] = clone.tr;
            foreach (Component c in source.components)
                if (c is not Transform)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.Attach(copy);
                    map[c] = copy;
                }
            foreach (Transform kid in source.tr.kids)
            {
                GameObject child = CloneTree(kid.go, map);
                child.tr.p = clone.tr;
                clone.tr.kids.Add(child.tr);
            }
            return clone;
        }

        /// <summary>
        /// Every instance field, private ones included, is copied here. Unity's Instantiate copies
        /// only the fields its serializer handles, which are public ones or those marked
        /// [SerializeField], and leaves the rest at the values the new instance was constructed
        /// with.
        /// </summary>
        static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t is not null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // References into the cloned hierarchy point at the clone's counterparts; arrays, lists and [Serializable]
        // plain objects are copied (as Unity's serializer does); anything else is shared.
        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case string: return value;
                case Object o: return map.TryGetValue(o, out object clone) ? clone : o;
                case Delegate d: return RemapDelegate(d, map);
            }
            if (map.TryGetValue(value, out object copied)) return copied;
            Type type = value.GetType();
            if (value is Array array && type.GetArrayRank() == 1)
            {
                var copy = (Array)array.Clone();
                map[value] = copy;
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            if (type.IsClass && !(type.Namespace ?? "").StartsWith("System") && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, typeof(object), map);
                return copy;
            }
            // A value none of the cases above covers, such as a Dictionary or an object of a class
            // without [Serializable], ends up shared by the original and the clone. Unity does not
            // serialize such fields, so its clone keeps whatever the new instance was constructed
            // with.
            return value;
        }

        /// <summary>
        /// Delegates are carried over here, with any target inside the copied hierarchy swapped for
        /// its clone, while Unity's serializer does not copy plain C# delegate fields.
        /// </summary>
        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
                result = Delegate.Combine(result, single.Target is Object o && map.TryGetValue(o, out object clone)
                    ? Delegate.CreateDelegate(single.GetType(), clone, single.Method)
                    : single);
            return result;
        }
    }

    public static class Time
    {
        /// <summary>
        /// No upper cap is applied to the step here, while Unity limits Time.deltaTime to
        /// Time.maximumDeltaTime, a third of a second by default.
        /// </summary>
        public static float deltaTime => Engine.deltaTime;
        /// <summary>
        /// Always equals deltaTime, since this stub has no Time.timeScale, whereas in Unity the
        /// unscaled value ignores the time scale.
        /// </summary>
        public static float unscaledDeltaTime => Engine.deltaTime;
        public static float time => (float)Engine.time;
        /// <summary>
        /// This is the simulated clock that only Engine.Frame advances, whereas Unity's
        /// realtimeSinceStartup follows wall-clock time and keeps running while the game is paused.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.time;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        /// <summary>
        /// Returns nothing and loads at the end of the current frame, exactly like LoadScene, while
        /// Unity's version returns an AsyncOperation and loads over several frames.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Engine.RequestLoad(sceneName);
    }
}
