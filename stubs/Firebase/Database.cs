// Stand-in for Firebase Realtime Database (in-memory, not the real SDK): one tree per process.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        private static readonly FirebaseDatabase instance = new FirebaseDatabase();

        private FirebaseDatabase()
        {
            Root = new Dictionary<string, object>();
            Sync = new object();
            RootReference = new DatabaseReference(this, new string[0]);
        }

        public static FirebaseDatabase DefaultInstance
        {
            get { return instance; }
        }

        public DatabaseReference RootReference { get; }

        internal Dictionary<string, object> Root { get; }

        internal object Sync { get; }
    }

    public class Query
    {
        internal Query(FirebaseDatabase database, string[] path, string orderKey)
        {
            Database = database;
            Path = path;
            OrderKey = orderKey;
        }

        internal FirebaseDatabase Database { get; }

        internal string[] Path { get; }

        internal string OrderKey { get; }

        /// <summary>
        /// The returned task is already complete, because it reads this process's in-memory tree
        /// under the lock; the real SDK's task completes later, once the data has arrived.
        /// </summary>
        public Task<DataSnapshot> GetValueAsync()
        {
            lock (Database.Sync)
            {
                object node = Tree.Find(Database.Root, Path);
                return Task.FromResult(new DataSnapshot(Tree.Copy(node), OrderKey));
            }
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string[] path)
            : base(database, path, null)
        {
        }

        /// <summary>
        /// Splits only on slashes and accepts keys that contain '.', '#', '$', '[' or ']', which
        /// the real Child rejects.
        /// </summary>
        public DatabaseReference Child(string path)
        {
            string[] more = Tree.Split(path);
            string[] joined = new string[Path.Length + more.Length];
            Path.CopyTo(joined, 0);
            more.CopyTo(joined, Path.Length);
            return new DatabaseReference(Database, joined);
        }

        public Query OrderByChild(string key)
        {
            Tree.Split(key); // rejects a null or empty key
            return new Query(Database, Path, key);
        }

        /// <summary>
        /// The task completes as soon as the value is written into the in-memory tree; the real
        /// task completes only when the server has accepted the write.
        /// </summary>
        public Task SetValueAsync(object value)
        {
            lock (Database.Sync)
            {
                Tree.Set(Database.Root, Path, Tree.Copy(value));
            }
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        private readonly object node;
        private readonly string orderKey;

        internal DataSnapshot(object node, string orderKey)
        {
            this.node = node;
            this.orderKey = orderKey;
        }

        public object Value
        {
            // Numbers come back with the type they were stored with, whereas the real snapshot
            // gives whole numbers as long and fractions as double.
            get { return Tree.Copy(node); }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = Tree.Split(path);
            return new DataSnapshot(Tree.Find(node, parts), null);
        }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                List<DataSnapshot> result = new List<DataSnapshot>();
                Dictionary<string, object> children = node as Dictionary<string, object>;
                if (children == null)
                {
                    return result;
                }
                List<string> keys = new List<string>(children.Keys);
                if (orderKey == null)
                {
                    // Keys are sorted in plain ordinal order here, while the real database puts
                    // keys that parse as 32-bit integers first, in numeric order, before the other
                    // keys.
                    keys.Sort(string.CompareOrdinal);
                }
                else
                {
                    string[] orderPath = Tree.Split(orderKey);
                    keys.Sort((a, b) =>
                    {
                        int order = Tree.Compare(Tree.Find(children[a], orderPath), Tree.Find(children[b], orderPath));
                        return order != 0 ? order : string.CompareOrdinal(a, b);
                    });
                }
                foreach (string key in keys)
                {
                    result.Add(new DataSnapshot(children[key], null));
                }
                return result;
            }
        }
    }

    // Nodes are Dictionary<string, object>; anything else is a leaf value.
    internal static class Tree
    {
        public static string[] Split(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                throw new ArgumentException("Path must not be empty.", nameof(path));
            }
            return parts;
        }

        public static object Find(object node, string[] path)
        {
            foreach (string part in path)
            {
                Dictionary<string, object> children = node as Dictionary<string, object>;
                if (children == null || !children.TryGetValue(part, out node))
                {
                    return null;
                }
            }
            return node;
        }

        public static void Set(Dictionary<string, object> root, string[] path, object value)
        {
            if (path.Length == 0)
            {
                // A leaf value written at the root leaves the tree empty here, where the real
                // database would store it as the root's value.
                root.Clear();
                Dictionary<string, object> replacement = value as Dictionary<string, object>;
                if (replacement != null)
                {
                    foreach (KeyValuePair<string, object> pair in replacement)
                    {
                        root[pair.Key] = pair.Value;
                    }
                }
                return;
            }

            List<Dictionary<string, object>> parents = new List<Dictionary<string, object>>();
            Dictionary<string, object> current = root;
            for (int i = 0; i < path.Length - 1; i++)
            {
                parents.Add(current);
                object next;
                Dictionary<string, object> child = current.TryGetValue(path[i], out next) ? next as Dictionary<string, object> : null;
                if (child == null)
                {
                    if (value == null)
                    {
                        return;
                    }
                    child = new Dictionary<string, object>();
                    current[path[i]] = child;
                }
                current = child;
            }

            string last = path[path.Length - 1];
            if (value != null)
            {
                current[last] = value;
                return;
            }

            current.Remove(last);
            for (int i = parents.Count - 1; i >= 0 && current.Count == 0; i--)
            {
                parents[i].Remove(path[i]);
                current = parents[i];
            }
        }

        // Deep copy of nodes; empty nodes count as no value.
        public static object Copy(object value)
        {
            IDictionary<string, object> source = value as IDictionary<string, object>;
            if (source == null)
            {
                return value;
            }
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in source)
            {
                object child = Copy(pair.Value);
                if (child != null)
                {
                    copy[pair.Key] = child;
                }
            }
            return copy.Count == 0 ? null : copy;
        }

        // Missing values first, then false, true, numbers, strings, nodes.
        public static int Compare(object a, object b)
        {
            int rank = Rank(a).CompareTo(Rank(b));
            if (rank != 0)
            {
                return rank;
            }
            if (a is bool)
            {
                return ((bool)a).CompareTo((bool)b);
            }
            if (Rank(a) == 2)
            {
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            }
            if (a is string)
            {
                return string.CompareOrdinal((string)a, (string)b);
            }
            return 0;
        }

        private static int Rank(object value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value is bool)
            {
                return 1;
            }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal)
            {
                return 2;
            }
            if (value is string)
            {
                return 3;
            }
            return 4;
        }
    }
}
