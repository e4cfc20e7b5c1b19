/*
 * Runs a dormant enemy that wakes when the player lands on it while jumping down, or when the
 * sword box hits it, and then attacks in timed rounds. It stops when the player leaves attackRange
 * or the awake timer runs out. A trigger sets timeCount to 3 and, from OnIdle, moves the state to
 * OnExcited; Idle then plays Pre_Attack, and IEChangeAction chains Up into Attack. IEAttackAction
 * ticks every 2.5 seconds while OnAttack. Down hands off to IEReturnToNormal, which waits out the
 * Dow animation and returns the state to OnIdle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy49 : Enemy
{
    [SerializeField]
    private float attackRange;

    /// <summary>
    /// Seconds of attack time left: each wake-up trigger resets it to 3, and each attack round
    /// takes 2.5 off.
    /// </summary>
    private float timeCount;
    private int damage;

    public State state;

    private void Start()
    {
        damage = 100;
        state = State.OnIdle;
        Idle();
    }

    private void Update()
    {
        // Draws attackRange as a red debug line extending to the right of the enemy.
        Vector3 enemy49Position = new Vector3(transform.position.x + attackRange, transform.position.y, transform.position.z);
        Debug.DrawLine(transform.position, enemy49Position, Color.red);
    }

    private void Idle()
    {
        if (state.Equals(State.OnIdle))
        {
            _animation.AnimationState.SetAnimation(1, "Idle_01", true);
        }
        else if (state.Equals(State.OnExcited))
        {
            _animation.AnimationState.SetAnimation(1, "Pre_Attack", true);
            StartCoroutine(IEChangeAction());
        }
    }

    private void Attack()
    {
        CommonAction("Attack_Loop", true, true, IEAttackAction(), State.OnAttack);
    }

    private void Down()
    {
        CommonAction("Dow", false, true, IEReturnToNormal(), State.OnNormal);
    }

    public void CommonAction(string animation, bool isRepeat, bool isCoroutine, IEnumerator coroutine, State onState)
    {
        // Re-entering the current state is ignored, so the animation is not restarted and the
        // passed coroutine is never started.
        if (state.Equals(onState)) return;
        _animation.AnimationState.SetAnimation(1, animation, isRepeat);
        state = onState;
        if (isCoroutine)
        {
            StartCoroutine(coroutine);
        }
    }

    new private void OnTriggerEnter2D(Collider2D collision)
    {
        if (PlayerController.Instance.playerState.Equals(PlayerActionState.JUMPINGDOWN))
        {
            timeCount = 3;

            // Returning here also skips base.OnTriggerEnter2D, but the reset above still applies,
            // so an enemy that is already awake gets its attack time refilled to 3.
            if (!state.Equals(State.OnIdle))
            {
                return;
            }

            state = State.OnExcited;
            Idle();
        }

        // If the jump-down block above has just woken the enemy, the state is no longer OnIdle and
        // a sword hit also returns early.
        if (collision.gameObject.name.Equals("R_Hand_Sword_Box"))
        {
            timeCount = 3;
            if (!state.Equals(State.OnIdle))
            {
                return;
            }

            state = State.OnExcited;
            Idle();
        }

        base.OnTriggerEnter2D(collision);
    }

    private IEnumerator IEChangeAction()
    {
        if (state.Equals(State.OnExcited))
        {
            // The state is read once on entry; both waits let Pre_Attack and then Up play to
            // completion before Attack.
            yield return new WaitForSeconds(_animation.skeleton.data.FindAnimation("Pre_Attack").duration);
            _animation.AnimationState.SetAnimation(1, "Up", false);
            yield return new WaitForSeconds(_animation.skeleton.data.FindAnimation("Up").duration);

            Attack();
        }
    }

    private IEnumerator IEAttackAction()
    {
        WaitForSeconds w = null;
        int count = 0;

        while (state.Equals(State.OnAttack))
        {
            // Starting from timeCount 3, round one logs and leaves 0.5, round two logs and leaves
            // -2, and the third check goes to Down. That gives two damage logs unless a new
            // trigger refills the timer.
            if (Vector2.Distance(PlayerController.Instance.transform.position, transform.position) < attackRange && timeCount > 0)
            {
                w = new WaitForSeconds(2.5f);
                if (count == 0)
                {
                    //* check player take Damage ครั้งแรก
                    Debug.Log("PLayer Take Damage");
                }
                else if (count == 1)
                {
                    //* check player take Damage ครั้งสอง
                    Debug.Log("PLayer Take Damage * 2");
                }
                else if (count >= 2)
                {
                    //* check player take Damage ครั้งสาม
                    Debug.Log("PLayer Take Damage * 3");
                }
                count++;
                timeCount -= 2.5f;
            }
            else if (timeCount < 0 || Vector2.Distance(PlayerController.Instance.transform.position, transform.position) > attackRange)
            {
                Down();
                count = 0;
                // Down ends the attack; a new wake-up starts its own loop.
                yield break;
            }
            yield return w;
        }
    }

    private IEnumerator IEReturnToNormal()
    {
        // Down set OnNormal, which keeps triggers from waking the enemy while Dow plays; only
        // after its duration does OnIdle return.
        yield return new WaitForSeconds(_animation.skeleton.data.FindAnimation("Dow").duration);
        state = State.OnIdle;
        Idle();
    }

    /* ------------------------------------------------------- */

    public enum State { None, OnIdle, OnHit, OnAttack, OnDown, OnDie, OnExcited, OnNormal }

}
