// Stand-in for JSONObject (the Unity Asset Store JSON tree): the same tree of fields; parsing and writing are handed to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    /// <summary>The values of an array, or of an object (then beside keys).</summary>
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool useInt;
    public long i;
    public bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT)
        {
            list = new List<JSONObject>();
        }
        if (t == Type.OBJECT)
        {
            keys = new List<string>();
        }
    }

    /// <summary>
    /// Parses JSON text; text that is not JSON gives a NULL object (a warning is logged). The depth and
    /// strictness options of the original are accepted and not needed here.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false, bool extra = false)
    {
        if (string.IsNullOrWhiteSpace(str))
        {
            return;
        }
        try
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(str)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                CopyFrom(JToken.ReadFrom(reader));
            }
        }
        catch (JsonException e)
        {
            Debug.LogWarning("JSONObject: improper JSON formatting: " + e.Message);
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    public static JSONObject Create(string val, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        return new JSONObject(val, maxDepth, storeExcessLevels, strict);
    }

    public JSONObject this[string index]
    {
        get { return GetField(index); }
        set { SetField(index, value); }
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys.Contains(name);
    }

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT)
        {
            return null;
        }
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public void SetField(string name, JSONObject obj)
    {
        if (HasField(name))
        {
            list[keys.IndexOf(name)] = obj;
        }
        else
        {
            AddField(name, obj);
        }
    }

    /// <summary>Adds a value to an array; a NULL object becomes an array first.</summary>
    public void Add(JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null)
            {
                list = new List<JSONObject>();
            }
        }
        list.Add(obj);
    }

    public void Add(int val)
    {
        Add(new JSONObject { type = Type.NUMBER, n = val, i = val, useInt = true });
    }

    public void Add(string val)
    {
        Add(new JSONObject { type = Type.STRING, str = val });
    }

    /// <summary>Adds a field to an object; a NULL object becomes an object, an array one keyed "0", "1" ...</summary>
    public void AddField(string name, JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.OBJECT)
        {
            if (keys == null)
            {
                keys = new List<string>();
            }
            if (type == Type.ARRAY)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    keys.Add(index.ToString());
                }
            }
            else if (list == null)
            {
                list = new List<JSONObject>();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    /// <summary>The JSON text, on one line.</summary>
    public override string ToString()
    {
        return ToToken().ToString(Formatting.None);
    }

    private void CopyFrom(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT;
                keys = new List<string>();
                list = new List<JSONObject>();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    JSONObject child = new JSONObject();
                    child.CopyFrom(property.Value);
                    keys.Add(property.Name);
                    list.Add(child);
                }
                break;
            case JTokenType.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JToken item in (JArray)token)
                {
                    JSONObject child = new JSONObject();
                    child.CopyFrom(item);
                    list.Add(child);
                }
                break;
            case JTokenType.Integer:
                type = Type.NUMBER;
                n = token.Value<double>();
                try
                {
                    i = token.Value<long>();
                    useInt = true;
                }
                catch (OverflowException)
                {
                }
                break;
            case JTokenType.Float:
                type = Type.NUMBER;
                n = token.Value<double>();
                i = (long)n;
                break;
            case JTokenType.Boolean:
                type = Type.BOOL;
                b = token.Value<bool>();
                break;
            case JTokenType.Null:
            case JTokenType.Undefined:
                type = Type.NULL;
                break;
            default:
                type = Type.STRING;
                str = Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
                break;
        }
    }

    private JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                JObject obj = new JObject();
                for (int index = 0; index < list.Count; index++)
                {
                    obj[keys[index]] = list[index] == null ? JValue.CreateNull() : list[index].ToToken();
                }
                return obj;
            case Type.ARRAY:
                JArray array = new JArray();
                foreach (JSONObject item in list)
                {
                    array.Add(item == null ? JValue.CreateNull() : item.ToToken());
                }
                return array;
            case Type.NUMBER:
                if (useInt)
                {
                    return new JValue(i);
                }
                if (n == Math.Floor(n) && Math.Abs(n) < 9e15)
                {
                    return new JValue((long)n);
                }
                return new JValue(n);
            case Type.STRING:
            // A BAKED value is written here as a quoted JSON string, while JSONObject itself
            // writes baked text into the output unquoted, as it stands.
            case Type.BAKED:
                return new JValue(str);
            case Type.BOOL:
                return new JValue(b);
            default:
                return JValue.CreateNull();
        }
    }
}
