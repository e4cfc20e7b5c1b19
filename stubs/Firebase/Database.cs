// Stand-in for Firebase Realtime Database (namespace Firebase.Database), written from the game's calls.
// Plain: one in-memory JSON tree per database address for the run; tasks complete at once. The app's
// database is the first address the game sets; what was written before any address was set is in it.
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
        static readonly Dictionary<string, JObject> roots = new Dictionary<string, JObject>();
        static string appUrl;
        internal static string currentUrl;
        readonly string url;

        FirebaseDatabase(string url)
        {
            this.url = url;
        }

        public static FirebaseDatabase DefaultInstance { get { return new FirebaseDatabase(currentUrl); } }

        public static FirebaseDatabase GetInstance(string url) { return new FirebaseDatabase(url); }

        public DatabaseReference RootReference { get { return new DatabaseReference(url ?? appUrl ?? "", new string[0]); } }

        internal static void SetUrl(string url)
        {
            lock (gate)
            {
                JObject early;
                if (appUrl == null && roots.TryGetValue("", out early) && !roots.ContainsKey(url))
                {
                    roots.Remove("");
                    roots[url] = early;
                }
                if (appUrl == null) appUrl = url;
                currentUrl = url;
            }
        }

        internal static JObject Root(string db)
        {
            JObject r;
            if (db == "" && appUrl != null) db = appUrl;
            if (!roots.TryGetValue(db, out r)) roots[db] = r = new JObject();
            return r;
        }

        internal static void SetRoot(string db, JObject value)
        {
            roots[db == "" && appUrl != null ? appUrl : db] = value;
        }

        // Stand-in only, for tests: empties every tree.
        public static void Reset()
        {
            lock (gate)
            {
                roots.Clear();
                appUrl = currentUrl = null;
            }
        }
    }

    public sealed class DatabaseReference
    {
        readonly string db;
        readonly string[] path;

        internal DatabaseReference(string db, string[] path)
        {
            this.db = db;
            this.path = path;
        }

        public string Key { get { return path.Length == 0 ? null : path[path.Length - 1]; } }

        public DatabaseReference Child(string pathString)
        {
            var parts = new List<string>(path);
            // Segments are taken as given: Firebase throws on a key containing '.', '#', '$', '['
            // or ']', but here such keys are stored.
            parts.AddRange(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            return new DatabaseReference(db, parts.ToArray());
        }

        public DoneTask<DataSnapshot> GetValueAsync()
        {
            lock (FirebaseDatabase.gate)
            {
                JToken node = FirebaseDatabase.Root(db);
                foreach (var key in path)
                {
                    node = (node as JObject)?[key];
                    if (node == null) break;
                }
                return new DoneTask<DataSnapshot>(new DataSnapshot(node == null ? null : node.DeepClone()));
            }
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            var value = JToken.Parse(jsonValue);
            lock (FirebaseDatabase.gate)
            {
                if (path.Length == 0)
                {
                    FirebaseDatabase.SetRoot(db, value as JObject ?? new JObject());
                    return Task.CompletedTask;
                }
                var node = FirebaseDatabase.Root(db);
                for (int i = 0; i < path.Length - 1; i++)
                {
                    var next = node[path[i]] as JObject;
                    if (next == null) node[path[i]] = next = new JObject();
                    node = next;
                }
                // A JSON null or an empty object is stored as a node here. Firebase deletes the
                // node instead, along with any parent left empty. So here such a key can still
                // appear as null or as an empty dictionary in a parent's Value.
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
                    FirebaseDatabase.SetRoot(db, new JObject());
                    return Task.CompletedTask;
                }
                JObject node = FirebaseDatabase.Root(db);
                for (int i = 0; i < path.Length - 1 && node != null; i++)
                    node = node[path[i]] as JObject;
                // Parents left without children stay here as empty objects, whereas Firebase
                // deletes them too.
                if (node != null) node.Remove(path[path.Length - 1]);
            }
            return Task.CompletedTask;
        }
    }

    public sealed class DataSnapshot
    {
        readonly JToken token;

        internal DataSnapshot(JToken token)
        {
            // As in Firebase, a node without data (null or an empty object) holds no value.
            bool empty = token == null || token.Type == JTokenType.Null || (token is JObject o && o.Count == 0);
            this.token = empty ? null : token;
        }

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
