// Stand-in only (not a Unity type): plays Unity's player loop for the host and the tests. Holds the scene objects,
// sends the MonoBehaviour messages (found by reflection, private ones too, cached per type), runs coroutines,
// Invoke and delayed Destroy. Plain: one Update/FixedUpdate/LateUpdate per Step, no physics or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Plug-ins that advance with frames hook here; receives Time.deltaTime (scaled).
        public static event Action<float> Ticked;

        // Plug-ins that keep running work (DOTween's tweens) hook here; Reset clears it.
        internal static event Action Resetting;

        // While a scene builder runs, Awake/OnEnable wait until it returns (as Unity sets the fields of the scene's
        // objects before any Awake).
        internal static bool building;

        // Set by Application.Quit / Engine.Quit: the host stops stepping.
        public static bool quitRequested;

        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            SceneManager.StepAsync();
            var list = Behaviours();
            foreach (var b in list)
            {
                if (b.started || !Live(b)) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator e && Live(b)) StartCoroutine(b, e);
            }
            foreach (var b in list) if (b.started && Live(b)) Send(b, "FixedUpdate");
            foreach (var b in list) if (b.started && Live(b)) Send(b, "Update");
            AdvanceInvokes();
            AdvanceCoroutines();
            Ticked?.Invoke(Time.deltaTime);
            foreach (var b in list) if (b.started && Live(b)) Send(b, "LateUpdate");
            FlushDestroy();
            Input.EndFrame();
        }

        // Tests: destroy every object, clear PlayerPrefs (kept on a relaunch), time to 0.
        public static void Reset(bool keepPrefs = false)
        {
            foreach (var go in objects.ToArray()) if (go.tr.parentTr == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            Resetting?.Invoke();
            pendingDestroy.Clear();
            if (!keepPrefs) PlayerPrefs.DeleteAll();
            Time.Reset();
            Resources.cache.Clear();
            SceneManager.ResetState();
            quitRequested = false;
            building = false;
            Application.openedUrls.Clear();
            Input.EndFrame();
        }

        // Sends OnApplicationPause(paused) to the active behaviours.
        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours()) if (Live(b)) Send(b, "OnApplicationPause", paused);
        }

        // Sends OnApplicationQuit to the active behaviours.
        public static void Quit()
        {
            // Only OnApplicationQuit is sent, and the objects stay live. Unity goes on to shut
            // down after OnApplicationQuit, so its objects also get OnDisable and OnDestroy.
            quitRequested = true;
            foreach (var b in Behaviours()) if (Live(b)) Send(b, "OnApplicationQuit");
        }

        // A prefab asset for the host: not in the scene, gets no messages; Instantiate makes live copies.
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            var r = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c is MonoBehaviour m && m.awoken) r.Add(m);
            }
            return r;
        }

        internal static List<GameObject> SceneObjects()
        {
            var r = new List<GameObject>();
            foreach (var go in objects) if (!go.destroyed && !go.tr.root.go.isAsset) r.Add(go);
            return r;
        }

        // ---- messages ----
        internal static object Send(object target, string name, object arg = null)
        {
            var m = FindMessage(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return null;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (!messageCache.TryGetValue(type, out var byName)) messageCache[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out var found)) return found;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) { found = m; break; }
                    if (n == 1 && found == null) found = m;
                }
            }
            byName[name] = found;
            return found;
        }

        // Awake (once) then OnEnable, on a component whose object is active.
        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour) Send(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed && c.go.activeInHierarchy) SendEnable(b);
        }

        internal static void SendEnable(Behaviour b)
        {
            if (b.enableSent) return;
            b.enableSent = true;
            if (b is MonoBehaviour) Send(b, "OnEnable");
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            if (b is MonoBehaviour) Send(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (building) return;
            bool now = go.activeInHierarchy;
            if (now == was) return;
            if (now) Activate(go); else Deactivate(go);
        }

        // After a scene builder: Awake/OnEnable on every active object that has not had them.
        internal static void WakeAll()
        {
            foreach (var go in SceneObjects())
                if (go.tr.parentTr == null && go.activeInHierarchy) Activate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled) SendEnable(b);
            }
            foreach (var ch in go.tr.children.ToArray())
                if (ch.go.activeSelfFlag && go.activeInHierarchy) Activate(ch.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b) SendDisable(b);
                if (c is MonoBehaviour m) coroutines.RemoveAll(co => { if (!ReferenceEquals(co.owner, m)) return false; co.done = true; return true; });
            }
            foreach (var ch in go.tr.children.ToArray())
                if (ch.go.activeSelfFlag) Deactivate(ch.go);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        static void FlushDestroy()
        {
            var due = pendingDestroy.FindAll(p => p.Value <= Time.timeD + 1e-5);
            pendingDestroy.RemoveAll(p => p.Value <= Time.timeD + 1e-5);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    go.tr.parentTr?.children.Remove(go.tr);
                    DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is Behaviour b) SendDisable(b);
                    EndComponent(c);
                    c.go.components.Remove(c);
                    break;
                case ScriptableObject so:
                    Send(so, "OnDisable");
                    Send(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) EndComponent(c);
            go.destroyed = true;
            objects.Remove(go);
            foreach (var ch in go.tr.children.ToArray()) DestroyTree(ch.go);
        }

        static void EndComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.awoken) Send(m, "OnDestroy");
                coroutines.RemoveAll(co => { if (!ReferenceEquals(co.owner, m)) return false; co.done = true; return true; });
                invokes.RemoveAll(i => ReferenceEquals(i.owner, m));
            }
            c.destroyed = true;
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.timeD + time, repeat = repeat });
        }

        static void AdvanceInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.timeD + 1e-5) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                // If the owner has no method of that name, Send returns null and nothing is
                // logged. A repeating entry stays queued and keeps firing into nothing. Unity logs
                // an error when Invoke names a method it can't call.
                Send(i.owner, i.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Run(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            coroutines.RemoveAll(co => { if (!ReferenceEquals(co.owner, owner) || !match(co)) return false; co.done = true; return true; });
        }

        static void AdvanceCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == Time.frameCount) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (!Ready(co)) continue;
                Run(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds w: return Time.timeD + 1e-5 >= co.resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Run(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                var cur = top.Current;
                switch (cur)
                {
                    case WaitForSeconds w:
                        co.wait = w;
                        co.resumeAt = Time.timeD + w.seconds;
                        return;
                    case Coroutine c:
                        if (c.done) continue;
                        co.wait = c;
                        return;
                    case AsyncOperation op:
                        // As in Unity, the coroutine waits at least until the next frame.
                        co.wait = op;
                        return;
                    case IEnumerator e:
                        co.stack.Push(e);
                        continue;
                    default:
                        co.wait = cur;
                        return;
                }
            }
        }
    }
}
