/*
 * Drives a ground enemy that idles, walks horizontally toward the player inside detectRange and
 * attacks inside attackRange. Idle starts IEActionListener, a single coroutine that polls the
 * distance and switches between Follow, Attack and idling while the state is OnIdle, OnFollow or
 * OnAttack. LateUpdate keeps the enemy facing the player unless it is OnDie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy51 : Enemy
{
    [SerializeField]
    private float detectRange;
    [SerializeField]
    private float attackRange;
    [SerializeField]
    private float speedPower;

    public State state;

    /// <summary>
    /// Compared against the Spine event's Data.Name in HandleEvent.
    /// </summary>
    private const string eventName = "Attack";

    private void Start()
    {
        HandleEvent();
        Idle();
    }

    private void LateUpdate()
    {
        if (state.Equals(State.OnDie))
        {
            return;
        }
        FaceFollowPlayer();
    }

    private void Idle()
    {
        CommonAction("Idle_01", true, true, IEActionListener(), State.OnIdle);
    }

    private void Follow()
    {
        transform.position = CommonFollow("Move_01", true, transform, PlayerController.Instance.transform, speedPower, State.OnFollow);
    }

    private void Hit()
    {
        CommonAction("Hit", false, false, null, State.OnHit);
    }

    private void Attack()
    {
        // Clearing to None first gets past CommonAction's same-state guard, so Attack_01 replays
        // on every in-range listener pass, even while already OnAttack.
        state = State.None;
        CommonAction("Attack_01", false, false, null, State.OnAttack);
    }

    private void Dead()
    {
        CommonAction("Dead_01", false, false, null, State.OnDie);
    }

    new private void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    private void CommonAction(string animation, bool isRepeat, bool isCoroutine, IEnumerator coroutine, State onState)
    {
        if (state.Equals(onState)) return;
        _animation.AnimationState.SetAnimation(1, animation, isRepeat);
        state = onState;
        if (isCoroutine)
        {
            StartCoroutine(coroutine);
        }
    }

    private Vector2 CommonFollow(string animation, bool isRepeat, Transform enemyTransform, Transform playerTransform, float speed, State onState)
    {
        // Example: enemy at (0,2), player at (3,0), speed 4 and deltaTime 0.5 give a step of 2
        // along the diagonal, reaching about (1.66,0.89). The y is dropped, so (1.66,2) is
        // returned and horizontal progress falls short of speed times deltaTime when heights
        // differ. Assigned to transform.position, the Vector2 gives z 0.
        Vector2 moveTowards = Vector2.MoveTowards(enemyTransform.position, playerTransform.position, speed * Time.deltaTime);
        Vector2 enemyTransformVector = new Vector2(moveTowards.x, enemyTransform.position.y);

        if (!state.Equals(onState))
        {
            _animation.AnimationState.SetAnimation(1, animation, isRepeat);
            state = onState;
        }
        return enemyTransformVector;
    }

    private IEnumerator IEActionListener()
    {
        WaitForSeconds w = null;
        // OnHit and OnDie are outside this condition, so switching to either ends the listener at
        // its next check.
        while (state.Equals(State.OnIdle) || state.Equals(State.OnFollow) || state.Equals(State.OnAttack))
        {
            // A distance exactly equal to either range matches no branch, and the loop waits w
            // again and rechecks.
            if (Vector2.Distance(PlayerController.Instance.transform.position, transform.position) < detectRange && Vector2.Distance(PlayerController.Instance.transform.position, transform.position) > attackRange)
            {
                w = null;
                Follow();
            }
            else if (Vector2.Distance(PlayerController.Instance.transform.position, transform.position) < attackRange)
            {
                Attack();
                // After an attack the listener sleeps 3 seconds, while following uses a null wait
                // and moves once per frame.
                w = new WaitForSeconds(3f);
            }
            else if (Vector2.Distance(PlayerController.Instance.transform.position, transform.position) > detectRange && !state.Equals(State.OnIdle))
            {
                // Sets the idle animation directly rather than calling Idle, which would start a
                // second listener while this one is still running.
                _animation.AnimationState.SetAnimation(1, "Idle_01", true);
                state = State.OnIdle;
            }
            yield return w;
        }
    }

    private void HandleEvent()
    {
        _animation.AnimationState.Event += new Spine.AnimationState.TrackEntryEventDelegate((entry, e) => 
        {
            switch (e.Data.Name)
            {
                case eventName:
                    break;
            }
            return;
        });
    }

    /* ------------------------------------------------------- */

    public enum State { None, OnIdle, OnFollow, OnHit, OnAttack, OnDie }
}
