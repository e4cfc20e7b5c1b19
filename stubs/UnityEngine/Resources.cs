// Stand-in for UnityEngine.Resources: a ScriptableObject is made and filled from
// <AppContext.BaseDirectory>/Resources/<path>.json (JsonUtility rules; missing file -> null); any other asset
// (prefab, sprite, sound, texture...) comes back as a blank placeholder named after the path. Loads are cached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // Stand-in only: the host supplies a real asset (e.g. a prefab made with Engine.Prefab) for a path.
        public static void Register(string path, Object asset) { cache[path] = asset; }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (cache.TryGetValue(path, out var hit) && hit && type.IsInstanceOfType(hit)) return hit;
            string name = Path.GetFileName(path);
            Object r;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file) || type.IsAbstract) return null;
                var so = ScriptableObject.Make(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = name;
                ScriptableObject.Enable(so);
                r = so;
            }
            else if (type == typeof(GameObject) || type == typeof(Object)) r = Engine.Prefab(name);
            else if (typeof(Component).IsAssignableFrom(type)) r = Engine.Prefab(name).AddComponent(type);
            else if (type.IsAbstract) return null;
            else
            {
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    r = (Object)Activator.CreateInstance(type, true);
                else
                {
                    r = (Object)RuntimeHelpers.GetUninitializedObject(type);
                    r.NewId();
                }
                r.name = name;
            }
            cache[path] = r;
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
