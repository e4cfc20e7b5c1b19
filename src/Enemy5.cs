/*
 * Melee enemy that idles until a target is in sight and then repeats a timed attack cycle. Update
 * skips everything, including base Update, while dead or taking damage. Otherwise it starts
 * DoMeleeAttack when isAttacking is false, and idles when nothing is in sight. isAttacking acts as
 * the lock: DoMeleeAttack sets it at the start and clears it after the attack and a following idle
 * pause.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Enemy5 : Enemy
{
    public GameObject AttackBox;
    private Coroutine _playAttackCoroutine;

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        if (isDead || isTakingDamage)
        {
            return;
        }

        base.Update();
        if (IsTargetInSight)
        {
            if (!isAttacking)
            {
                _attackRoutine = StartCoroutine(DoMeleeAttack());
            }
        }
        else
        {
            if (isAttacking)
            {
                return;
            }
            DoIdle();
        }
    }

    protected override void DoMove()
    {
        if (isDead || isTakingDamage || !isOnGround || isAttacking)
        {
            return;
        }

        FaceFollowTarget();
        _animation.AnimationName = "Run_02";
        isMoving = true;
        // Moves at FastSpeed in the direction the skeleton faces, leftward when flipped.
        transform.localPosition += Vector3.right * Time.deltaTime
                                                 * (_animation.skeleton.flipX ? -FastSpeed : FastSpeed);
    }

    /// <summary>
    /// One cycle is 0.6 s of attack animation plus 0.6 s of idle, so at least 1.2 s before the next
    /// attack can begin.
    /// </summary>
    protected override IEnumerator DoMeleeAttack()
    {
        yield return new WaitUntil(() => !IsFreezed);
        isAttacking = true;
        _animation.SetAnimation("Action_01", 1f, false, true);
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(0.6f);
        yield return new WaitUntil(() => !IsFreezed);
        _animation.SetAnimation("Idle_01", 1f, true, false);
        yield return new WaitForSeconds(0.6f);
        isAttacking = false;
    }

    protected void DoIdle()
    {
        _animation.SetAnimation("Idle_01", 1f, true, false);
    }
    
    protected virtual bool CheckPlayerInAttackSight(float distance = 3.0f)
    {
        if (!PlayerController.Instance) return false;

        // The comparison is strict, so a player exactly at the distance is out of range.
        return Vector3.Distance(transform.position, PlayerController.Instance.transform.position) < distance;
    }

    protected override void BackToDefaultAnimation()
    {
        if(isDead)
            return;
        _animation.SetAnimation("Idle_01", 1f, true, false);
        // A player at the same x or to the left makes it face left.
        _animation.skeleton.flipX =
            PlayerController.Instance.transform.position.x > transform.position.x
                ? false
                : true;
        // Clears the lock so the next Update can start a new attack.
        isAttacking = false;
    }

    IEnumerator endAttack(float duration)
    {
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(duration);
    }

    IEnumerator endIdle(float duration)
    {
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(duration);
        isAttacking = false;
    }

    #region Interactions
    
    protected override bool CheckFaceWall()
    {
        if (!GameManager.Instance)
        {
            return true;
        }
        
        // Casts from 0.3 above the pivot in the facing direction, for half the collider width plus
        // 1. With a width of 2, the ray is 2 units long.
        _hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y + 0.3f),
            !_animation.skeleton.flipX ? Vector2.right : Vector2.left, _collider.bounds.size.x / 2 + 1,
            GameManager.Instance._groundMask);
        // Only non-trigger hits count; a solid wall turns the enemy around.
        if (_hits.Any(hit => !hit.collider.isTrigger))
        {
            ChangeFaceDirection();
            return true;
        }

        return false;
    }
    
    #endregion
}
