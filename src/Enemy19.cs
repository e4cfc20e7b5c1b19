/*
 * Moves an enemy until the target enters attack range. It then faces the player and runs a melee
 * coroutine that plays Attack_01, returns to Idle_01 and holds a 2.5 second cooldown before
 * isAttacking clears.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class Enemy19 : Enemy
{
    protected override void Awake()
    {
        base.Awake();
        startPos = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // While the target is seen but out of reach, DoMove runs even during an attack or a hit.
        if (IsTargetInSight)
        {
            _animation.skeleton.flipX = IsFacingLeft();
            if (IsTargetInAttackSight)
            {
                if (!isAttacking && !isTakingDamage)
                {
                    // The handle is kept in _attackRoutine, so other Enemy code can reach the
                    // running attack.
                    _attackRoutine = StartCoroutine(DoMeleeAttack());
                }
            }
            else
            {
                DoMove();
            }
        }
        else if (!isAttacking && !isTakingDamage)
        {
            DoMove();
        }
    }


    protected override IEnumerator DoMeleeAttack()
    {
        isAttacking = true;
        _animation.skeleton.flipX = PlayerController.Instance.transform.position.x < transform.position.x;
        //chuyen animation
        var attackTime = _animation.getCurrentAnimDuration();
        _animation.SetAnimation("Attack_01", 1, true);
        yield return new WaitForSeconds(attackTime);
        //trở về trạng thái idle
        _animation.SetAnimation("Idle_01", 1, true);
        // Cooldown before Update may start the next attack.
        yield return new WaitForSeconds(2.5f);
        isAttacking = false;
    }
}
