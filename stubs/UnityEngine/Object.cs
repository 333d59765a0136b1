// Stand-in for the Unity engine (UnityEngine): Object (destroyed objects compare equal to null), GameObject,
// Component and Behaviour. Activation, destruction and cloning are driven by Engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;

        static bool Same(Object a, Object b)
        {
            if (a is null) return !Alive(b);
            if (b is null) return !Alive(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => (other is null || other is Object) && Same(this, other as Object);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            if (go.transform.parent is not null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T found) return found;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool self = true, dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => !destroyed && self && (tr.p is null || tr.p.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive here, while Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (destroyed || self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && tr is not RectTransform) UseRectTransform();
                return tr;
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed is not null && GetComponent(needed) is null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        // A RectTransform takes the place of the plain Transform, keeping parent, children and local values.
        internal void UseRectTransform()
        {
            Transform old = tr;
            var rt = new RectTransform { go = this, p = old.p, lp = old.lp, lr = old.lr, ls = old.ls };
            if (old.p is not null) old.p.kids[old.p.kids.IndexOf(old)] = rt;
            rt.kids.AddRange(old.kids);
            foreach (Transform k in rt.kids) k.p = rt;
            old.kids.Clear();
            old.destroyed = true;
            components[components.IndexOf(old)] = rt;
            tr = rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(typeof(T), includeInactive, found, false);
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }

        bool Collect(Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return false;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly) return true;
                }
            foreach (Transform k in tr.kids)
                if (k.go.Collect(type, includeInactive, found, firstOnly) && firstOnly) return true;
            return false;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, onEnabled, started;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;

        public override string name
        {
            get => go is null ? base.name : go.name;
            set { if (go is null) base.name = value; else go.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour && awoken && !destroyed && go.activeInHierarchy)
                {
                    if (value) Engine.Awaken(this);
                    else Engine.Disable(this);
                }
            }
        }
    }
}
