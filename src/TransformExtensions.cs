/*
 * Transform and GameObject helpers: a recursive search by tag, bulk activation, deactivation or
 * removal of direct children, and setting a Rigidbody2D's velocity or adding a force to reach a
 * target.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public static class TransformExtensions
{
    public static List<Transform> FindChildrenByTag(this Transform transform, params string[] tags)
    {
        var trans = new List<Transform>();
        // Depth-first: each child's matches are added before the parent's own check, so a matching
        // transform comes after all its matching descendants.
        foreach (var child in transform.Cast<Transform>().ToList())
        {
            trans.AddRange(child.FindChildrenByTag(tags));
        }

        if (tags.Any(tag => tag == transform.tag)) trans.Add(transform);

        return trans;
    }

    public static List<GameObject> FindChildrenByTag(this GameObject gameObject, params string[] tags)
    {
        return gameObject.transform.FindChildrenByTag(tags).Select(tran => tran.gameObject).Where(gameOb => gameOb != null).ToList();
    }

    public static Transform ActiveAllChilds(this Transform transform)
    {
        foreach (Transform child in transform)
            child.gameObject.SetActive(true);
        return transform;
    }

    public static Transform DisableChilds(this Transform transform)
    {
        foreach (Transform child in transform)
            child.gameObject.SetActive(false);

        return transform;
    }

    public static void ClearChilds(this Transform transform)
    {
        foreach (Transform child in transform)
            child.Recycle();
    }

    public static Transform ClearChilds(this Transform transform, bool intermadiate)
    {
        // Iterates over a copied list so that immediate destruction does not change the child
        // collection being enumerated.
        foreach (var child in transform.Cast<Transform>().ToList())
        {
            if (intermadiate) UnityEngine.Object.DestroyImmediate(child.gameObject);
            else child.Recycle();
        }
        return transform;
    }

    public static void Throw(this Transform transform, Transform target, float duration)
    {
        float distance = target.position.x - transform.position.x;
        float height = target.position.y - transform.position.y;

        // Uses projectile motion with 4.905, half of 9.81: tan(angle) = (height + 4.905·t²) /
        // distance makes the object reach the target after duration t. With distance 10, height 0
        // and t 1, the velocity comes out as (10, 4.905).
        float angle = Mathf.Atan((height + 4.905f * (duration * duration)) / distance);

        // Horizontal speed must be distance / duration, so the total speed is that divided by
        // cos(angle).
        float speed = distance / (Mathf.Cos(angle) * duration);

        float x = speed * Mathf.Cos(angle);
        float y = speed * Mathf.Sin(angle);

        transform.GetComponent<Rigidbody2D>().velocity = new Vector2(x, y);
    }

    public static void ThrowWithForce(this Transform transform, Transform target, float force)
    {
        // Pushes along the unit direction to the target, so the force's size does not depend on
        // distance.
        transform.GetComponent<Rigidbody2D>().AddForce((target.position - transform.position).normalized * force);
    }
}
