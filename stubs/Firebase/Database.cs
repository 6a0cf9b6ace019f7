// Stand-in for Firebase Realtime Database: the values live in memory in a tree of dictionaries; reads, transactions and ChildAdded work on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Database
{
    public sealed class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
    }

    public sealed class DatabaseError
    {
        public string Message { get; private set; }
    }

    public sealed class ChildChangedEventArgs : EventArgs
    {
        internal ChildChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DatabaseError DatabaseError { get; private set; }

        public DataSnapshot Snapshot { get; private set; }
    }

    /// <summary>
    /// The database: one tree whose objects are Dictionary&lt;string, object&gt;, holding long,
    /// double, bool, string and lists; an empty object is no value.
    /// </summary>
    public sealed class FirebaseDatabase
    {
        private static FirebaseDatabase _defaultInstance;

        private readonly Dictionary<string, object> _root = new Dictionary<string, object>();
        private readonly Dictionary<string, EventHandler<ChildChangedEventArgs>> _childAdded = new Dictionary<string, EventHandler<ChildChangedEventArgs>>();

        /// <summary>
        /// FirebaseApp.DefaultInstance and its DatabaseUrl are never read: every caller shares this
        /// one in-process tree, whereas Firebase binds the default database to the default app's
        /// URL and keeps the data on the server.
        /// </summary>
        public static FirebaseDatabase DefaultInstance
        {
            get { return _defaultInstance ?? (_defaultInstance = new FirebaseDatabase()); }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(this, string.Join("/", Split(path)));
        }

        internal static string[] Split(string path)
        {
            return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string KeyOf(string path)
        {
            string[] parts = Split(path);
            return parts.Length == 0 ? null : parts[parts.Length - 1];
        }

        /// <summary>A copy of the value at path, or null.</summary>
        internal object Read(string path)
        {
            object node = _root;
            foreach (string part in Split(path))
            {
                Dictionary<string, object> dictionary = node as Dictionary<string, object>;
                if (dictionary == null || !dictionary.TryGetValue(part, out node))
                {
                    return null;
                }
            }
            return Normalize(node);
        }

        /// <summary>Stores value at path (null removes it) and tells ChildAdded listeners of new children.</summary>
        internal void Write(string path, object value)
        {
            Dictionary<string, HashSet<string>> before = _childAdded.Keys.ToDictionary(p => p, ChildKeys);

            string[] parts = Split(path);
            value = Normalize(value);
            if (parts.Length == 0)
            {
                _root.Clear();
                Dictionary<string, object> dictionary = value as Dictionary<string, object>;
                if (dictionary != null)
                {
                    foreach (KeyValuePair<string, object> pair in dictionary)
                    {
                        _root[pair.Key] = pair.Value;
                    }
                }
            }
            else
            {
                Dictionary<string, object> parent = _root;
                for (int i = 0; i < parts.Length - 1; ++i)
                {
                    object child;
                    if (!parent.TryGetValue(parts[i], out child) || !(child is Dictionary<string, object>))
                    {
                        if (value == null)
                        {
                            return;
                        }
                        child = new Dictionary<string, object>();
                        parent[parts[i]] = child;
                    }
                    parent = (Dictionary<string, object>)child;
                }
                if (value == null)
                {
                    parent.Remove(parts[parts.Length - 1]);
                }
                else
                {
                    parent[parts[parts.Length - 1]] = value;
                }
                Prune(_root);
            }

            foreach (KeyValuePair<string, HashSet<string>> watched in before)
            {
                foreach (string key in ChildKeys(watched.Key))
                {
                    if (!watched.Value.Contains(key))
                    {
                        RaiseChildAdded(watched.Key, key);
                    }
                }
            }
        }

        /// <summary>
        /// Handlers run inside this add call, and later inside Write on the writer's own call
        /// stack; Firebase instead delivers child events asynchronously, after the subscription or
        /// the write has returned.
        /// </summary>
        internal void AddChildAdded(string path, EventHandler<ChildChangedEventArgs> handler)
        {
            EventHandler<ChildChangedEventArgs> handlers;
            _childAdded.TryGetValue(path, out handlers);
            _childAdded[path] = handlers + handler;

            // As in Firebase, a new listener first hears of every child already there.
            foreach (string key in ChildKeys(path))
            {
                handler(this, new ChildChangedEventArgs(new DataSnapshot(key, Read(path + "/" + key))));
            }
        }

        internal void RemoveChildAdded(string path, EventHandler<ChildChangedEventArgs> handler)
        {
            EventHandler<ChildChangedEventArgs> handlers;
            if (_childAdded.TryGetValue(path, out handlers))
            {
                handlers -= handler;
                if (handlers == null)
                {
                    _childAdded.Remove(path);
                }
                else
                {
                    _childAdded[path] = handlers;
                }
            }
        }

        private void RaiseChildAdded(string path, string key)
        {
            EventHandler<ChildChangedEventArgs> handlers;
            if (_childAdded.TryGetValue(path, out handlers))
            {
                handlers(this, new ChildChangedEventArgs(new DataSnapshot(key, Read(path + "/" + key))));
            }
        }

        private HashSet<string> ChildKeys(string path)
        {
            Dictionary<string, object> dictionary = Read(path) as Dictionary<string, object>;
            return dictionary == null ? new HashSet<string>() : new HashSet<string>(dictionary.Keys);
        }

        /// <summary>Removes emptied objects, as Firebase keeps no empty nodes.</summary>
        private static bool Prune(Dictionary<string, object> dictionary)
        {
            foreach (string key in dictionary.Keys.ToList())
            {
                Dictionary<string, object> child = dictionary[key] as Dictionary<string, object>;
                if (child != null && Prune(child))
                {
                    dictionary.Remove(key);
                }
            }
            return dictionary.Count == 0;
        }

        /// <summary>
        /// A deep copy in the database's own form: objects as Dictionary&lt;string, object&gt;
        /// (empty ones as null), lists as List&lt;object&gt;, whole numbers as long, others as double.
        /// </summary>
        internal static object Normalize(object value)
        {
            if (value == null || value is string || value is bool || value is long || value is double)
            {
                return value;
            }
            if (value is int || value is short || value is byte || value is uint || value is sbyte || value is ushort)
            {
                return Convert.ToInt64(value);
            }
            if (value is float || value is decimal)
            {
                return Convert.ToDouble(value);
            }
            IDictionary map = value as IDictionary;
            if (map != null)
            {
                Dictionary<string, object> copy = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in map)
                {
                    object child = Normalize(entry.Value);
                    if (child != null)
                    {
                        copy[Convert.ToString(entry.Key)] = child;
                    }
                }
                return copy.Count == 0 ? null : copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                List<object> copy = new List<object>();
                foreach (object item in list)
                {
                    copy.Add(Normalize(item));
                }
                return copy.Count == 0 ? null : copy;
            }
            return value.ToString();
        }
    }

    public class Query
    {
        internal Query(FirebaseDatabase database, string path)
        {
            Database = database;
            Path = path;
        }

        internal FirebaseDatabase Database { get; private set; }

        internal string Path { get; private set; }

        public event EventHandler<ChildChangedEventArgs> ChildAdded
        {
            add { Database.AddChildAdded(Path, value); }
            remove { Database.RemoveChildAdded(Path, value); }
        }

        public FirebaseTask<DataSnapshot> GetValueAsync()
        {
            return FirebaseTask<DataSnapshot>.Completed(new DataSnapshot(FirebaseDatabase.KeyOf(Path), Database.Read(Path)));
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string path) : base(database, path) { }

        public string Key { get { return FirebaseDatabase.KeyOf(Path); } }

        /// <summary>
        /// Runs the handler once on the stored value; Success stores the new value and answers its
        /// snapshot, Abort answers a faulted task as Firebase does.
        /// </summary>
        public FirebaseTask<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            MutableData data = new MutableData(Database.Read(Path));
            // Firebase may call the handler again, and may first pass it a null or cached value
            // before retrying against the server's data; here this single call is final.
            TransactionResult result = transaction(data);
            if (!result.IsSuccess)
            {
                return FirebaseTask<DataSnapshot>.Faulted(new DatabaseException("The transaction was aborted."));
            }
            Database.Write(Path, result.Data.Value);
            return FirebaseTask<DataSnapshot>.Completed(new DataSnapshot(Key, Database.Read(Path)));
        }
    }

    public sealed class DataSnapshot
    {
        private readonly object _value;

        internal DataSnapshot(string key, object value)
        {
            Key = key;
            _value = value;
        }

        public string Key { get; private set; }

        public object Value { get { return FirebaseDatabase.Normalize(_value); } }

        public bool Exists { get { return _value != null; } }

        public DataSnapshot Child(string path)
        {
            object node = _value;
            foreach (string part in FirebaseDatabase.Split(path))
            {
                Dictionary<string, object> dictionary = node as Dictionary<string, object>;
                if (dictionary == null || !dictionary.TryGetValue(part, out node))
                {
                    node = null;
                    break;
                }
            }
            return new DataSnapshot(FirebaseDatabase.KeyOf(path), node);
        }
    }

    public sealed class MutableData
    {
        internal MutableData(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public sealed class TransactionResult
    {
        private TransactionResult() { }

        internal bool IsSuccess { get; private set; }

        internal MutableData Data { get; private set; }

        public static TransactionResult Success(MutableData resultData)
        {
            return new TransactionResult { IsSuccess = true, Data = resultData };
        }

        public static TransactionResult Abort()
        {
            return new TransactionResult();
        }
    }
}
