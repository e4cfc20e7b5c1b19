/*
 * Hole-dwelling enemy driven by its own state field. It teleports to a point one unit below holeA
 * or holeB depending on where the player stands. It jumps out when the player passes holeB, or
 * when a rigidbody named Character touches it. Two coroutines share state: IEEnemyRandomPosition
 * loops only while state is OnIn, OnHole1 or OnHole2, and IEFollowAction only while OnJump,
 * OnFollow, OnAttack or OnHit. Jump's state change therefore hands control from one to the other.
 * After jumping it chases along x, attacks within attackRange, and shrinks then destroys both
 * holes.
 */
using System.Collections;
using UnityEngine;

public class Enemy48 : Enemy
{
    #region variable
    [SerializeField]
    private float speedPower;
    [SerializeField]
    private float jumpPower;
    [SerializeField]
    private float attackRange;
    [SerializeField]
    private Transform holeA;
    [SerializeField]
    private Transform holeB;

    private bool firstBlood;
    private Transform playerTransform;

    /// <summary>
    /// Public, and read by both coroutines; each loop ends once the value leaves its set of states.
    /// </summary>
    public State state;

    public enum State
    {
        None, OnIn, OnFollow, OnHit, OnAttack, OnHole1, OnHole2, OnDown, OnJump, OnDie
    }
    #endregion

    #region pulic voids
    private void Start()
    {
        playerTransform = PlayerController.Instance.transform;
        In();
    }

    private void Update()
    {
        if (state.Equals(State.OnDie))
            return;

        // Only facing is updated per frame; movement comes from the coroutines.
        FaceFollowPlayer();
    }

    //Normal state
    private void In() 
    {
        if (state.Equals(State.OnIn))
            return;
        _animation.AnimationState.SetAnimation(1, "In", true);
        state = State.OnIn;
        StartCoroutine(IEEnemyRandomPosition());
    }
    
    private void Move(Vector3 position, State stateSession) 
    {
        // A direct teleport; the looping In animation on track 1 is restarted each time.
        transform.position = position;
        _animation.AnimationState.SetAnimation(1, "In", true);
        state = stateSession;
    }
    
    private void Jump()
    {
        if (state.Equals(State.OnJump))
            return;
        _animation.AnimationState.SetAnimation(1, "Up", false);
        state = State.OnJump;
        StartCoroutine(IEFollowAction());
        // Hole shrinking runs alongside the chase and calls destroy when done.
        StartCoroutine(IEZoomOutTheHole(destroy));
    }

    private void Follow()
    {
        transform.position = FollowAction("Move_01", true, transform, playerTransform, speedPower, State.OnFollow);
    }

    private void Attack()
    {
        if (state.Equals(State.OnAttack))
            return;
        _animation.AnimationState.SetAnimation(1, "Attack_01", true);
        state = State.OnAttack;
    }

    private void Hit()
    {
        _animation.AnimationState.SetAnimation(1, "Hit_01", false);
        state = State.OnHit;
    }

    private void Die()
    {
        _animation.AnimationState.SetAnimation(1, "Dead", false);
        state = State.OnDie;
    }
    void destroy()
    {
        Destroy(holeA.gameObject);
        Destroy(holeB.gameObject);
    }

    private Vector2 FollowAction(string animationName, bool isRepeat, Transform enemyTransform, Transform playerTransform, float speed, State onState) 
    {
        Vector2 pos = Vector2.MoveTowards(enemyTransform.position, playerTransform.position, speed * Time.deltaTime);
        // Only the x of the step toward the player is kept, so height never changes while
        // following; the animation restarts only when the state actually changes.
        Vector2 direction = new Vector2(pos.x, enemyTransform.position.y);

        if (!state.Equals(onState)) 
        {
            _animation.AnimationState.SetAnimation(1, animationName, isRepeat);
            state = onState;
        }

        return direction;
    }
    #endregion

