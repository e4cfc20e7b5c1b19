/*
 * Runs the MiniMode behaviour for an Enemy4 with an inspector-chosen attack animation. Update also
 * computes isFaceAir, then DoAction melee-attacks the defend target or the player in attack range,
 * chases the player in sight, and otherwise heads to the defend target via MoveToGrumpy(false).
 * Its melee attack keeps isAttacking set for about 2.83 s, which blocks new attacks for that long.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace MiniMode {
public class E4Minimode : Enemy4
{
    [SerializeField]
    [SpineAnimation ("")]
    private string _attackAnim;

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
            // The edge check runs together with the wall check and is skipped when
            // disableCheckFace is set.
            isFaceAir = CheckFaceAir ();
        }

        if (_glitching) {
            StartCoroutine (DoGlitching ());
        }

        DoAction ();
    }

    protected void DoAction ()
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
                // This calls MoveToGrumpy with false, while the other enemies in this document
                // pass true.
                MoveToGrumpy (false);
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
                _targetType = SMTargetType.GRUMMY_BEAR;
            }
        }
    }

    protected override IEnumerator DoMeleeAttack ()
    {
        // The enemy turns toward its target before the swing starts.
        FaceFollowTarget ();
        isAttacking = true;
        _animation.SetAnimation (_attackAnim, 1.0f, false, true);
        // The attack animation gets 1.33 s and then Run_01 plays for 1.5 s, so isAttacking stays
        // true for 2.83 s in total.
        yield return new WaitForSeconds (1.33f);
        _animation.SetAnimation ("Run_01", 1.0f, true, false);
        yield return new WaitForSeconds (1.5f);
        isAttacking = false;
    }
}
}
