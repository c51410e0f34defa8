// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, coroutines). The frame loop and scene live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        private string _name;
        public virtual string name { get => _name; set => _name = value; }

        /// <summary>Unity's fake null: a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.dead;
            if (b is null) return a.dead;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && dead;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>Copies the object's subtree; fields pointing inside it point to the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject g) return (T)Engine.Clone(g)[g];
            if (original is Component c) return (T)Engine.Clone(c.gameObject)[c];
            // A non-GameObject, non-Component object gets a shallow member copy with the same name
            // here, whereas Unity copies its serialized fields and appends (Clone) to the name.
            var copy = (T)original.MemberwiseClone();
            copy.dead = false;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, prefab, furnish;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !dead && active && !prefab && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, while Unity gives a plain
            // Transform to objects that are not UI.
            transform = new RectTransform { go = this };
            comps.Add(transform);
            Engine.Register(this);
        }

        public void SetActive(bool value)
        {
            if (dead || active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.Activation(this, was);
        }

        public static GameObject Find(string name) => Engine.Match(name).FirstOrDefault(g => g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            var c = GetComponents<T>().FirstOrDefault();
            // With furnish set and no match, this stub asks Engine.Furnish for a component, where
            // Unity's GetComponent returns null.
            return c == null && furnish ? (T)(object)Engine.Furnish(this, typeof(T)) : c;
        }
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.dead && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.Where(c => !c.dead).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.Where(c => !c.dead).OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
            {
                var c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of nested IEnumerators, resumed by the frame loop.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private double _until;
        private Coroutine _waitFor;
        private int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal bool Due => !done && _frame != Engine.frame && (_waitFor == null || _waitFor.done) && Engine.now + Engine.Eps >= _until;

        internal void Step()
        {
            _frame = Engine.frame;
            _waitFor = null;
            try
            {
                while (_stack.Count > 0)
                {
                    var e = _stack.Peek();
                    if (!e.MoveNext()) { _stack.Pop(); continue; }
                    switch (e.Current)
                    {
                        case IEnumerator nested: _stack.Push(nested); continue;
                        case WaitForSeconds w: _until = Engine.now + w.seconds; return;
                        case Coroutine c: _waitFor = c; return;
                        default: return;
                    }
                }
            }
            catch (Exception ex) { Engine.Fail(ex); }
            done = true;
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 position
        {
            // World position here is only the sum of local positions up the parent chain; Unity
            // also applies each parent's rotation and scale.
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }
        /// <summary>
        /// This stub treats rotation as local rotation, while Unity's rotation is the world
        /// rotation including all parents.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        /// <summary>
        /// Only the world position is subtracted here; Unity also undoes this transform's rotation
        /// and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;

        public void SetParent(Transform parent) => SetParent(parent, true);
        /// <summary>
        /// worldPositionStays is ignored: localPosition is kept, so the world position changes,
        /// whereas Unity with true adjusts localPosition to keep it.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            Engine.Activation(go, was);
        }
    }

    /// <summary>Plain stored layout values; nothing is laid out.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Built from pivot and sizeDelta only; Unity also adds the anchor span times the parent's
        /// size, so the two agree only when anchorMin equals anchorMax.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
