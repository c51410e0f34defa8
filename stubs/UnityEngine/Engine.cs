// Stand-in for the Unity player itself (not Unity API): the scene, scene loading, the frame loop that
// sends Awake/Start/Update/OnEnable/OnDisable/OnDestroy, Invoke timers, coroutines, Instantiate and
// Destroy. The host (player/, tests) drives it through the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class Invocation
        {
            public MonoBehaviour mb; public string name; public Action action;
            public double due; public long seq;
        }

        internal const double Eps = 1e-6;
        internal static double now, delta;
        internal static int frame;
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Assembly Stubs = typeof(Engine).Assembly;
        private static bool _inFrame;
        private static long _seq;

        /// <summary>All live scene objects, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => _objects.Where(g => !g.dead).ToList();

        public static string PathOf(GameObject go) =>
            go.transform.parent is null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>An object by name or by '/'-path (tail of its path); an active one if there is one.</summary>
        public static GameObject Find(string nameOrPath)
        {
            var m = Match(nameOrPath).ToList();
            return m.FirstOrDefault(g => g.activeInHierarchy) ?? m.FirstOrDefault();
        }

        internal static IEnumerable<GameObject> Match(string s)
        {
            if (!s.Contains('/')) return Objects.Where(g => g.name == s);
            s = s.TrimStart('/');
            return Objects.Where(g => { var p = PathOf(g); return p == s || p.EndsWith("/" + s); });
        }

        /// <summary>
        /// Loads a scene: the root object with T, its serialized fields filled as a scene file would
        /// (one shared object per game MonoBehaviour type, a new child per engine-type field, empty
        /// arrays and lists, blank sprites/fonts/atlases), then Awake and OnEnable for active objects.
        /// </summary>
        public static GameObject LoadScene<T>(Func<Type, bool> startsActive = null) where T : MonoBehaviour
        {
            // All roots are destroyed and the new scene is live when this returns; Unity's
            // single-mode LoadScene finishes in the next frame and keeps DontDestroyOnLoad
            // objects.
            foreach (var g in Objects.Where(g => g.transform.parent is null)) DestroyNow(g);
            var root = new GameObject(typeof(T).Name) { active = false };
            _shared = new Dictionary<Type, Component> { [typeof(T)] = root.AddComponent<T>() };
            _startsActive = startsActive ?? (t => true);
            FillAll(_shared.Values);
            root.SetActive(true);
            return root;
        }

        private static Dictionary<Type, Component> _shared = new Dictionary<Type, Component>();
        private static Func<Type, bool> _startsActive = t => true;

        // Breadth first, so an object's own references become its children before deeper ones claim them.
        private static void FillAll(IEnumerable<Component> first)
        {
            var queue = new Queue<Component>(first);
            while (queue.Count > 0) Fill(queue.Dequeue(), _shared, queue, _startsActive);
        }

        /// <summary>
        /// A prefab given as a plain GameObject carries, in the scene file, the view the code asks
        /// it for: that component is added (and its fields filled) on first GetComponent.
        /// </summary>
        internal static Component Furnish(GameObject g, Type type)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract || type.Assembly == Stubs) return null;
            bool was = g.active;
            g.active = false;
            var c = g.AddComponent(type);
            FillAll(new[] { c });
            if (was) g.SetActive(true);
            return c;
        }

        private static void Fill(Component c, Dictionary<Type, Component> shared, Queue<Component> queue, Func<Type, bool> startsActive)
        {
            for (var t = c.GetType(); t != null && t.Assembly != Stubs; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsAbstract || !typeof(Object).IsAssignableFrom(ft)) continue;
                    else if (f.Name.EndsWith("Prefab") && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)))
                    {
                        // A prefab is an asset outside the scene: active, but never in the hierarchy.
                        var g = new GameObject(f.Name) { prefab = true, furnish = ft == typeof(GameObject) };
                        if (ft == typeof(GameObject)) v = g;
                        else queue.Enqueue((Component)(v = g.AddComponent(ft)));
                    }
                    // A prefab cannot point into a scene: a view it names is a part of its own.
                    else if (c.gameObject.prefab && typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != Stubs)
                        queue.Enqueue((Component)(v = Child(f.Name, c).AddComponent(ft)));
                    else if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != Stubs)
                    {
                        if (!shared.TryGetValue(ft, out var s))
                        {
                            var g = Child(ft.Name, c);
                            g.active = startsActive(ft);
                            queue.Enqueue(shared[ft] = s = g.AddComponent(ft));
                        }
                        v = s;
                    }
                    else if (ft == typeof(GameObject)) v = Child(f.Name, c);
                    else if (typeof(Transform).IsAssignableFrom(ft)) v = Child(f.Name, c).transform;
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        var g = Child(f.Name, c);
                        v = g.AddComponent(ft);
                        if (ft == typeof(Canvas)) g.AddComponent<UI.GraphicRaycaster>();
                    }
                    else
                    {
                        var o = (Object)Activator.CreateInstance(ft, true);
                        o.name = f.Name;
                        v = o;
                    }
                    f.SetValue(c, v);
                }
        }

        private static GameObject Child(string name, Component parent)
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform);
            return g;
        }

        /// <summary>
        /// Only public fields count; Unity also serializes non-public fields marked SerializeField,
        /// so those stay unset here and are not copied by Instantiate.
        /// </summary>
        private static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && f.IsPublic;

        /// <summary>One frame: time advances, Start, Update, due Invokes, then coroutines; destroys happen at its end.</summary>
        public static void Frame(float dt)
        {
            frame++;
            now += dt;
            // Any dt is used as given; Unity caps deltaTime at Time.maximumDeltaTime.
            delta = dt;
            _inFrame = true;
            try
            {
                foreach (var mb in _behaviours.ToArray())
                    if (!mb.started && Ready(mb)) { mb.started = true; Send(mb, "Start"); }
                foreach (var mb in _behaviours.ToArray())
                    if (mb.started && Ready(mb)) Send(mb, "Update");
                foreach (var i in _invokes.Where(i => i.due <= now + Eps).OrderBy(i => i.due).ThenBy(i => i.seq).ToList())
                {
                    if (i.mb is null) { _invokes.Remove(i); Call(i.action); continue; }
                    if (i.mb.dead || !_invokes.Contains(i)) continue;
                    _invokes.Remove(i);
                    var m = Method(i.mb.GetType(), i.name);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
                    else Call(() => m.Invoke(i.mb, BindingFlags.DoNotWrapExceptions, null, null, null));
                }
                foreach (var r in routines.ToArray())
                    if (r.Due) r.Step();
                routines.RemoveAll(r => r.done);
            }
            finally
            {
                _inFrame = false;
                foreach (var o in _pendingDestroy.ToArray()) DestroyNow(o);
                _pendingDestroy.Clear();
            }
        }

        /// <summary>Runs frames of dt seconds for that much game time.</summary>
        public static void Run(float seconds, float dt = 0.1f)
        {
            for (int n = (int)Math.Ceiling(seconds / dt - 1e-4); n > 0; n--) Frame(dt);
        }

        /// <summary>Sends OnApplicationPause(paused) to the behaviours on active objects.</summary>
        public static void Pause(bool paused)
        {
            foreach (var mb in _behaviours.ToArray())
                if (mb.awoken && !mb.dead && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>Destroys everything and resets time, pending work and the PlayerPrefs cache (for tests).</summary>
        public static void Reset()
        {
            foreach (var g in Objects.Where(g => g.transform.parent is null)) DestroyNow(g);
            _objects.Clear(); _behaviours.Clear(); _invokes.Clear(); routines.Clear(); _pendingDestroy.Clear();
            now = delta = 0; frame = 0;
            Application.QuitRequested = false;
            PlayerPrefs.Unload();
        }

        internal static void Register(GameObject g) => _objects.Add(g);

        internal static void Added(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        private static bool Ready(MonoBehaviour mb) => !mb.dead && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Called after activeSelf or the parent changed: runs Awake/OnEnable or OnDisable over the subtree.</summary>
        internal static void Activation(GameObject g, bool was)
        {
            if (g.activeInHierarchy == was) return;
            foreach (var o in g.Tree().ToList())
                foreach (var mb in o.comps.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.dead) continue;
                    if (!was && mb.gameObject.activeInHierarchy) Wake(mb);
                    else if (was && !mb.gameObject.activeInHierarchy) Sleep(mb);
                }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (!mb.live && mb.enabled && !mb.dead && mb.gameObject.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
            StopCoroutines(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) { if (mb.awoken && mb.gameObject.activeInHierarchy) Wake(mb); }
            else if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.dead) return;
            // Outside a frame the object goes at once; Unity always delays destruction until after
            // the current frame's update loop.
            if (_inFrame) { if (!_pendingDestroy.Contains(o)) _pendingDestroy.Add(o); }
            else DestroyNow(o);
        }

        private static void DestroyNow(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                var tree = g.Tree().ToList();
                foreach (var x in tree) foreach (var mb in x.comps.OfType<MonoBehaviour>().ToArray()) Sleep(mb);
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) Kill(c);
                foreach (var x in tree) { x.dead = true; _objects.Remove(x); }
                g.transform._parent?.children.Remove(g.transform);
            }
            else if (o is Component c && !(c is Transform)) { if (c is MonoBehaviour mb) Sleep(mb); Kill(c); c.go.comps.Remove(c); }
            else o.dead = true;
        }

        private static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                _behaviours.Remove(mb);
                CancelInvoke(mb, null);
                StopCoroutines(mb);
            }
            c.dead = true;
        }

        /// <summary>Instantiate: copies the subtree (inactive while built), re-points fields into the copy, then activates it.</summary>
        internal static Dictionary<Object, Object> Clone(GameObject src)
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var p in map.ToList())
                if (p.Key is Component s)
                {
                    for (var t = s.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                            if (t.Assembly == Stubs ? !f.IsNotSerialized : Serialized(f))
                                f.SetValue(p.Value, Remap(f.GetValue(s), map));
                    if (s is Behaviour b) ((Behaviour)p.Value)._enabled = b._enabled;
                }
            if (src.activeSelf) root.SetActive(true);
            return map;
        }

        private static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name) { active = false, furnish = s.furnish };
            if (!(parent is null)) { d.transform.SetParent(parent); d.active = s.active; }
            map[s] = d;
            map[s.transform] = d.transform;
            foreach (var c in s.comps.Where(c => !(c is Transform) && !c.dead)) map[c] = d.AddComponent(c.GetType());
            foreach (var child in s.transform.children.ToArray()) Copy(child.gameObject, d.transform, map);
            return d;
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Array a when !a.GetType().GetElementType().IsPrimitive:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList l when l.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var x in l) list.Add(Remap(x, map));
                    return list;
                case object x when x.GetType().IsClass && x.GetType().IsDefined(typeof(SerializableAttribute), false) && !x.GetType().Namespace.StartsWith("System"):
                    var n = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(x, null);
                    foreach (var f in x.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(n, Remap(f.GetValue(x), map));
                    return n;
                default: return v;
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time) =>
            _invokes.Add(new Invocation { mb = mb, name = name, due = now + time, seq = _seq++ });

        /// <summary>Runs the action in the next frame (used by SDK stand-ins whose answers come back later).</summary>
        internal static void Post(Action action) => _invokes.Add(new Invocation { action = action, due = now, seq = _seq++ });

        internal static void CancelInvoke(MonoBehaviour mb, string name) => _invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var r in routines.Where(r => r.owner == (object)mb)) r.done = true;
        }

        /// <summary>The most derived declaration of a message, at any access level (as Unity finds it).</summary>
        private static MethodInfo Method(Type type, string name, params Type[] args)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t.Assembly != Stubs; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
            return _methods[(type, name)] = m;
        }

        private static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = Method(mb.GetType(), message, args.Select(a => a.GetType()).ToArray());
            if (m != null) Call(() => m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null));
        }

        private static void Call(Action a)
        {
            try { a(); }
            catch (Exception ex) { Fail(ex); }
        }

        internal static void Fail(Exception ex)
        {
            Debug.LogException(ex);
        }
    }
}
