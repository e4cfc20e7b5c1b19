/*
 * Runs a stationary enemy that winds up when the player comes within detectRange and then attacks
 * every 2 seconds until the player leaves. IEActionListener polls every frame while OnIdle;
 * PreAttack clears the state to end it and plays Pre_Attack, after which Attack starts
 * IEAttackAction. Die plays Dead_01 and, once it finishes, checks whether the player is within 3
 * units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy55 : Enemy
{
    [SerializeField]
    private float detectRange;
    [SerializeField]
    private int damage;

    public State state;

    private void Start()
    {
        Idle();
    }

    private void Idle()
    {
        // Sets the state directly rather than through CommonAction, so every call starts a
        // listener, even when already OnIdle.
        state = State.OnIdle;
        StartCoroutine(IEActionListener());
    }

    private void PreAttack()
    {
        // None ends the listener at its next check, so the wind-up runs only once per detection.
        state = State.None;
        StartCoroutine(IEPreAttack());
    }

    private void Attack()
    {
        state = State.OnAttack;
        StartCoroutine(IEAttackAction());
    }

    private void Die()
    {
        // OnDie also stops any running listener or attack loop at its next check, since neither
        // runs under that state.
        CommonAction("Dead_01", false, true, IEDeadAction(), State.OnDie);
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

    private IEnumerator IEActionListener()
    {
        while (state.Equals(State.OnIdle))
        {
            if (Vector2.Distance(transform.position, PlayerController.Instance.transform.position) < detectRange)
            {
                PreAttack();
            }
            yield return null;
        }
    }

    private IEnumerator IEPreAttack()
    {
        _animation.AnimationState.SetAnimation(1, "Pre_Attack", false);
        yield return new WaitForSeconds(_animation.skeleton.data.FindAnimation("Pre_Attack").duration);
        Attack();
    }

    private IEnumerator IEAttackAction()
    {
        WaitForSeconds w = new WaitForSeconds(2f);

        while (state.Equals(State.OnAttack))
        {
            FaceFollowPlayer();

            _animation.AnimationState.SetAnimation(1, "Attack_01", false);
            Debug.Log("PLayer Take Damage");
            // The range check comes after the swing, so each engagement makes at least one attack
            // even if the player has already left.
            if (Vector2.Distance(transform.position, PlayerController.Instance.transform.position) > detectRange)
            {
                // Idle sets OnIdle and restarts listening; this loop ends here.
                Idle();
                yield break;
            }

            yield return w;
        }
    }

    private IEnumerator IEDeadAction()
    {
        // Waits for the whole Dead_01 animation before making the 3-unit proximity check.
        yield return new WaitForSeconds(_animation.skeleton.data.FindAnimation("Dead_01").duration);
        if (Vector2.Distance(PlayerController.Instance.transform.position, transform.position) < 3f)
        {
            Debug.Log("PLayer Take Damage * 2");
        }
    }

    /* ------------------------------------------------------- */

    public enum State { None, OnIdle, OnHit, OnAttack, OnDie }
}
