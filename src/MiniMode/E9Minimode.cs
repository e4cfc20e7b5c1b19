/*
 * Runs the MiniMode behaviour for an Enemy9 whose Start resets the enemy, primes and hides its HP
 * bar, and picks the first target: the player in MiniMode and the defend target otherwise. Each
 * frame, Update gates on state and ground and calls DoAction. DoAction attacks in attack range,
 * chases the player with Run_01 at FastSpeed while in sight, uses MoveToGrumpy(true) toward the
 * defend target, and falls back to GRUMMY_BEAR when the player leaves sight.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;

namespace MiniMode {
public class E9Minimode : Enemy9
{
    [SerializeField]
    [SpineAnimation ("")]
    private string _attackAnim;

    protected override IEnumerator Start ()
    {
        // Reset runs first, so the HP bar below is filled from the values Reset leaves in
        // _currentHp and _maxHP.
        Reset ();

        _hpBar.setCurrentHP (_currentHp, _maxHP);
        // The bar is filled and then hidden, so it holds correct values when something later shows
        // it.
        _hpBar.gameObject.SetActive (false);

        // Outside MiniMode the enemy starts out heading for the defend target.
        _targetType = GameManager.Instance.gameMode == GameMode.MiniMode ? SMTargetType.CHARACTER : SMTargetType.GRUMMY_BEAR;
        // Yielding null ends Start after one frame.
        yield return null;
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
        if (isDead || isTakingDamage || !isOnGround || isAttacking) {
            // Returns while attacking, so movement and Run_01 do not cut into the attack
            // animation.
            return;
        }
        FaceFollowTarget ();
        _animation.AnimationName = "Run_01";
        isMoving = true;

        // A flipped skeleton moves left, so a FastSpeed of 2 gives -2 units per second.
        transform.localPosition += Vector3.right * Time.deltaTime * (_animation.skeleton.flipX ? -FastSpeed : FastSpeed);
    }

    protected override IEnumerator DoMeleeAttack ()
    {
        // isAttacking stays true for 1.2 s (0.6 s attack plus 0.6 s Idle_01), which keeps DoAction
        // from starting another attack.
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
                // Nothing in this class switches the target back to CHARACTER after this.
                _targetType = SMTargetType.GRUMMY_BEAR;
            }
        }
    }
}
}
