// Stand-in for UnityEngine.SceneManagement: scenes are not files; the host registers a builder per build index
// (Register) and loading a scene destroys the objects not kept by DontDestroyOnLoad, then calls that builder;
// Awake/OnEnable of the built objects come after the builder returns, so it can set their fields first.
// LoadSceneAsync completes over a few frame steps and waits for allowSceneActivation.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int index;
        internal string sceneName;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
    }

    public static partial class SceneManager
    {
        class Pending { public AsyncOperation op; public int index; public LoadSceneMode mode; }

        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<Pending> pending = new List<Pending>();
        static Scene active = new Scene { index = -1 };

        // Stand-in only: the host registers how to build each scene.
        public static void Register(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(sceneBuildIndex, out var s))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been registered");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var go in Engine.SceneObjects())
                    if (go.tr.parentTr == null && !go.dontDestroyOnLoad && !go.destroyed) Engine.DestroyNow(go);
            active = new Scene { index = sceneBuildIndex, sceneName = s.Key };
            Engine.building = true;
            try { s.Value?.Invoke(); }
            finally { Engine.building = false; }
            Engine.WakeAll();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been registered");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new Pending { op = op, index = sceneBuildIndex, mode = mode });
            return op;
        }

        static int IndexOf(string sceneName)
        {
            foreach (var s in scenes) if (s.Value.Key == sceneName) return s.Key;
            return -1;
        }

        // Each frame step: loading moves 0 -> 0.9, then the scene activates once allowed.
        internal static void StepAsync()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op.progressValue < 0.9f) { p.op.progressValue = Math.Min(0.9f, p.op.progressValue + 0.3f); continue; }
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                LoadScene(p.index, p.mode);
                p.op.Finish();
            }
        }

        internal static void ResetState()
        {
            pending.Clear();
            active = new Scene { index = -1 };
        }
    }
}
