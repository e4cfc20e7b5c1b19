/*
 * Drives a melee enemy from its per-frame Update, which does nothing further while the enemy is
 * being hit. When the target is in attack range it starts a melee attack; otherwise it moves,
 * unless an attack or the after-attack pause is running. The attack coroutine sets isAttacking,
 * plays a half-second prepare clip and a one-second strike, then hands off to DoIdle. DoIdle's
 * _justAttack flag holds a 1.5-second pause before Update may attack or move again. A hit clears
 * both flags, waits out the hurt clip and then one more second before clearing isBusy and going
 * back to idle through BackToDefaultAnimation.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy11 : Enemy
{
    private bool _justAttack;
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
        
        if(isTakingDamage) return;

        if (IsTargetInSight)
        {
            if (IsTargetInAttackSight)
            {
                if (!isAttacking && !_justAttack)
                {
                    _attackRoutine = StartCoroutine(DoMeleeAttack());
                }
            }
            else if(!isAttacking && !_justAttack)
            {
                DoMove();
            }
        }
        else if(!isAttacking && !_justAttack)
        {
            DoMove();
        }
    }

    protected override IEnumerator DoMeleeAttack()
    {
        isAttacking = true;
        // Faces left when the enemy stands to the right of the player, so the strike points at the
        // player.
        _animation.skeleton.flipX = transform.position.x > PlayerController.Instance.transform.position.x;
        _animation.SetAnimation("Attack_Prepare", 0.5f, true);
        yield return new WaitForSeconds(0.5f);
        
        _animation.SetAnimation("Attack_01", 1, true);
        yield return new WaitForSeconds(1f);
        
        StartCoroutine(DoIdle());
    }

    protected IEnumerator DoIdle()
    {
        isAttacking = false;
        _justAttack = true;
        
        _animation.SetAnimation("Idle_01", 1f, true);
        
        yield return new WaitForSeconds(1.5f);
        _justAttack = false;

    }

    protected override IEnumerator GettingDamage()
    {
        isAttacking = false;
        _justAttack = false;
        
        TakeDamageAnimation();
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        isTakingDamage = false;

        yield return new WaitForSeconds(1f);

        isBusy = false;
        BackToDefaultAnimation();
    }

    protected override void TakeDamageAnimation()
    {
        StopCoroutine(DoIdle());
        base.TakeDamageAnimation();
    }

    protected override void BackToDefaultAnimation()
    {
        StartCoroutine(DoIdle());
    }
}
