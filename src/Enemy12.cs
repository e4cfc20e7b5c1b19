/*
 * Drives a ranged enemy that attacks only while the target is in sight and isTaunting is set, and
 * moves otherwise. Each attack plays its clip and keeps isAttacking set for 2.1 seconds in all. It
 * then clears canDoAttack and runs DoIdle, whose _forceIdle flag blocks both attacking and moving
 * for another 1.5 seconds. Taking damage clears _forceIdle, plays the hurt clip for its full
 * length and returns to the default animation.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy12 : Enemy
{
    private bool _forceIdle;
    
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

        // Both conditions must hold to attack; if either one fails, the enemy moves as soon as no
        // flag blocks it.
        if (IsTargetInSight && isTaunting)
        {
            if (!isAttacking && !isTakingDamage && !_forceIdle)
            {
                _attackRoutine = StartCoroutine(DoRangeAttack());
            }
        }
        else if (!isAttacking && !isTakingDamage && !_forceIdle)
        {
            DoMove();
        }
    }

    protected override IEnumerator DoRangeAttack()
    {
        // isAttacking is set before the clip starts, so Update starts no further coroutines
        // during this attack; a hit stops the attack.
        isAttacking = true;
        _animation.SetAnimation("Attack_01", 1f, false);
        yield return new WaitForSeconds(0.3f);
        
        isAttacking = true;

        yield return new WaitForSeconds(1.8f);
        
        canDoAttack = false;
        isAttacking = false;
        // Waiting on DoIdle keeps this coroutine running until the 1.5-second idle ends.
        yield return StartCoroutine(DoIdle());
    }

    private IEnumerator DoIdle( )
    {
        _forceIdle = true;
        _animation.SetAnimation("Idle_01", 1f, false);
        
        yield return new WaitForSeconds(1.5f);
        _forceIdle = false;
    }

    protected override IEnumerator GettingDamage()
    {
        StopCoroutine(DoIdle());
        _forceIdle = false;

        // E0 variants skip the hit reaction entirely; only the hurt state clears.
        if (id == EnemyTypeID.E0)
        {
            isTakingDamage = false;
            yield break;
        }
        
        TakeDamageAnimation();
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        isTakingDamage = false;
        isAttacking = false;
        BackToDefaultAnimation();
    }
}
