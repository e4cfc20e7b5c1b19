using UnityEngine;

/// <summary>
/// Base of scene singletons. Instance is set in Awake, or found in the scene when first asked
/// (a subclass may hide Awake).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null) instance = this as T;
    }
}