    #region overide voids
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.attachedRigidbody == null) return;
        // Jumps only if not dead and not already following or attacking; Jump itself ignores a
        // repeat while OnJump. base.OnTriggerEnter2D runs for any collider with a rigidbody, dead
        // or not.
        if (collision.attachedRigidbody.name.Equals("Character") && !state.Equals(State.OnDie)) 
        {
            if (state.Equals(State.OnFollow) || state.Equals(State.OnAttack))
                return;
            Jump();
        }

        base.OnTriggerEnter2D(collision);
    }
    #endregion

    #region IEnumerators

    private IEnumerator IEEnemyRandomPosition() 
    {
        // One cached 1.167 s wait paces each reposition.
        WaitForSeconds w = new WaitForSeconds(1.167f);

        Vector2 moveToA = new Vector2(holeA.position.x, holeA.position.y - 1f);
        Vector2 moveToB = new Vector2(holeB.position.x, holeB.position.y - 1f);
        while (state.Equals(State.OnIn) || state.Equals(State.OnHole1) || state.Equals(State.OnHole2))
        {
            // Player left of holeA: more than 4 units from holeA picks a hole at random, otherwise
            // holeA. Player between the holes: the nearer hole. Player right of holeB: Jump sets
            // OnJump and so ends this loop. Move is skipped when already at the chosen hole.
            if (playerTransform.position.x < holeB.position.x)//player x toa do < han x
            {
                if (playerTransform.position.x < holeA.position.x)//player x toa do < x
                {
                    if (Vector3.Distance(playerTransform.position, holeA.position) > 4f)
                    {
                        // Integer Random.Range excludes the upper bound, giving 0 or 1.
                        int range = Random.Range(0, 2);

                        if (range == 0)
                        {
                            if (!state.Equals(State.OnHole1))
                            {
                                Move(moveToA, State.OnHole1);
                            }
                        }
                        else if (range == 1)
                        {
                            if (!state.Equals(State.OnHole2))
                            {
                                Move(moveToB, State.OnHole2);
                            }
                        }

                        yield return w;
                    }
                    else if (Vector3.Distance(playerTransform.position, holeA.position) <= 4f)
                    {
                        if (!state.Equals(State.OnHole1))
                        {
                            Move(moveToA, State.OnHole1);
                        }

                        yield return w;
                    }
                }
                else if (playerTransform.position.x > holeA.position.x)
                {
                    if (Vector3.Distance(playerTransform.position, holeA.position) > Vector3.Distance(playerTransform.position, holeB.position))
                    {
                        if (!state.Equals(State.OnHole2))
                        {
                            Move(moveToB, State.OnHole2);
                        }
                    }
                    else
                    {
                        if (!state.Equals(State.OnHole1))
                        {
                            Move(moveToA, State.OnHole1);
                        }
                    }

                    yield return w;
                }
            }
            else if (playerTransform.position.x > holeB.position.x)
            {
                Jump();
                yield return null;
            }
        }
    }

    private IEnumerator IEFollowAction() 
    {
        while (state.Equals(State.OnJump) || state.Equals(State.OnFollow) || state.Equals(State.OnAttack) || state.Equals(State.OnHit))
        {
            if (state.Equals(State.OnJump) || state.Equals(State.OnFollow) || state.Equals(State.OnAttack))
            {
                if (Vector2.Distance(transform.position, playerTransform.position) < attackRange)
                {
                    // The speed cut happens once per jump: on arriving in range straight from
                    // OnJump, or after the follow that firstBlood marks. Example: speedPower 10
                    // becomes 7 and stays there, since leaving OnAttack clears firstBlood.
                    if (state.Equals(State.OnJump) || firstBlood) 
                    {
                        speedPower -= (speedPower * 0.3f);
                        firstBlood = false;
                    }
                    
                    Attack();
                }
                else if (Vector2.Distance(transform.position, playerTransform.position) > attackRange)
                {
                    if (state.Equals(State.OnJump))
                    {
                        firstBlood = true;
                    }

                    if (state.Equals(State.OnAttack)) 
                    {
                        firstBlood = false;
                        // Leaving an attack waits 0.5 s before following resumes.
                        yield return new WaitForSeconds(0.5f);
                    }

                    Follow();
                }
            }
            else if (state.Equals(State.OnHit))
            {
                // A hit pauses 0.3 s, then returns to following with Move_01.
                yield return new WaitForSeconds(0.3f);
                _animation.AnimationState.SetAnimation(1, "Move_01", true);
                state = State.OnFollow;
            }

            // Each pass yields here, so the loop advances at most one pass per frame.
            yield return null;
        }
    }

    private IEnumerator IEZoomOutTheHole(System.Action callback) 
    {
        float duration = 1f;
        float origin = duration;
        // If either hole is missing, nothing shrinks and the callback is not invoked.
        if (holeA != null && holeB != null)
        {
            while (duration > 0)
            {
                // The lerp factor grows from 0 toward 1 over one second, so shrinking speeds up.
                // Halfway through, each frame moves the scale half of the remaining way to zero.
                holeA.localScale = Vector3.Lerp(holeA.localScale, Vector3.zero, 1 - (duration / origin));
                holeB.localScale = Vector3.Lerp(holeB.localScale, Vector3.zero, 1 - (duration / origin));

                duration -= Time.deltaTime;
                yield return null;
            }
            callback?.Invoke();
        }
    }
    #endregion
}
