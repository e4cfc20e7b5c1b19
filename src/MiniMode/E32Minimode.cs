/*
 * Runs the MiniMode behaviour for a ranged Enemy32: Update gates on game state, animation, death,
 * damage and ground, then DoAction picks between a ranged attack and moving. It uses the map's
 * DefendTarget while targeting GRUMMY_BEAR and the player otherwise, and falls back to GRUMMY_BEAR
 * when the player leaves sight range.
 */
using UnityEngine;

namespace MiniMode {
public class E32Minimode : Enemy32
{
    protected override void Update ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage) {
            return;
        }

        isOnGround = CheckOnGround ();
        if (!isOnGround) {
            return;
        }

        if (!disableCheckFace) {
            isFaceGround = CheckFaceWall ();
        }

        if (_glitching) {
            StartCoroutine (DoGlitching ());
        }

        DoAction ();
    }

    private void DoAction ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround) {
            return;
        }

        if (_targetType.Equals (SMTargetType.GRUMMY_BEAR)) {
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;

            // When _wasAttacked is set, the ranged attack is skipped and the enemy keeps moving
            // even inside attack range.
            if (IsTargetInAttackSight && !_wasAttacked) {
                if (!isAttacking) {
                    StartCoroutine (DoRangeAttack ());
                }
            } else {
                // This branch calls DoMove rather than MoveToGrumpy.
                DoMove ();
            }
        } else {
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)PlayerController.Instance.transform.position) <= SightgRange * 1.28f;
            // For example, an AttackSightgRange of 3 means the player must be within 3 × 1.28 =
            // 3.84 units.
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)PlayerController.Instance.transform.position) <= AttackSightgRange * 1.28f;

            if (IsTargetInSight) {
                if (IsTargetInAttackSight && !_wasAttacked) {
                    if (!isAttacking) {
                        StartCoroutine (DoRangeAttack ());
                    }
                } else {
                    DoMove ();
                }
            } else {
                // Losing sight of the player turns the enemy toward the defend target for good
                // within this class.
                _targetType = SMTargetType.GRUMMY_BEAR;
            }
        }
    }
}
}
