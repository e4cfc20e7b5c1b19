/*
 * Drives a boss that jumps in and then loops through a throw, stun, idle, stomp and run cycle.
 * DoPrepare waits using a tween and then starts PrepareBattle, which plays the jump-in and finally
 * sets _jumped; Update does nothing until that flag is set. Each phase is a coroutine that sets an
 * animation and a BossState and then starts the next phase. After a throw, the cycle continues
 * only when a collider tagged BossWeapon enters the boss's trigger, and a run ends once Update
 * sees CheckFaceGround report true. Spine animation events spawn the crutch and shake the camera.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class BossE0 : Boss
{
    [SerializeField] private GameObject crutchPrefab;

    [SerializeField] private Transform weaponSpawnTrans;

    [SpineEvent()] public const string HIT_ACTION_01 = "Hit_Action_01";
    [SpineEvent()] public const string SWORD_OUT = "Sword_Out";

    /// <summary>
    /// Landing point for the entry jump tweened in PrepareBattle.
    /// </summary>
    [SerializeField] private Transform _jumpEndTrans;
    /// <summary>
    /// Set the first time the player is seen after the jump-in, so the HP bar setup and the first
    /// throw happen only once.
    /// </summary>
    private bool startAction;
    /// <summary>
    /// Stays false until the whole PrepareBattle tween chain completes, and Update returns early
    /// until then.
    /// </summary>
    private bool _jumped;
    /// <summary>
    /// Set by Update during a run when CheckFaceGround is true, then used and cleared on the next
    /// frame to turn the boss around and stop it.
    /// </summary>
    public bool faceGround = false;

    [Header("Sound Effect")] [SerializeField]
    private AudioClip _stunSE;

    [SerializeField] private AudioClip _throwSE;
    [SerializeField] private AudioClip _runSE;
    [SerializeField] private AudioClip _dieSE;

    protected override void Start()
    {
        base.Start();

        // Routes Spine events raised during animations to HandleAnimationEvent, which handles the
        // crutch spawn and the step shakes.
        _animation.state.Event += HandleAnimationEvent;

        FinishGate.SetActive(false);

        //Set boss
        MenuEndGame.Instance.IngamePanel.BossHPBar.Hide();
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (GameManager.Instance.gameState != GameState.Playing) return;
        if (!_jumped) return;
        base.Update();
        if (!startAction && playerInSight)
        {
            // On the first sighting the HP bar is shown and filled to the current mode's full HP,
            // and the throw then starts the attack cycle.
            if (MenuEndGame.Instance.IngamePanel.BossHPBar)
            {
                MenuEndGame.Instance.IngamePanel.BossHPBar.gameObject.SetActive(true);
                MenuEndGame.Instance.IngamePanel.BossHPBar.setCurrentHP(info.CurrentMode.Hp, info.CurrentMode.Hp);
            }

            startAction = true;
            StartCoroutine(doThrowCrutches());
        }

        // Ending a run takes two frames: one frame catches the ground check, and the next turns
        // the boss, starts the idle that leads back to throwing, and clears the flag.
        if (!faceGround)
        {
            if (State == BossState.RUNNING) faceGround = CheckFaceGround();
        }
        else
        {
            changeFaceDirection();
            StartCoroutine(doIdleAfterRun());
            faceGround = false;
        }

        // While RUNNING, the boss moves along local x at runSpeed units per second, with the sign
        // set by its facing. For example, runSpeed 4 facing left moves about -0.067 per frame at
        // 60 fps.
        if (State == BossState.RUNNING)
            transform.localPosition += Vector3.right * Time.deltaTime *
                                       (isFaceRight ? runSpeed : -runSpeed);
    }

    public override void DoPrepare(float delay)
    {
        // This Z-scale tween is used as a timer of delay seconds, and its completion starts
        // PrepareBattle.
        this.transform.DOScaleZ(0, delay).OnComplete(PrepareBattle);
    }

    private void PrepareBattle()
    {
        // Timeline: jump animation 1 starts at once. The DOJump arc (height 5, one jump, 0.7 s)
        // lands at 0.7 s, and animation 2 starts at 1 s. At 1.7 s the idle begins along with a 3 s
        // HP fill, and _jumped is set at 5 s. The Z-scale tweens in this chain act as timers.
        SetAnimation("Action_Jump_01", 1, false);
        this.transform.DOScaleZ(0, 1).OnComplete(() => { SetAnimation("Action_Jump_02", 1, false); });
        this.transform.DOJump(_jumpEndTrans.position, 5, 1, 0.7f).OnComplete(() =>
        {
            this.transform.DOScaleZ(1, 1).OnComplete(() =>
            {
                SetAnimation("Action_01_Idle", 1f, true);
                MenuEndGame.Instance.IngamePanel.BossHPBar.FillHP(3f);
                this.transform.DOScaleZ(1, 3.3f).OnComplete(() => { _jumped = true; });
            });
        });
    }

    protected override void GoDie(bool immediately = false, bool drop = true, WeaponInfor weaponInfo = null)
    {
        // Opens the finish gate, which Start closed.
        FinishGate.SetActive(true);
        if (_audioSource)
            _audioSource.PlaySE(_dieSE);
        base.GoDie(immediately, drop);
    }


    /// <summary>
    /// Dispatches Spine animation events by name and ignores any other events.
    /// </summary>
    private void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case HIT_ACTION_01:
                handleHitAction1();
                break;
            case SWORD_OUT:
                handleSwordOut();
                break;
            case "Step":
                GameManager.Instance.ShakeCamera(1);
                break;
            default:
                break;
        }
    }

    #region Action 01

    private void handleSwordOut()
    {
        // The crutch is parented to the boss, thrown in the direction the boss faces, and given
        // this boss as its owner.
        var go = crutchPrefab.Spawn(weaponSpawnTrans.position);
        go.transform.parent = this.transform;
        BossCrutch script = go.GetComponent<BossCrutch>();
        script.goRight = isFaceRight;
        script.owner = this;
    }

    private void handleHitAction1()
    {
        beHitFromCrutches();
    }

    private IEnumerator doThrowCrutches()
    {
        // Throw phase: plays Action_01 once, waits for its length, then settles into an idle that
        // lasts until beHitFromCrutches is started.
        SetAnimation("Action_01", false);
        SetState(BossState.ATTACKING);
        if (_audioSource)
            _audioSource.PlaySE(_throwSE);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        StartCoroutine(doIdleAfterThrowing());
    }

    //idle between action 01 and action 02
    private IEnumerator doIdleAfterThrowing()
    {
        SetAnimation("Action_01_Idle", 1f, true);
        SetState(BossState.IDLE);
        yield return null;
    }

    /// <summary>
    /// Stun phase: plays the hit animation and sets HIT. After the animation's length it moves on
    /// to the idle, idle, stomp and run chain.
    /// </summary>
    private IEnumerator beHitFromCrutches()
    {
        if (_audioSource)
            _audioSource.PlaySE(_stunSE);
        SetAnimation(HIT_ACTION_01, false);
        SetState(BossState.HIT);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        //idle after action 01
        StartCoroutine(doIdleAfterBeHit());
    }


    #endregion

    #region Action 02

    private IEnumerator doStomping()
    {
        SetAnimation("Action_02", false);
        SetState(BossState.ATTACKING);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        StartCoroutine(doIdleAfterStomping());
    }

    //idle before run
    private IEnumerator doIdleAfterStomping()
    {
        // Waits 2.5 s in the stomp idle before the run begins.
        SetAnimation("Action_02_Idle", true);
        SetState(BossState.IDLE);
        yield return new WaitForSeconds(2.5f);

        StartCoroutine(doRunAhead());
    }

    #endregion


    #region Action 03

    private IEnumerator doRunAhead()
    {
        if (_audioSource)
            _audioSource.PlaySE(_runSE, true);
        SetAnimation("Action_03", true);
        SetState(BossState.RUNNING);
        yield return new WaitForSeconds(2f);
    }

    private IEnumerator doIdleAfterRun()
    {
        if (_audioSource)
            _audioSource.StopSELoop();

        SetAnimation("Action_03_Idle", true);
        SetState(BossState.IDLE);
        // A random pause of 3 to 6 s comes before the next throw restarts the cycle.
        yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 6f));

        StartCoroutine(doThrowCrutches());
    }

    #endregion


    private IEnumerator beHit()
    {
        SetAnimation("Hit_01", false);
        SetState(BossState.HIT);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
    }

    //idle after action 01
    private IEnumerator doIdleAfterBeHit()
    {
        SetAnimation("Idle_Action_01", true);
        SetState(BossState.IDLE);
        yield return new WaitForSeconds(1.5f);

        StartCoroutine(doIdle());
    }


    /// <summary>
    /// Random.Range(0, 2) returns 0 or 1, so each idle variant has even odds. After 2 to 4 s the
    /// stomp starts.
    /// </summary>
    private IEnumerator doIdle()
    {
        //play 2 type of idle stage
        SetAnimation(UnityEngine.Random.Range(0, 2) == 0 ? "Idle_01" : "Idle_02", true);
        SetState(BossState.IDLE);
        yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));

        StartCoroutine(doStomping());
    }

    protected override void changeFaceDirection()
    {
        base.changeFaceDirection();
    }


    protected override void TriggerSword()
    {
        // Sword triggers fire only while the boss is IDLE, not during a throw, stun, stomp or run.
        if (State != BossState.IDLE) return;
        base.TriggerSword();
    }

    protected override void TriggerSwordEffectSkill()
    {
        if (State != BossState.IDLE) return;
        base.TriggerSwordEffectSkill();
    }

    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        base.OnTriggerEnter2D(coll);

        // A collider tagged BossWeapon stuns the boss; the base trigger handling runs first.
        if (coll.gameObject.CompareTag("BossWeapon"))
        {
            StartCoroutine(beHitFromCrutches());
        }
    }
}
