// Stand-in only: the copy behind Object.Instantiate. A GameObject is copied with its children and components;
// the game's serialized fields (public or [SerializeField]) are copied as Unity does (lists, arrays and
// [Serializable] classes as new copies, references into the copied hierarchy remapped to the copies),
// other fields keep the values a new instance gets. Stand-in components copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<Type> stopTypes = new HashSet<Type> {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object) };

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldStays, pos, rot, out var map);
                case Component c:
                    CloneGameObject(c.go, parent, worldStays, pos, rot, out var m);
                    return m[c];
                case ScriptableObject so:
                    var copy = ScriptableObject.Make(so.GetType());
                    CopyFields(so, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
                    copy.name = so.name + "(Clone)";
                    ScriptableObject.Enable(copy);
                    return copy;
                default:
                    var o = original.CloneShallow();
                    o.name = original.name + "(Clone)";
                    return o;
            }
        }

        static GameObject CloneGameObject(GameObject orig, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot,
            out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(orig, map, true);
            foreach (var pair in map)
                if (pair.Key is Component src && !(pair.Key.GetType() == typeof(Transform)))
                    CopyFields(src, pair.Value, map, 0);
            root.name = orig.name + "(Clone)";
            var t = root.tr;
            if (parent != null)
            {
                t.parentTr = parent;
                parent.children.Add(t);
            }
            if (pos.HasValue)
            {
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (parent == null || worldStays)
            {
                t.position = orig.tr.position;
                t.rotation = orig.tr.rotation;
            }
            root.isAsset = false;
            Engine.ActiveChanged(root, false);
            return root;
        }

        static GameObject CopyTree(GameObject o, Dictionary<Object, Object> map, bool isRoot)
        {
            var n = new GameObject(o.name, isRoot);
            n.activeSelfFlag = o.activeSelfFlag;
            n.tag = o.tag;
            n.layer = o.layer;
            if (o.tr is RectTransform) n.tr = n.tr.ReplaceWithRect();
            n.tr.CopyLocal(o.tr);
            map[o] = n;
            map[o.tr] = n.tr;
            foreach (var c in o.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = n;
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                n.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in o.tr.children)
            {
                var cc = CopyTree(ch.go, map, false);
                cc.tr.parentTr = n.tr;
                n.tr.children.Add(cc.tr);
            }
            return n;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !stopTypes.Contains(t); t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!all && !Serialized(f)) continue;
                    if (f.IsInitOnly && !all) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, all));
                }
            }
        }

        // Unity's rule: public or [SerializeField], not [NonSerialized], of a type Unity can serialize.
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array of arrays or a list of lists passes here, where Unity serializes neither.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            // Any struct passes here, even without [Serializable], which Unity requires of custom
            // structs.
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !SystemType(t);
        }

        static bool SystemType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t == typeof(Events.UnityEvent) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>))) return true;
            return false;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool all)
        {
            // A null field stays null in the copy, where Unity gives a serialized list, array or
            // [Serializable]-class field that was null a new empty value.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // Past ten levels deep a reference-type value is shared with the original here, where
            // Unity does not serialize past its depth limit of ten.
            if (t.IsValueType || t == typeof(string) || depth > 10) return v;
            // Listeners added at run time are not serialized: a copy's event starts empty.
            if (IsEvent(t)) return Activator.CreateInstance(t, true);
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, all), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in src) nl.Add(CopyValue(e, map, depth + 1, all));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !SystemType(t))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
