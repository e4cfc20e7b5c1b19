/*
 * Runs a patrolling enemy that switches to ranged or melee attacks when the player comes near.
 * WalkingAround starts IEWalking, which patrols between pointA and pointB and calls Attack once
 * the player is within attackRange. Attack clears the state to None, ending the walking loop, and
 * IEAttackAction takes over. That loop loops a melee animation inside meleeRange, fires Attack_01
 * with the stone placed toward the player between meleeRange and attackRange, and returns to
 * walking beyond attackRange. playerTransform is cached in Start, which Update and both loops rely
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy53 : Enemy
{
    [SerializeField]
    private float attackRange;
    [SerializeField]
    private float meleeRange;
    [SerializeField]
    private float detectRange;
    [SerializeField]
    private float walkingRange;
    [SerializeField]
    private Transform stone;

    private float pointA;
    private float pointB;
    [SerializeField]
    private float speedPower;
    private Transform playerTransform;

    public State state;

    private void Start()
    {
        playerTransform = PlayerController.Instance.transform;
        // The stone is shown only during ranged attack passes.
        stone.gameObject.SetActive(false);
        // Bounds are centered on the spawn x; spawn x 0 and walkingRange 8 give pointA 4 and
        // pointB -4.
        pointA = transform.position.x + walkingRange / 2;
        pointB = transform.position.x - walkingRange / 2;
        WalkingAround();
    }

    private void Update()
    {
        Debug.DrawLine(transform.position, playerTransform.position, Color.red);
        // The patrol span is drawn at y 0, not at the enemy's height.
        Debug.DrawLine(new Vector2(pointA, 0), new Vector2(pointB, 0), Color.black);
    }

    private void WalkingAround()
    {
        CommonAction("Move_01", true, true, IEWalking(pointA, pointB), State.OnWalk);
    }

    public void CommonAction(string animation, bool isRepeat, bool isCoroutine, IEnumerator coroutine, State onState)
    {
        if (state.Equals(onState)) return;
        _animation.AnimationState.SetAnimation(1, animation, isRepeat);
        state = onState;
        if (isCoroutine)
        {
            StartCoroutine(coroutine);
        }
    }

    private void Attack()
    {
        // None ends IEWalking at its next check, since that loop needs OnWalk, and None is one of
        // the states IEAttackAction runs under.
        state = State.None;
        StartCoroutine(IEAttackAction());
    }

    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        base.OnTriggerEnter2D(coll);
    }

    // SEPERATE 

    private IEnumerator IEWalking(float pointA, float pointB)
    {
        while (state.Equals(State.OnWalk))
        {
            Patrol(transform, speedPower, pointA, pointB);

            if (Vector2.Distance(transform.position, playerTransform.position) < attackRange)
            {
                Attack();
            }

            yield return null;
        }
    }

    public void Patrol(Transform enemyTransform, float speedPower, float pointA, float pointB)
    {
        enemyTransform.localScale = new Vector3(1f, 1f, 1f);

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

    public void Flip(float playerPosition, float enemyPosition, Transform transform)
    {
        if (playerPosition > enemyPosition)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (playerPosition < enemyPosition)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    private IEnumerator IEAttackAction()
    {
        WaitForSeconds w = null;
        // Clears any 180-degree patrol turn so that Flip's scale alone decides the facing.
        transform.eulerAngles = new Vector3(0, 0, 0);

        while (state.Equals(State.None) || state.Equals(State.OnAttack) || state.Equals(State.OnMelee))
        {
            // Hiding the stone at the start of each pass means a stone placed by a ranged pass
            // stays up only for that pass's wait.
            stone.gameObject.SetActive(false);

            // Distances exactly at meleeRange or attackRange match no branch and repeat the
            // current wait; the ranged branch is reachable only when meleeRange is below
            // attackRange.
            if (Vector2.Distance(transform.position, playerTransform.position) < meleeRange)
            {
                Flip(playerTransform.position.x, transform.position.x, transform);

                // CheckState
                if (!state.Equals(State.OnMelee))
                {
                    // A null wait on entering melee makes the loop recheck every frame while
                    // Attack_11 loops.
                    w = null;
                    state = State.OnMelee;
                    _animation.AnimationState.SetAnimation(1, "Attack_11", true);
                }
            }
            else if (Vector2.Distance(transform.position, playerTransform.position) > meleeRange && Vector2.Distance(transform.position, playerTransform.position) < attackRange)
            {
                Flip(playerTransform.position.x, transform.position.x, transform);
                _animation.AnimationState.SetAnimation(1, "Attack_01", false);
                stone.gameObject.SetActive(true);

                if (transform.position.x > playerTransform.position.x)
                {
                    // The stone lands attackRange away on the player's side, at the enemy's
                    // height; enemy x 5, player x 2 and attackRange 4 put it at x 1.
                    stone.position = new Vector2(transform.position.x - attackRange, transform.position.y);
                }
                else
                {
                    stone.position = new Vector2(transform.position.x + attackRange, transform.position.y);
                }

                // CheckState
                if (!state.Equals(State.OnAttack))
                {
                    // The 3-second wait is assigned only when entering OnAttack and then kept, so
                    // repeated ranged passes stay 3 seconds apart.
                    w = new WaitForSeconds(3f);
                    state = State.OnAttack;
                }
                Debug.DrawLine(transform.position, playerTransform.position, Color.red);
            }
            else if (Vector2.Distance(transform.position, playerTransform.position) > attackRange)
            {
                // WalkingAround sets OnWalk and starts a new IEWalking; that state ends this loop
                // after the yield.
                WalkingAround();
            }
            yield return w;
        }
    }

    /* ------------------------------------------------------- */

    public enum State { None, OnIdle, OnFollow, OnHit, OnAttack, OnMelee, OnDie, OnWalk }

}
