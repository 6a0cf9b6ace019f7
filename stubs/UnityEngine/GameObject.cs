// Stand-in for the Unity engine: GameObject (components, activation, lookup by name or tag).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal string m_tag = "Untagged";
        internal int m_sceneHandle;
        /// <summary>Part of a loaded prefab: an asset, no lifecycle, not found by Find.</summary>
        internal bool m_template;
        /// <summary>Set while the object goes inactive with a parent (its OnDisable runs): as in the engine, it cannot then be deactivated itself.</summary>
        internal bool m_deactivating;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, components != null && components.Contains(typeof(RectTransform)), false)
        {
            if (components == null) return;
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform))
                    AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool template)
        {
            this.name = name;
            m_template = template;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!template)
            {
                m_sceneHandle = SceneManager.ActiveHandle;
                EngineLoop.Register(this);
            }
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept in this stub, unlike Unity, which accepts only layers 0 to 31 and logs
        /// an error for any other value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => m_tag;
            // Any string is accepted in this stub, and null becomes Untagged, unlike Unity, which
            // throws for a tag not defined in the Tag Manager.
            set => m_tag = value ?? "Untagged";
        }

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; !(t is null); t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A deactivation requested while this object is already being deactivated with its
            // parent returns silently here, whereas Unity logs an error.
            if (m_activeSelf == value || (!value && m_deactivating)) return;
            m_activeSelf = value;
            EngineLoop.SyncTree(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
            {
                if (m_transform is RectTransform existing) return existing;
                SwapToRectTransform();
                return m_transform;
            }

            foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var rc = (RequireComponent)attr;
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != componentType && GetComponent(req) is null)
                        AddComponent(req);
            }

            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (c is MonoBehaviour mb) EngineLoop.Sync(mb);
            return c;
        }

        /// <summary>Adds a component object made elsewhere (clone, asset) without lifecycle calls.</summary>
        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb && !m_template) EngineLoop.RegisterBehaviour(mb);
        }

        internal void SwapToRectTransform()
        {
            Transform old = m_transform;
            var rt = new RectTransform();
            rt.m_gameObject = this;
            rt.CopyLocalFrom(old);
            rt.m_parent = old.m_parent;
            if (!(old.m_parent is null))
            {
                int i = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[i] = rt;
            }
            rt.m_children.AddRange(old.m_children);
            foreach (Transform child in rt.m_children) child.m_parent = rt;
            old.m_children.Clear();
            m_components[m_components.IndexOf(old)] = rt;
            m_transform = rt;
            old.m_destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (!(c is null)) return c;
            foreach (Transform child in m_transform.m_children)
            {
                c = child.m_gameObject.GetComponentInChildren(type, includeInactive);
                if (!(c is null)) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.Cast<T>().ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in m_transform.m_children)
                child.m_gameObject.CollectInChildren(type, includeInactive, list);
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; !(t is null); t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy) continue;
                Component c = t.m_gameObject.GetComponent(type);
                if (!(c is null)) return c;
            }
            return null;
        }

        // ---- static lookup ----

        /// <summary>An active live GameObject by name, or by path "a/b" from a root ("/a/b" likewise).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                {
                    if (!(go.m_transform.m_parent is null) || go.name != rootName || !go.m_activeSelf) continue;
                    if (slash < 0) return go;
                    Transform t = go.m_transform.Find(path.Substring(slash + 1));
                    if (!(t is null) && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.m_tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
