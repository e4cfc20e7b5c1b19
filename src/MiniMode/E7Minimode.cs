/*
 * Runs the MiniMode behaviour for an Enemy7 that replaces the base Start with an empty coroutine.
 * Update gates on game state, animation, death, damage and ground, then DoAction chooses its
 * action. It melee-attacks the defend target or the player in attack range, chases the player at
 * FastSpeed with Run_02 while in sight, moves toward the defend target with MoveToGrumpy(true),
 * and drops back to GRUMMY_BEAR when the player leaves sight.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace MiniMode {
public class E7Minimode : Enemy7
{
    [SpineAnimation ("")]
    [SerializeField]
    private string _attackAnim;

    /// <summary>
    /// Because this override yields immediately and never calls base.Start, none of Enemy7's Start
    /// logic runs for this enemy.
    /// </summary>
    protected override IEnumerator Start ()
    {
        yield break;
    }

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

    protected override void DoMove ()
    {
        // Returns while attacking, so the enemy neither moves nor swaps in Run_02 during an
        // attack.
        if (isDead || isTakingDamage || !isOnGround || isAttacking) {
            return;
        }

        FaceFollowTarget ();
        _animation.AnimationName = "Run_02";
        isMoving = true;

        // Movement is in local space, leftward when the skeleton is flipped; for example, a
        // FastSpeed of 4 gives -4 units per second.
        transform.localPosition += Vector3.right * Time.deltaTime * (_animation.skeleton.flipX ? -FastSpeed : FastSpeed);
    }

    /// <summary>
    /// There is no FaceFollowTarget call here, so the attack uses the current facing. One cycle
    /// lasts 0.6 s of attack plus 0.6 s of Idle_01.
    /// </summary>
    protected override IEnumerator DoMeleeAttack ()
    {
        isAttacking = true;
        _animation.SetAnimation (_attackAnim, 1.0f, false, true);
        yield return new WaitForSeconds (0.6f);
        _animation.SetAnimation ("Idle_01", 1.0f, true, false);
        yield return new WaitForSeconds (0.6f);
        isAttacking = false;
    }

    private void DoAction ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround) {
            return;
        }

        if (_targetType.Equals (SMTargetType.GRUMMY_BEAR)) {
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;

            if (IsTargetInAttackSight) {
                if (!isAttacking) {
                    StartCoroutine (DoMeleeAttack ());
                }
            } else {
                // Outside attack range the enemy walks back toward the defend target.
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
                // Once switched, nothing in this class returns the enemy to chasing the player.
                _targetType = SMTargetType.GRUMMY_BEAR;
            }
        }
    }
}
}
