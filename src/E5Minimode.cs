/*
 * Runs the MiniMode behaviour for an Enemy5: Update returns early unless the game is playing and
 * the enemy is alive, not being hit and grounded, then hands off to DoAction. While targeting
 * GRUMMY_BEAR, DoAction melee-attacks the map's DefendTarget in attack range and otherwise calls
 * MoveToGrumpy. While targeting the player, it attacks in attack range, chases at FastSpeed in
 * sight range, and drops back to GRUMMY_BEAR once the player leaves sight.
 */
using UnityEngine;

public class E5Minimode : Enemy5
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
            // A DoGlitching coroutine is started on every frame that _glitching stays set.
            StartCoroutine (DoGlitching ());
        }

        DoAction ();
    }

    protected override void DoMove ()
    {
        // Returns while attacking, so the attack animation is not replaced by Run_02 mid-swing.
        if (isDead || isTakingDamage || !isOnGround || isAttacking) {
            return;
        }

        FaceFollowTarget ();
        _animation.AnimationName = "Run_02";
        isMoving = true;

        // A flipped skeleton moves left at -FastSpeed; otherwise it moves right at FastSpeed.
        transform.localPosition += Vector3.right * Time.deltaTime * (_animation.skeleton.flipX ? -FastSpeed : FastSpeed);
    }

    private void DoAction ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround) {
            return;
        }

        if (_targetType.Equals (SMTargetType.GRUMMY_BEAR)) {
            // Ranges are scaled by 1.28, so a SightgRange of 5 becomes 6.4 world units.
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;

            if (IsTargetInAttackSight) {
                if (!isAttacking) {
                    StartCoroutine (DoMeleeAttack ());
                }
            } else {
                MoveToGrumpy (true);
            }
        } else {
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)PlayerController.Instance.transform.position) <= SightgRange * 1.28f;
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)PlayerController.Instance.transform.position) <= AttackSightgRange * 1.28f;

            if (IsTargetInSight) {
                if (IsTargetInAttackSight) {
                    if (!isAttacking) {
                        StartCoroutine (DoMeleeAttack ());
                    }
                } else {
                    DoMove ();
                }
            } else {
                // Nothing in this class sets the target back to CHARACTER once it switches here.
                _targetType = SMTargetType.GRUMMY_BEAR;
            }
        }
    }
}
