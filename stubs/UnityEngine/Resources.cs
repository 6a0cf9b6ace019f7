// Stand-in for the Unity engine: Resources, assets read from <RootPath>/<path>.json; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Asset JSON: a prefab {"name","active","components":[{"type","fields"}],"children":[...]} or an asset
    /// {"type","fields"}. Field values follow JsonUtility's rules; an Object field given as a string is the asset at that
    /// path. A loaded prefab is a template: nothing of it runs until it is Instantiated. Assets are cached by path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        private static bool s_referencesLoaded;

        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/');

            if (s_cache.TryGetValue(path, out Object cached)) return Pick(cached, type);

            string file = Path.Combine(RootPath, path + ".json");
            if (File.Exists(file))
            {
                JObject jo;
                try
                {
                    jo = JObject.Parse(File.ReadAllText(file));
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources: cannot read " + file + ": " + e.Message);
                    return null;
                }
                return Pick(FromToken(jo, type, Path.GetFileName(path), path), type);
            }

            if (Serializer.IsArtType(type) && !type.IsAbstract)
            {
                // Unity returns null for an asset that does not exist. This stub caches its
                // placeholder under both the path and the asked type, so the same path asked for
                // as two types gives two distinct objects.
                string key = path + "|" + type.FullName;
                if (!s_cache.TryGetValue(key, out Object art))
                {
                    art = Serializer.CreateArt(type, Path.GetFileName(path));
                    s_cache[key] = art;
                }
                return art;
            }
            return null;
        }

        private static Object Pick(Object obj, Type type)
        {
            if (obj is null) return null;
            if (type.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        /// <summary>Builds a prefab template or an asset from its JSON (also used for assets written inline in a field).</summary>
        internal static Object FromToken(JObject jo, Type expected, string name, string cachePath = null)
        {
            bool prefab = jo["components"] != null || jo["children"] != null || jo["type"] == null;
            if (prefab) return BuildTemplate(jo, null, name, cachePath);

            string typeName = (string)jo["type"];
            Type t = FindType(typeName);
            if (t == null || !typeof(Object).IsAssignableFrom(t) || t.IsAbstract)
            {
                Debug.LogError("Resources: unknown asset type '" + typeName + "' (" + (cachePath ?? name) + ")");
                return null;
            }
            var obj = (Object)Serializer.Create(t);
            obj.name = (string)jo["name"] ?? name;
            if (cachePath != null) s_cache[cachePath] = obj;
            Serializer.ApplyFields(obj, jo["fields"] as JObject, true);
            if (obj is ScriptableObject)
            {
                EngineLoop.CallMessage(obj, "Awake");
                EngineLoop.CallMessage(obj, "OnEnable");
            }
            return obj;
        }

        // The prefab being built: a field value "#Child/Path" names an object inside it ("#" alone, its root).
        private static Transform s_prefabRoot;
        private static List<KeyValuePair<object, JObject>> s_pending;

        internal static Object FindInPrefab(string path, Type type)
        {
            if (s_prefabRoot is null) return null;
            Transform root = s_prefabRoot.gameObject.transform; // the root may have swapped to a RectTransform since
            Transform found = path.Length == 0 ? root : root.Find(path);
            if (found is null) Debug.LogError("Resources: no child '" + path + "' in prefab " + s_prefabRoot.name);
            return found is null ? null : Pick(found.gameObject, type);
        }

        private static GameObject BuildTemplate(JObject jo, Transform parent, string defaultName, string cachePath)
        {
            var go = new GameObject((string)jo["name"] ?? defaultName, false, true);
            if (cachePath != null) s_cache[cachePath] = go;
            if (!(parent is null)) go.transform.SetParentRaw(parent);

            bool top = s_pending == null;
            var outerRoot = s_prefabRoot;
            if (top)
            {
                s_pending = new List<KeyValuePair<object, JObject>>();
                s_prefabRoot = go.transform;
            }
            var pending = s_pending;
            if (jo["components"] is JArray comps)
                foreach (JToken c in comps)
                {
                    string typeName = (string)c["type"];
                    Type t = FindType(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.LogError("Resources: unknown component type '" + typeName + "' in " + (cachePath ?? go.name));
                        continue;
                    }
                    Component comp;
                    if (t == typeof(Transform)) comp = go.transform;
                    else comp = go.m_components.FirstOrDefault(x => x.GetType() == t) ?? go.AddComponent(t);
                    if (!(comp is null)) pending.Add(new KeyValuePair<object, JObject>(comp, c["fields"] as JObject));
                }
            if (jo["children"] is JArray children)
                foreach (JToken ch in children)
                    if (ch is JObject cj) BuildTemplate(cj, go.transform, "GameObject", null);

            // Fields are set once the whole tree exists, so they may name its children.
            if (top)
            {
                s_pending = null;
                try
                {
                    foreach (var p in pending)
                        Serializer.ApplyFields(p.Key, p.Value, true);
                }
                finally
                {
                    s_prefabRoot = outerRoot;
                }
            }

            go.m_activeSelf = jo["active"] == null || (bool)jo["active"];
            return go;
        }

        /// <summary>A type by full name (Outer+Inner for nested) in any loaded assembly, else by simple name.</summary>
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out Type known)) return known;
                if (!s_referencesLoaded)
                {
                    s_referencesLoaded = true;
                    // The game's assemblies sit beside the player, loaded or not yet.
                    foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                        try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                }
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                Type found = null;
                foreach (Assembly a in asms)
                    if ((found = a.GetType(name)) != null) break;
                if (found == null)
                {
                    var candidates = new List<Type>();
                    foreach (Assembly a in asms)
                    {
                        string an = a.GetName().Name;
                        if (an.StartsWith("System") || an.StartsWith("Microsoft") || an.StartsWith("Newtonsoft") || an.StartsWith("xunit")) continue;
                        Type[] types;
                        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                        candidates.AddRange(types.Where(x => x.Name == name || x.FullName == name));
                    }
                    found = candidates.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x)) ?? candidates.FirstOrDefault();
                }
                if (found != null) s_types[name] = found;
                return found;
            }
        }

        /// <summary>Drops every cached asset (they become destroyed objects), so the next Load reads the files again.</summary>
        internal static void ClearCache()
        {
            foreach (Object o in s_cache.Values)
            {
                if (o is null) continue;
                if (o is GameObject go) MarkDestroyed(go);
                o.m_destroyed = true;
            }
            s_cache.Clear();
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_components) c.m_destroyed = true;
            foreach (Transform child in go.transform.m_children) MarkDestroyed(child.gameObject);
            go.m_destroyed = true;
        }
    }
}
