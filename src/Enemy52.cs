/*
 * Runs an ambush enemy that hangs kinematic at wallTransform and drops when the player comes
 * within detectRange horizontally. IEEnemyAction releases the rigidbody; the first collision while
 * OnIdle shrinks the enemy and starts IEWaitForEffect, which plays Up, restores the scale and
 * calls Follow. IEFollowAction chases until within attackRange, then Attack starts IEAttackAction,
 * which on each pass chooses between attacking, following and handing off to Walking. Patrol faces
 * the enemy by turning it 180 degrees on y, while the chase paths reset rotation and mirror
 * localScale through Flip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy52 : Enemy
{
    [SerializeField]
    private float detectRange;
    [SerializeField]
    private float attackRange;
    [SerializeField]
    private Transform wallTransform;

    [SerializeField]
    private float speedPower;

    [SerializeField]
    private float walkingRange;
    [SerializeField]
    private float speedWalking;

    private float pointA;
    private float pointB;

    public State state;

    private void Start()
    {
        // Patrol bounds come from the spawn x before the move to the wall; spawn x 10 and
        // walkingRange 6 give pointA 13 and pointB 7.
        pointA = transform.position.x + walkingRange / 2;
        pointB = transform.position.x - walkingRange / 2;
        transform.position = wallTransform.position;
        // Kinematic holds the body at the wall until IEEnemyAction releases it.
        _rigidbody.isKinematic = true;
        Idle();
    }

    private void Idle()
    {
        CommonAction("Idle_01", true, true, IEEnemyAction(), State.OnIdle);
    }

    private void Follow()
    {
        StartCoroutine(IEFollowAction());
    }

    private void Attack()
    {
        // Keeps a second IEAttackAction from starting while one is already running.
        if (state.Equals(State.OnAttack)) return;
        _animation.AnimationState.SetAnimation(1, "Attack_01", false);
        state = State.OnAttack;
        StartCoroutine(IEAttackAction());
    }

    private void Walking()
    {
        CommonAction("Move_01", true, true, IEWalking(pointA, pointB, speedWalking), State.OnWalk);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (state.Equals(State.OnIdle))
        {
            // Only the first collision while OnIdle counts: setting None blocks re-entry here and
            // also ends IEEnemyAction's loop.
            transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            state = State.None;
            StartCoroutine(IEWaitForEffect());
        }
    }

    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        base.OnTriggerEnter2D(coll);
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

    private void Flip(float playerPosition, float enemyPosition, Transform transform)
    {
        // Equal x positions leave the current scale unchanged.
        if (playerPosition > enemyPosition)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (playerPosition < enemyPosition)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    private Vector2 CommonFollow(string animation, bool isRepeat, Transform enemyTransform, Transform playerTransform, float speed, State onState)
    {
        Vector2 moveTowards = Vector2.MoveTowards(enemyTransform.position, playerTransform.position, speed * Time.deltaTime);
        Vector2 enemyTransformVector = new Vector2(moveTowards.x, enemyTransform.position.y);

        if (!state.Equals(onState))
        {
            _animation.AnimationState.SetAnimation(1, animation, isRepeat);
            state = onState;
        }
        return enemyTransformVector;
    }


    /* ------------------- Seperate ------------------------- */
    public void Patrol(Transform enemyTransform, float speedPower, float pointA, float pointB)
    {
        // Clears any mirroring left by Flip, so that during patrol only the y rotation sets the
        // facing.
        enemyTransform.localScale = new Vector3(1f, 1f, 1f);

        // Translate moves in local space, so once y is rotated to -180 the same rightward step
        // carries the enemy left. With bounds 13 and 7, it walks right past 13, turns, walks left
        // past 7 and turns back.
        enemyTransform.Translate(Vector2.right * speedPower * Time.deltaTime);

        if (enemyTransform.position.x > pointA)
        {
            enemyTransform.eulerAngles = new Vector3(0, -180, 0);
        }
        else if (enemyTransform.position.x < pointB)
        {
            enemyTransform.eulerAngles = new Vector3(0, 0, 0);
        }
    }



    private IEnumerator IEEnemyAction()
    {
        while (state.Equals(State.OnIdle))
        {
            // Only the horizontal gap is tested, so the wall's height above the player does not
            // delay the drop.
            if (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) < detectRange)
            {
                _rigidbody.isKinematic = false;
            }
            yield return null;
        }
    }

    private IEnumerator IEWaitForEffect()
    {
        yield return new WaitForSeconds(1.5f);
        _animation.AnimationState.SetAnimation(1, "Up", false);
        transform.localScale = new Vector3(1f, 1f, 1f);
        yield return new WaitForSeconds(_animation.skeleton.data.FindAnimation("Up").duration);

        Follow();
    }

    private IEnumerator IEAttackAction()
    {
        WaitForSeconds w = null;

        // The loop keeps running while OnWalk, alongside IEWalking, so it notices the player
        // coming back within detectRange; CommonFollow then sets OnFollow, which ends IEWalking.
        while (state.Equals(State.OnAttack) || state.Equals(State.OnFollow) || state.Equals(State.OnWalk))
        {
            if (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) < attackRange)
            {
                // In range, Attack_01 replays every 2 seconds; the follow branch waits one frame.
                w = new WaitForSeconds(2f);
                // Rotation is cleared before Flip so that a patrol's 180-degree turn and a
                // negative scale do not combine into the wrong facing.
                transform.eulerAngles = new Vector3(0, 0, 0);
                Flip(PlayerController.Instance.transform.position.x, transform.position.x, transform);
                _animation.AnimationState.SetAnimation(1, "Attack_01", false);
                state = State.OnAttack;
            }
            else if (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) > attackRange && Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) < detectRange)
            {
                w = null;
                transform.eulerAngles = new Vector3(0, 0, 0);
                Flip(PlayerController.Instance.transform.position.x, transform.position.x, transform);
                transform.position = CommonFollow("Move_02", true, transform, PlayerController.Instance.transform, speedPower, State.OnFollow);
            }
            else if (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) > detectRange && !state.Equals(State.OnWalk))
            {
                // The OnWalk check stops Walking from being called again on every pass while
                // patrolling.
                Walking();
            }

            yield return w;
        }
    }

    private IEnumerator IEFollowAction()
    {
        // Only the horizontal distance counts, so a height difference never prolongs the chase;
        // once within attackRange the loop exits and Attack begins.
        while (Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x) > attackRange)
        {
            transform.position = CommonFollow("Move_02", true, transform, PlayerController.Instance.transform, speedPower, State.OnFollow);
            Flip(PlayerController.Instance.transform.position.x, transform.position.x, transform);

            yield return null;
        }

        Attack();
    }



    private IEnumerator IEWaitForAction()
    {
        yield return new WaitForSeconds(5f);
    }

    private IEnumerator IEWalking(float pointA, float pointB, float speedWalking)
    {
        // Ends as soon as the state is no longer OnWalk, for example when CommonFollow switches it
        // to OnFollow.
        while (state.Equals(State.OnWalk))
        {
            Patrol(transform, speedWalking, pointA, pointB);
            yield return null;
        }
    }

    /* ------------------------------------------------------- */

    public enum State { None, OnIdle, OnFollow, OnHit, OnAttack, OnDie, OnWalk }

}
