/*
 * Each frame until the linked sword is grounded, tests a small box at this position against the
 * ground mask and stops the sword on a Ground-layer collider not tagged SwordEffectSkill.
 */
using UnityEngine;

public class S16TileChecker : MonoBehaviour
{
    public S16EffectSword MoveEF;
    RaycastHit2D[] hits;

    private void Update()
    {
        if (MoveEF._isOnGround) return;

        // A zero direction and distance make the cast an overlap test at the current position.
        hits = Physics2D.BoxCastAll(transform.position, new Vector2(0.2f, 0.2f), 0, Vector2.zero, 0f, (int)GameManager.Instance._groundMask);

        foreach (var hit in hits)
        {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Ground") && hit.collider.gameObject.tag != "SwordEffectSkill")
            {
                MoveEF.StopMoving();
            }
        }
    }
}
