// Stand-in for Unity IAP's MiniJson helpers: JSON text to Dictionary<string, object>/List<object>/long/double/string/bool, parsed by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class MiniJsonExtensions
    {
        /// <summary>Null when the text is not a JSON object, as MiniJson answers.</summary>
        public static Dictionary<string, object> HashtableFromJson(this string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                // Dates stay strings, as MiniJson leaves them.
                var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                return ToPlain(JToken.ReadFrom(reader)) as Dictionary<string, object>;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties())
                    {
                        dict[p.Name] = ToPlain(p.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken t in (JArray)token)
                    {
                        list.Add(ToPlain(t));
                    }
                    return list;
                case JTokenType.Integer:
                    object n = ((JValue)token).Value;
                    return n is long ? n : Convert.ToDouble(n);
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.String:
                    return token.Value<string>();
                default:
                    return token.ToString();
            }
        }
    }
}
