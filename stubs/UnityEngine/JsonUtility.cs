// Stand-in for the Unity engine: JsonUtility (Unity's serialized-field rules, written through Newtonsoft.Json tokens),
// and the serialized-field helper that Instantiate, asset loading and blank parts share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            JToken token = t.IsPrimitive || t.IsEnum || t == typeof(string) ? new JObject() : Serializer.ToToken(obj, t, 0);
            using (var sw = new StringWriter())
            using (var w = new JsonTextWriter(sw))
            {
                w.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                w.Indentation = 4;
                token.WriteTo(w);
                w.Flush();
                return sw.ToString();
            }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            // Unity answers null for an empty string (nothing saved yet) instead of a parse error.
            if (string.IsNullOrEmpty(json)) return null;
            JObject jo = Parse(json);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            object target = Serializer.Create(type);
            return Serializer.ApplyFields(target, jo, false);
        }

        private static JObject Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            try
            {
                if (JToken.Parse(json) is JObject jo) return jo;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            throw new ArgumentException("JSON must represent an object type.");
        }
    }

    /// <summary>Unity's serialization rules, shared by JsonUtility, Instantiate, Resources (asset JSON) and blank parts.</summary>
    internal static class Serializer
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_engine = typeof(Object).Assembly;

        private static bool IsCore(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform);

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Public and [SerializeField] instance fields (not readonly, not [NonSerialized]) of serializable types, base class first.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsCore(t); t = t.BaseType)
                    chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                var result = list.ToArray();
                s_fields[type] = result;
                return result;
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (IsList(t)) return IsElementType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType && t.Assembly == s_engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsElementType(Type e) => !e.IsArray && !IsList(e) && IsSerializableType(e);

        internal static object Create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        // ---- copying (Instantiate) ----

        /// <summary>
        /// Copies a component's state to its clone: the engine's own component types copy all their fields, the game's
        /// types their serialized fields; references to objects of the cloned tree are remapped to the clones.
        /// </summary>
        internal static void CopyComponentFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            var serialized = new HashSet<FieldInfo>(SerializedFields(src.GetType()));
            for (Type t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != s_engine && !serialized.Contains(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out Object c) ? c : o;
            if (v is Delegate) return null;
            Type t = v.GetType();
            if (t.IsValueType || t == typeof(string) || depth > MaxDepth) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) d[e.Key] = CopyValue(e.Value, map, depth + 1);
                return d;
            }
            if ((t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == s_engine) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in SerializedFields(t))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        // ---- blank parts ----

        internal static bool IsArtType(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                if (t.Namespace == "UnityEngine" && t.Assembly == s_engine &&
                    (t.Name == "Sprite" || t.Name == "Texture" || t.Name == "AudioClip" || t.Name == "Material" ||
                     t.Name == "Font" || t.Name == "TextAsset" || t.Name == "Shader" || t.Name == "Mesh"))
                    return true;
            return false;
        }

        internal static Object CreateArt(Type t, string name)
        {
            try
            {
                var art = (Object)Activator.CreateInstance(t, true);
                art.name = name;
                return art;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static object MakeBlank(Type ft, string name, Component owner)
        {
            if (ft == typeof(GameObject)) return NewBlankChild(name, owner, owner.transform is RectTransform);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                bool rect = ft == typeof(RectTransform) || owner.transform is RectTransform;
                GameObject child = NewBlankChild(name, owner, rect);
                if (ft == typeof(Transform) || ft == typeof(RectTransform)) return child.transform;
                return child.AddComponent(ft);
            }
            if (typeof(Object).IsAssignableFrom(ft)) return IsArtType(ft) && !ft.IsAbstract ? CreateArt(ft, name) : null;
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (IsList(ft)) return Activator.CreateInstance(ft);
            if (ft == typeof(string)) return "";
            if (!ft.IsValueType && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(ft, true);
            return null;
        }

        private static GameObject NewBlankChild(string name, Component owner, bool rect)
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // ---- reading (JsonUtility.FromJson, asset JSON) ----

        /// <summary>Sets the serialized fields named in the JSON object; asset mode also resolves asset paths and sets settable properties.</summary>
        internal static object ApplyFields(object target, JObject fields, bool asset)
        {
            if (fields == null) return target;
            Type t = target.GetType();
            FieldInfo[] all = SerializedFields(t);
            foreach (JProperty p in fields.Properties())
            {
                FieldInfo f = all.LastOrDefault(x => x.Name == p.Name);
                if (f != null)
                {
                    f.SetValue(target, ReadValue(p.Value, f.FieldType, f.GetValue(target), asset));
                    continue;
                }
                if (!asset) continue;
                PropertyInfo prop = t.GetProperties(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == p.Name && x.CanWrite);
                if (prop != null && prop.GetIndexParameters().Length == 0)
                {
                    try
                    {
                        prop.SetValue(target, ReadValue(p.Value, prop.PropertyType, null, true));
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("Asset field " + t.Name + "." + p.Name + ": " + e.Message);
                    }
                }
            }
            if (!asset) CreateNested(target, 0);
            return target;
        }

        /// <summary>As the engine does, a nested [Serializable] class that the JSON leaves out is created, not left null (to its depth limit).</summary>
        private static void CreateNested(object target, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                if (ft.IsValueType || ft == typeof(string) || ft.IsArray || IsList(ft) || typeof(Object).IsAssignableFrom(ft) || f.GetValue(target) != null) continue;
                object nested = Create(ft);
                CreateNested(nested, depth + 1);
                f.SetValue(target, nested);
            }
        }

        internal static object ReadValue(JToken tok, Type type, object existing, bool asset)
        {
            if (tok == null || tok.Type == JTokenType.Null || tok.Type == JTokenType.Undefined)
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            if (typeof(Object).IsAssignableFrom(type))
            {
                if (!asset) return existing;
                if (tok.Type == JTokenType.String)
                    return ((string)tok).StartsWith("#") ? Resources.FindInPrefab(((string)tok).Substring(1), type) : Resources.Load((string)tok, type);
                if (tok is JObject inline) return Resources.FromToken(inline, type, "");
                return existing;
            }
            if (type == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Formatting.None);
            if (type.IsEnum)
            {
                if (tok.Type == JTokenType.String) return Enum.Parse(type, (string)tok, true);
                return Enum.ToObject(type, tok.ToObject<long>());
            }
            if (type.IsPrimitive)
            {
                try
                {
                    return tok.ToObject(type);
                }
                catch (Exception)
                {
                    return Activator.CreateInstance(type);
                }
            }
            if (type.IsArray || IsList(type))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = tok is JArray ja ? ja.Select(e => ReadValue(e, elem, null, asset)).ToList() : new List<object>();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in items) list.Add(e);
                return list;
            }
            if (tok is JObject jo)
            {
                Type actual = type;
                JObject src = jo;
                if (asset && jo["type"] is JValue tn && tn.Type == JTokenType.String && jo["fields"] is JObject jf)
                {
                    Type named = Resources.FindType((string)tn);
                    if (named != null && type.IsAssignableFrom(named)) actual = named;
                    src = jf;
                }
                object obj = existing != null && !type.IsValueType && existing.GetType() == actual ? existing : Create(actual);
                return ApplyFields(obj, src, asset);
            }
            return existing ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        // ---- writing (JsonUtility.ToJson) ----

        internal static JToken ToToken(object v, Type declared, int depth)
        {
            if (v == null || (v is Object dead && dead.m_destroyed))
            {
                if (declared == typeof(string)) return new JValue("");
                if (declared.IsArray || IsList(declared)) return new JArray();
                if (typeof(Object).IsAssignableFrom(declared)) return new JObject { ["instanceID"] = 0 };
                if (depth < MaxDepth && !declared.IsAbstract && !declared.IsInterface && declared != typeof(object))
                    return ToToken(Create(declared), declared, depth);
                return JValue.CreateNull();
            }
            if (v is Object o && depth > 0) return new JObject { ["instanceID"] = o.GetInstanceID() };
            Type t = v.GetType();
            if (t == typeof(string)) return new JValue((string)v);
            if (t.IsEnum) return new JValue(Convert.ToInt64(v));
            if (t == typeof(char)) return new JValue((int)(char)v);
            if (t.IsPrimitive) return new JValue(v);
            if (v is IList list)
            {
                Type elem = t.IsArray ? t.GetElementType() : (IsList(t) ? t.GetGenericArguments()[0] : typeof(object));
                var ja = new JArray();
                foreach (object e in list) ja.Add(ToToken(e, elem, depth + 1));
                return ja;
            }
            var jo = new JObject();
            if (depth >= MaxDepth) return jo;
            // Fields are taken from the value's runtime type, so a field declared as a base class
            // that holds a subclass also writes the subclass's fields; Unity's serializer writes
            // only the declared type's fields unless the field is marked [SerializeReference].
            foreach (FieldInfo f in SerializedFields(t))
                jo[f.Name] = ToToken(f.GetValue(v), f.FieldType, depth + 1);
            return jo;
        }
    }
}
