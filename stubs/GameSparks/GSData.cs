// Stand-in for the GameSparks SDK: GSData (a JSON object as a dictionary), GSRequestData and GSEnumerable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    /// <summary>
    /// A JSON object held as a dictionary; nested objects are dictionaries, arrays are lists.
    /// </summary>
    public class GSData
    {
        private readonly IDictionary<string, object> _data;

        public GSData() : this(new Dictionary<string, object>()) { }

        public GSData(IDictionary<string, object> data)
        {
            _data = data ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> BaseData { get { return _data; } }

        public string JSON { get { return JsonConvert.SerializeObject(_data); } }

        public string GetString(string name)
        {
            object value;
            if (!_data.TryGetValue(name, out value) || value == null)
            {
                return null;
            }
            return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public GSData GetGSData(string name)
        {
            object value;
            _data.TryGetValue(name, out value);
            return ToGSData(value);
        }

        /// <summary>
        /// The list under name; a missing key answers an empty list, since the stand-in server
        /// carries no data of its own and "nothing" is the plain answer.
        /// </summary>
        public List<GSData> GetGSDataList(string name)
        {
            List<GSData> list = new List<GSData>();
            object value;
            if (_data.TryGetValue(name, out value) && value is IList)
            {
                foreach (object item in (IList)value)
                {
                    list.Add(ToGSData(item));
                }
            }
            return list;
        }

        internal static GSData ToGSData(object value)
        {
            if (value is GSData)
            {
                return (GSData)value;
            }
            IDictionary<string, object> dictionary = value as IDictionary<string, object>;
            return dictionary == null ? null : new GSData(dictionary);
        }

        /// <summary>
        /// Turns parsed JSON into dictionaries, lists and plain values.
        /// </summary>
        internal static object FromToken(JToken token)
        {
            JObject obj = token as JObject;
            if (obj != null)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (JProperty property in obj.Properties())
                {
                    dictionary[property.Name] = FromToken(property.Value);
                }
                return dictionary;
            }
            JArray array = token as JArray;
            if (array != null)
            {
                List<object> list = new List<object>();
                foreach (JToken item in array)
                {
                    list.Add(FromToken(item));
                }
                return list;
            }
            return ((JValue)token).Value;
        }
    }

    /// <summary>
    /// Data for a request, here only built from a JSON object text.
    /// </summary>
    public class GSRequestData : GSData
    {
        public GSRequestData() { }

        public GSRequestData(string json)
            : base((IDictionary<string, object>)FromToken(JObject.Parse(json))) { }
    }

    /// <summary>
    /// A typed view over a list in a response.
    /// </summary>
    public class GSEnumerable<T> : IEnumerable<T>
    {
        private readonly List<GSData> _items;
        private readonly Func<GSData, T> _make;

        public GSEnumerable(List<GSData> items, Func<GSData, T> make)
        {
            _items = items;
            _make = make;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (GSData item in _items)
            {
                yield return _make(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
