/*
 * Holds a box collider that EnableCollision switches on; it switches itself off on colliding with
 * an Enemy-layer object that has no Enemy in its parents or whose Enemy is a MINIBOSS.
 */
using UnityEngine;

public class SwordPushCollision : MonoBehaviour
{
    private BoxCollider2D collider;

    // Use this for initialization
    void Start()
    {
        collider = GetComponent<BoxCollider2D>();
    }

    public void EnableCollision()
    {
        collider.enabled = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareLayer("Enemy"))
        {
            var enemy = collision.gameObject.GetComponentInParent<Enemy>();
            if (enemy == null || enemy.Type == EnemyType.MINIBOSS)
                collider.enabled = false;
        }
    }
}
