/*
 * Drives a boss that throws balls, leaps onto the player's position, and attacks at close range,
 * with the choice held in the AttackState field. Once PrepareBattle or a revival sets
 * _startAction, Update calls DoAction every frame. DoAction starts the coroutine for the current
 * state only when isBusy is false, and each coroutine holds isBusy for its whole run. DoThrowBalls
 * switches to ATTACK3 after the second volley, and DoAttack3 switches to ATTACK1. From then on the
 * boss stays in ATTACK1 unless the R key forces ATTACK3.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class BossE20 : Boss
{
    [SerializeField, SpineAnimation] private string _attack1;
    [SerializeField, SpineAnimation] private string _attack2;
    [SerializeField, SpineAnimation] private string _attack3Up;
    [SerializeField, SpineAnimation] private string _attack3Down;
    [SerializeField, SpineAnimation] private string _attack3OnGround;
    [SerializeField, SpineAnimation] private string _idle;
    enum AttackState
    {
        ATTACK1,
        ATTACK2,
        ATTACK3
    }

    /// <summary>
    /// Starts on ATTACK2, so the fight opens with ball throws.
    /// </summary>
    private AttackState state = AttackState.ATTACK2;
    /// <summary>
    /// Guard that keeps DoAction from starting a second attack coroutine while one is running.
    /// </summary>
    private bool isBusy = false;

    [HideInInspector]
    public GameObject Target;
    /// <summary>
    /// Picks which delay array the next volley uses. Values other than 1, 2 and 3 fall back to
    /// _ballTurn1.
    /// </summary>
    [SerializeField] private int _currentTurn = 1;
    /// <summary>
    /// Each entry spawns one ball and, multiplied by 0.2, gives the wait before the next one, so an
    /// entry of 3 waits 0.6 s.
    /// </summary>
    [SerializeField] private int[] _ballTurn1;
    [SerializeField] private int[] _ballTurn2;
    [SerializeField] private int[] _ballTurn3;
    [SerializeField] private GameObject _ballPrefab;
    /// <summary>
    /// Ground height recorded at the start of DoAttack3 and used as the landing y.
    /// </summary>
    private float _yGroundPos;
    [SerializeField] private Transform _leftBallPoint;
    [SerializeField] private Transform _rightBallPoint;
    [SerializeField][Header("Skill 3 configs")] private float _skill3JumpHeight = 8f;
    [SerializeField] private float _skill3JumpUpTime = 5f;
    [SerializeField] private float _skill3JumpDownTime = 5f;
    [SerializeField] private float _skill3HoldTime = 2f;

    protected override void Start()
    {
        base.Start();
        if (PlayerController.Instance != null)
        {
            Target = PlayerController.Instance.gameObject;
        }
    }

    protected override void Update()
    {
        base.Update();

        // On game over the boss falls back to idle and stops acting until OnRevivalSuccess sets
        // _startAction again.
        if (GameManager.Instance.gameState == GameState.GameOver && _startAction)
        {
            SetAnimation(_idle, 1f, true);
            _startAction = false;
        }

        if (!_startAction) return;

        DoAction();

        if (Input.GetKeyDown(KeyCode.G) || _glitching)
        {
            StartCoroutine(DoGlitching());
        }
    }

    public override void OnRevivalSuccess()
    {
        _startAction = true;
    }

    private void DoAction()
    {
        if (Target == null)
        {
            Target = PlayerController.Instance.gameObject;
        }

        // Pressing R forces the leap attack and resumes actions.
        if (Input.GetKeyDown(KeyCode.R))
        {
            state = AttackState.ATTACK3;
            _startAction = true;
        }
        if (!_startAction) { return; }
        switch (state)
        {
            case AttackState.ATTACK1:
                // In ATTACK1 the boss walks toward the target until playerInSight is true, then
                // attacks.
                if (!playerInSight && !isBusy)
                {
                    DoMove();
                }
                else if (!isBusy)
                {
                    StartCoroutine(DoAttack1());
                }
                break;
            case AttackState.ATTACK2:
                if (!isBusy)
                {
                    StartCoroutine(DoAttack2());
                }
                break;
            case AttackState.ATTACK3:
                if (!isBusy)
                {
                    StartCoroutine(DoAttack3());
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    IEnumerator DoAttack1()
    {
        FaceFollowPlayer();
        isBusy = true;
        SetAnimation(_attack1, 1f, false);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        SetAnimation(_idle, 1f, true);

        yield return new WaitForSeconds(2f);
        isBusy = false;
    }

    IEnumerator DoAttack2()
    {
        isBusy = true;
        FaceFollowPlayer();
        // flipX is true when the boss is to the right of the target. It also decides the ball
        // spawn side and direction in DoThrowBalls.
        _animation.skeleton.flipX = transform.position.x > Target.transform.position.x;

        var duration = _animation.getCurrentAnimDuration();
        SetAnimation(_attack2, 1f, false);
        yield return new WaitForSeconds(duration / 4);
        // Waiting on the nested coroutine keeps this attack running until the volley ends, and
        // isBusy is cleared there.
        yield return StartCoroutine(DoThrowBalls());
    }


    IEnumerator DoAttack3()
    {
        isBusy = true;
        var isIdle = false;
        _yGroundPos = transform.position.y;
        FaceFollowPlayer();
        // In SpecialMode the tween chain never runs, so isIdle is set directly and WaitUntil below
        // finishes at once.
        if (Global.Instance.GameMode != GameMode.SpecialMode)
        {
            SetAnimation(_attack3Up, 1f, false);
            // Gravity is off during the leap so the tweens alone control the height, and it is
            // restored on landing.
            _rigidbody.gravityScale = 0;

            // Leap timing with the defaults: 8 units up over 5 s, a 2 s hold timed by a Z tween, 5
            // s down, then 0.2 s more. That is about 12.2 s before the idle.
            transform.DOMoveY(transform.position.y + _skill3JumpHeight, _skill3JumpUpTime)
                .OnComplete(() => transform.DOMoveZ(0, _skill3HoldTime).OnComplete(() =>
                {
                    // The player's position is read only after the hold, so the landing x follows
                    // where the player is at that moment, and the landing point uses z 0.
                    var playerPos = PlayerController.Instance.transform.position;
                    SetAnimation(_attack3Down, 1f, false);
                    FaceFollowPlayer();
                    transform.DOMove(new Vector3(playerPos.x, _yGroundPos), _skill3JumpDownTime).OnComplete(() =>
                    {
                        _rigidbody.gravityScale = 1;
                        transform.DOMoveZ(0, 0.2f).OnComplete(() => { isIdle = true; });
                    });
                }));
        }
        else
        {
            isIdle = true;
        }

        // The idle, the 2 s pause and the switch to ATTACK1 all wait for the tween chain to
        // finish.
        yield return new WaitUntil(() => isIdle);
        SetAnimation(_idle, 1f, true);
        yield return new WaitForSeconds(2f);
        state = AttackState.ATTACK1;
        isBusy = false;
    }

    IEnumerator DoJumpAttack()
    {
        _animation.skeleton.flipX = transform.position.x > Target.transform.position.x;
        isBusy = true;
        SetAnimation(_attack3Up, 1f, false);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        SetAnimation(_idle, 1f, true);


        yield return new WaitForSeconds(3f);
        isBusy = false;
    }

    protected override void DoMove()
    {
        _animation.skeleton.flipX = transform.position.x > Target.transform.position.x;
        base.DoMove();
    }

    IEnumerator DoThrowBalls()
    {
        SetAnimation(_attack2, 1f, false);
        int[] arrayTurn;
        switch (_currentTurn)
        {
            case 1:
                arrayTurn = _ballTurn1;
                break;
            case 2:
                arrayTurn = _ballTurn2;
                break;
            case 3:
                arrayTurn = _ballTurn3;
                break;
            default:
                arrayTurn = _ballTurn1;
                break;
        }
        foreach (var delayTime in arrayTurn)
        {
            // If either spawn point is missing, the entry is skipped along with its wait.
            if (_leftBallPoint == null || _rightBallPoint == null) continue;
            Vector3 pos;
            // When not flipped the ball spawns at the left point, and when flipped at the right.
            // The ball's direction flag is the opposite of flipX.
            if (!_animation.skeleton.flipX)
                pos = _leftBallPoint.position;
            else
                pos = _rightBallPoint.position;

            var go = _ballPrefab.Spawn(pos);
            Boss2Ball script = go.GetComponent<Boss2Ball>();
            if (script != null)
            {
                script.Init(pos, this, !_animation.skeleton.flipX);
            }


            yield return new WaitForSeconds(delayTime * 0.2f);
        }


        // Trace starting from 1: the first volley uses _ballTurn1 and the turn becomes 2, so
        // ATTACK2 repeats. The second volley uses _ballTurn2, the turn reaches 3, then it resets
        // to 0 and the state switches to ATTACK3.
        _currentTurn++;

        yield return new WaitForSeconds(0.5f);
        SetAnimation(_idle, 1f, true);

        yield return new WaitForSeconds(2f);
        // isBusy and the state change are set with no yield between them, so DoAction always sees
        // both together.
        isBusy = false;
        if (_currentTurn < 3) yield break;
        _currentTurn = 0;
        state = AttackState.ATTACK3;
    }
    public override void DoPrepare(float delay)
    {
        base.DoPrepare(delay);
        StartCoroutine(PrepareBattle(delay));
    }


    protected IEnumerator PrepareBattle(float delay)
    {
        // Waits delay seconds, shows the idle, fills the HP bar over 2 s, and starts acting 2 s
        // later.
        yield return new WaitForSeconds(delay);
        SetAnimation(_idle, 1f, true);
        MenuEndGame.Instance.IngamePanel.BossHPBar.FillHP(2f);
        yield return new WaitForSeconds(2f);
        _startAction = true;
    }
}
