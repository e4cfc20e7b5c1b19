using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pooling. Spawn hands out a recycled instance of the prefab (or a new copy), activated
/// and placed; with a parent the position and rotation are local. Recycle deactivates the object
/// and keeps it, where it is, for the next Spawn; an object that did not come from Spawn is
/// destroyed.
/// </summary>
public static class ObjectPoolExtensions
{
    static readonly Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();
    static readonly HashSet<GameObject> recycledObjects = new HashSet<GameObject>();

    public static void CreatePool(this GameObject prefab, int initialPoolSize)
    {
        if (prefab == null) return;
        var list = GetPool(prefab);
        while (list.Count < initialPoolSize)
        {
            var obj = Object.Instantiate(prefab);
            obj.SetActive(false);
            list.Add(obj);
            recycledObjects.Add(obj);
        }
    }

    static List<GameObject> GetPool(GameObject prefab)
    {
        List<GameObject> list;
        if (!pooledObjects.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            pooledObjects[prefab] = list;
        }
        return list;
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
    {
        var list = GetPool(prefab);
        GameObject obj = null;
        // Destroyed instances (e.g. after a scene change) are dropped.
        while (obj == null && list.Count > 0)
        {
            obj = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            recycledObjects.Remove(obj);
        }
        if (obj == null) obj = Object.Instantiate(prefab);

        var trans = obj.transform;
        trans.SetParent(parent);
        // Last under its parent, as a new copy would be.
        trans.SetAsLastSibling();
        if (parent != null)
        {
            trans.localPosition = position;
            trans.localRotation = rotation;
        }
        else
        {
            trans.position = position;
            trans.rotation = rotation;
        }
        obj.SetActive(true);
        spawnedObjects[obj] = prefab;
        return obj;
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
    {
        return Spawn(prefab, parent, position, Quaternion.identity);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        return Spawn(prefab, null, position, Quaternion.identity);
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent)
    {
        return Spawn(prefab, parent, Vector3.zero, Quaternion.identity);
    }

    public static GameObject Spawn(this GameObject prefab)
    {
        return Spawn(prefab, null, Vector3.zero, Quaternion.identity);
    }

    public static T Spawn<T>(this T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component
    {
        return Spawn(prefab.gameObject, parent, position, rotation).GetComponent<T>();
    }

    public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
    {
        return Spawn(prefab, parent, position, Quaternion.identity);
    }

    public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
    {
        return Spawn(prefab, null, position, Quaternion.identity);
    }

    public static T Spawn<T>(this T prefab, Transform parent) where T : Component
    {
        return Spawn(prefab, parent, Vector3.zero, Quaternion.identity);
    }

    public static void Recycle(this GameObject obj)
    {
        if (obj == null) return;
        GameObject prefab;
        if (spawnedObjects.TryGetValue(obj, out prefab))
        {
            spawnedObjects.Remove(obj);
            obj.SetActive(false);
            // The parent is kept: callers recycle children while iterating over them.
            GetPool(prefab).Add(obj);
            recycledObjects.Add(obj);
        }
        else if (!recycledObjects.Contains(obj))
        {
            // Not from Spawn (an object recycled twice stays in the pool).
            Object.Destroy(obj);
        }
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        if (obj == null) return;
        Recycle(obj.gameObject);
    }
}
