// Stand-in for Firebase Realtime Database (namespace Firebase.Database), written from the game's calls.
// Plain: one in-memory JSON tree for the run, shared by every reference; tasks complete at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        internal static readonly object gate = new object();
        internal static JObject root = new JObject();
        static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();

        public static FirebaseDatabase DefaultInstance { get { return defaultInstance; } }

        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

        // Stand-in only, for tests: empties the tree.
        public static void Reset()
        {
            lock (gate) root = new JObject();
        }
    }

    public sealed class DatabaseReference
    {
        readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public string Key { get { return path.Length == 0 ? null : path[path.Length - 1]; } }

        public DatabaseReference Child(string pathString)
        {
            var parts = new List<string>(path);
            parts.AddRange(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            return new DatabaseReference(parts.ToArray());
        }

        public DoneTask<DataSnapshot> GetValueAsync()
        {
            lock (FirebaseDatabase.gate)
            {
                JToken node = FirebaseDatabase.root;
                foreach (var key in path)
                {
                    node = (node as JObject)?[key];
                    if (node == null) break;
                }
                return new DoneTask<DataSnapshot>(new DataSnapshot(Key, node == null ? null : node.DeepClone()));
            }
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            var value = JToken.Parse(jsonValue);
            lock (FirebaseDatabase.gate)
            {
                if (path.Length == 0)
                {
                    FirebaseDatabase.root = value as JObject ?? new JObject();
                    return Task.CompletedTask;
                }
                var node = FirebaseDatabase.root;
                for (int i = 0; i < path.Length - 1; i++)
                {
                    var next = node[path[i]] as JObject;
                    if (next == null) node[path[i]] = next = new JObject();
                    node = next;
                }
                node[path[path.Length - 1]] = value;
            }
            return Task.CompletedTask;
        }

        public Task RemoveValueAsync()
        {
            lock (FirebaseDatabase.gate)
            {
                if (path.Length == 0)
                {
                    FirebaseDatabase.root = new JObject();
                    return Task.CompletedTask;
                }
                JObject node = FirebaseDatabase.root;
                for (int i = 0; i < path.Length - 1 && node != null; i++)
                    node = node[path[i]] as JObject;
                if (node != null) node.Remove(path[path.Length - 1]);
            }
            return Task.CompletedTask;
        }
    }

    public sealed class DataSnapshot
    {
        readonly JToken token;

        internal DataSnapshot(string key, JToken token)
        {
            Key = key;
            // As in Firebase, a node without data (null or an empty object) holds no value.
            bool empty = token == null || token.Type == JTokenType.Null || (token is JObject o && o.Count == 0);
            this.token = empty ? null : token;
        }

        public string Key { get; private set; }

        // Objects come back as dictionaries, arrays as lists, numbers as long or double.
        public object Value { get { return token == null ? null : ToValue(token); } }

        public string GetRawJsonValue()
        {
            return token == null ? null : token.ToString(Formatting.None);
        }

        static object ToValue(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in (JObject)t) dict[p.Key] = ToValue(p.Value);
                    return dict;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var e in (JArray)t) list.Add(ToValue(e));
                    return list;
                case JTokenType.Integer: return t.Value<long>();
                case JTokenType.Float: return t.Value<double>();
                case JTokenType.Boolean: return t.Value<bool>();
                case JTokenType.Null: return null;
                default: return t.ToString();
            }
        }
    }
}
