using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// Reaches a service component: the one in the scene, or a new one on its own object kept
    /// across scenes.
    /// </summary>
    public static class MonoService<T> where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        Object.DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
