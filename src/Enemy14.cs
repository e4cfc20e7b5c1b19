/*
 * Drives an enemy through a timed loop of three phases, Run, Dash and Idle, without checking
 * whether the player is in sight. A countdown in Update moves to the next phase each time it
 * reaches zero, loading that phase's length from _runTime, _dashTime or _idleTime. During Dash,
 * each 0.2-second DoDash coroutine turns toward the player and plays the attack clip. On the
 * frames between a dash's start and its end, the enemy moves at _dashSpeed instead.
 */
using System.Collections;
using UnityEngine;

public class Enemy14 : Enemy
{
    [SerializeField] private float _dashSpeed;
    [SerializeField] private float _idleTime;
    [SerializeField] private float _runTime;
    [SerializeField] private float _dashTime;
    private bool _isCounting;
    private float _coutingTime;
    private bool _isDashing;
    
    
    [Spine.Unity.SpineAnimation]
    [SerializeField] private string _idleAnim;
    [Spine.Unity.SpineAnimation]
    [SerializeField] private string _attackAnim;

    /// <summary>
    /// The phases run in the order Run, Dash, Idle, then Run again.
    /// </summary>
    private enum E14Action
    {
        Idle,
        Run,
        Dash
    }

    /// <summary>
    /// Starts in Run, and stays there until the first countdown runs out.
    /// </summary>
    private E14Action _action = E14Action.Run;

    protected override IEnumerator Start()
    {
        Reset();
       return base.Start();
    }

    protected override void Update()
    {
        // Only these three game states, a dead enemy or a missing animation halt the loop; in any
        // other game state it keeps running.
        if(GameManager.Instance.gameState == GameState.Pausing || GameManager.Instance.gameState == GameState.GameOver || GameManager.Instance.gameState == GameState.LoadingGame
           ||!_animation || isDead) return;

        // Counting continues while in Dash, so the dash lasts until the countdown set from
        // _dashTime hits zero, and then Idle begins.
        if (_isCounting)
        {
            _coutingTime -= Time.deltaTime;
            if (_coutingTime <= 0)
            {
                if (_action == E14Action.Dash)
                {
                    _coutingTime = _idleTime;
                    _isCounting = true;
                    _action = E14Action.Idle;
                    
                }else if (_action == E14Action.Idle)
                {
                    _coutingTime = _runTime;
                    _isCounting = true;
                    _action = E14Action.Run;
                }
                else if (_action == E14Action.Run)
                {
                    // Example: with _dashTime 0.6, about three 0.2-second dashes run before the
                    // phase switches to Idle.
                    _coutingTime = _dashTime;
                    _isCounting = true;
                    _action = E14Action.Dash;
                }
            }
        }

        switch (_action)
        {
            case E14Action.Idle:
                DoIdle();
                break;
            case E14Action.Run:
                DoMove();
                break;
            case E14Action.Dash:
                if (!isAttacking)
                {
                    // DoDash sets isAttacking as soon as it starts, so only one dash runs at a
                    // time; frames during it take the else branch and move at _dashSpeed.
                    StartCoroutine(DoDash());
                }
                else
                {
                    DoMove(_dashSpeed);
                }
                    
                break;
        }
    }

    private IEnumerator DoDash()
    {
        isAttacking = true;
        FaceFollowPlayer();
        _animation.SetAnimation(_attackAnim, 1, false);
        
        yield return new WaitForSeconds(0.2f);
        isAttacking = false;
    }

    private void DoIdle()
    {
        _animation.SetAnimation(_idleAnim, 1, true);
    }

    protected override void BackToDefaultAnimation()
    {
        // Once the enemy is dead, the idle loop is never set again.
        if(isDead)
            return;
        _animation.SetAnimation(_idleAnim, 1, true);
    }
}
