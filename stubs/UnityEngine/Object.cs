// Stand-in for the Unity engine: Object (fake null once destroyed, Instantiate, Destroy, Find) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;

        private readonly int m_instanceId = ++s_nextInstanceId;
        private string m_name = "";

        /// <summary>True once the object is really destroyed (end of frame, DestroyImmediate, scene unload).</summary>
        internal bool m_destroyed;

        public string name
        {
            get => GetNameInternal();
            set => SetNameInternal(value);
        }

        internal virtual string GetNameInternal() => m_name;
        internal virtual void SetNameInternal(string value) => m_name = value ?? "";

        public int GetInstanceID() => m_instanceId;

        public override int GetHashCode() => m_instanceId;

        public override bool Equals(object other)
        {
            if (other is null) return m_destroyed;
            return other is Object o && this == o;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => o is null || o.m_destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Deferred: the object dies at the end of the frame in which t seconds (scaled) have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            go.transform.root.gameObject.m_sceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => FindAll(type).ToArray();

        /// <summary>Live objects of the type on active GameObjects (assets and inactive objects are skipped).</summary>
        private static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, position, rotation);

        // ---- blank parts ----

        /// <summary>
        /// Gives every serialized reference field of c (declared by the game's types) that is still null a blank part:
        /// a child GameObject (carrying the component), a placeholder art object, an empty list/array, "" for strings,
        /// a default instance for a [Serializable] class. One level: the blank parts themselves are not filled.
        /// Call it before Awake (EngineLoop.CreateSceneRoot and Instantiate of a loaded prefab do).
        /// </summary>
        public static void FillBlankReferences(Component c)
        {
            if (IsNull(c)) return;
            foreach (FieldInfo f in Serializer.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                // A field hidden from the inspector is set by the code, never by the scene or prefab.
                if (f.IsDefined(typeof(HideInInspector), true)) continue;
                object value = f.GetValue(c);
                if (value != null) continue;
                object blank = Serializer.MakeBlank(f.FieldType, f.Name, c);
                if (blank != null) f.SetValue(c, blank);
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>Instantiate: clones a GameObject tree (or a plain asset) with its serialized state.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
                return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            EngineLoop.s_suspend++;
            try
            {
                clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";

                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform))
                        Serializer.CopyComponentFields(sc, (Component)pair.Value, map);

                if (srcGo.m_template)
                {
                    var comps = new List<Component>();
                    CollectComponents(clone, comps);
                    foreach (Component c in comps)
                        Object.FillBlankReferences(c);
                }

                Transform t = clone.transform, st = srcGo.transform;
                if (!(parent is null))
                {
                    if (worldStays && !position.HasValue)
                    {
                        t.SetParent(parent, false);
                        t.position = st.position;
                        t.rotation = st.rotation;
                    }
                    else
                        t.SetParent(parent, false);
                }
                else if (!(st.parent is null) && !srcGo.m_template)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally
            {
                EngineLoop.s_suspend--;
            }
            EngineLoop.SyncTree(clone);

            if (original is GameObject) return clone;
            return map.TryGetValue(original, out Object o) ? o : null;
        }

        private static void CollectComponents(GameObject go, List<Component> list)
        {
            list.AddRange(go.m_components);
            foreach (Transform child in go.transform.m_children)
                CollectComponents(child.gameObject, list);
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false);
            go.m_activeSelf = src.m_activeSelf;
            go.m_tag = src.m_tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocalFrom(src.transform);

            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            // Every instance field declared below Object is copied, private and [NonSerialized]
            // ones included, unlike Unity, whose Instantiate of an asset such as a
            // ScriptableObject carries over only serialized fields and leaves the rest at their
            // defaults.
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Serializer.CopyValue(f.GetValue(original), null, 0));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
