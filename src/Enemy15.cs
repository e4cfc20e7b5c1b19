/*
 * Drives a boss that picks its behaviour each frame from its remaining health, once PrepareBattle
 * has played its intro and set _startAction. At 60 percent health or more, it fires skill 1 three
 * times when the player is within range and walks toward the player otherwise. From 20 percent up
 * to below 60 percent, it plays skill 2 three times. Below 20 percent, it charges with skill 3 at
 * FastSpeed. _isAttack allows only one attack coroutine at a time, and _forceMove and _skill3Move
 * let those coroutines make Update walk the boss. Bombs come from a Bomb_out animation event, and
 * hits only set _glitching.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy15 : Enemy
{
    [SerializeField] [SpineAnimation] [Header("Animation")]
    private string prepareSkill1;
    [SpineAnimation, SerializeField]  private string skill1;
    
    [SpineAnimation, SerializeField]  private string prepareSkill2;
    [SpineAnimation, SerializeField]  private string skill2;
    
    [SpineAnimation, SerializeField]  private string prepareSkill3;
    [SpineAnimation, SerializeField]  private string skill3;
    
    [SpineAnimation, SerializeField]  private string walk;
    [SpineAnimation, SerializeField]  private string idle;
    [SpineAnimation, SerializeField]  private string _overloadAni;

    [SerializeField] private GameObject _bombPrefab;
    
    /// <summary>
    /// Stays set for the whole attack coroutine, recovery waits included, so Update starts no
    /// second attack in the meantime.
    /// </summary>
    private bool _isAttack;
    private bool _skill3Move;
    private bool _forceMove;

    /// <summary>
    /// Index, from 0 to 2, of the current skill 2 repeat; it is passed to each bomb thrown during
    /// that repeat.
    /// </summary>
    private int _attack2Turn;
    private bool _startAction;

    protected override void Awake()
    {
        base.Awake();
        startPos = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
        // Bomb_out events from the skeleton's animations reach DoThrowBomb through this handler.
        _animation.state.Event += HandleAnimationEvent;
    }

    protected override void Update()
    {
        if (!_startAction || isDead)
        {
            return;
        }
        
        if(GameManager.Instance.gameState == GameState.Pausing || GameManager.Instance.gameState == GameState.GameOver)
        {
            _animation.SetAnimation(idle, 1f, true);
            return;
        }

        var dis = Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x);
        // Sight here uses horizontal distance only, so a height difference does not stop the boss
        // from attacking.
        IsTargetInSight = dis <= SightgRange* 1.28f;

        // Example: at 75 percent health the first branch runs, at 40 percent the second and at 10
        // percent the third. The thresholds are checked again each frame, so a new phase starts as
        // soon as the current attack coroutine clears _isAttack.
        if (GetHPPercent() >= 60f)
        {
            // While a skill 1 coroutine has _forceMove set, the boss walks toward the player
            // whatever the range and skips the attack check.
            if (_forceMove)
            {
                DoMove();
                return;
            }
            if (IsTargetInSight)
            {
                if (!_isAttack)
                {
                    StartCoroutine(DoAttack1());
                }
            }
            else if(!_isAttack)
            {
                DoMove();
            }
        }
        else if(GetHPPercent() >= 20f)
        {
            if (!_isAttack)
            {
                StartCoroutine(DoAttack2());
            }
        }
        else
        {
            if (!_isAttack)
            {
                StartCoroutine(DoAttack3());
            }
            
            // Runs alongside the attack coroutine: during the four seconds _skill3Move is set,
            // DoMove runs every frame at FastSpeed with the skill 3 clip.
            if (_skill3Move)
            {
                DoMove();
            }
        }
        
        // The G key also starts the glitch effect, in addition to the _glitching flag that hits
        // set.
        if (Input.GetKeyDown(KeyCode.G) || _glitching)
        {
            StartCoroutine(DoGlitching());
        }
    }

    private IEnumerator DoIdle(float duration)
    {
        _animation.skeleton.flipX = transform.position.x >= PlayerController.Instance.transform.position.x;
        _animation.SetAnimation(idle, 1f, true);
        
        yield return new WaitForSeconds(duration);
    }

    private IEnumerator DoAttack1()
    {
        _isAttack = true;
        for (int i = 0; i < 3; i++)
        {
            _animation.SetAnimation(prepareSkill1, 1f, true);
            yield return new WaitForSeconds(1f);

            _animation.SetAnimation(skill1, 1f, false);
            yield return new WaitForSeconds(1.1f);
            
            _forceMove = true;
            // Walks for one second after each of the first two shots and for 0.2 seconds after the
            // third, so a full skill 1 cycle takes 3.1 + 3.1 + 2.3 + 3 = 11.5 seconds.
            yield return new WaitForSeconds(i == 2 ? 0.2f : 1);
            _forceMove = false;
        }
        
        _animation.SetAnimation(_overloadAni, 1f, true);
        yield return new WaitForSeconds(3f);
        _isAttack = false;
    }
    
    private IEnumerator DoAttack2()
    {
        _isAttack = true;
        for (int i = 0; i < 3; i++)
        {
            FaceFollowPlayer();
            _attack2Turn = i;
            _animation.SetAnimation(skill2, 1f, true);
            // Three turns of 2.26 seconds plus the 2-second idle make one skill 2 cycle last 8.78
            // seconds.
            yield return new WaitForSeconds(2.26f);
            
        }
        
        yield return StartCoroutine(DoIdle(2));
        _isAttack = false;
    }
    
    private IEnumerator DoAttack3()
    {
        _isAttack = true;
        _animation.skeleton.flipX = transform.position.x >= PlayerController.Instance.transform.position.x;
        _animation.SetAnimation(prepareSkill1, 1f, true);
        
        yield return new WaitForSeconds(2f);
        _skill3Move = true;
        _animation.SetAnimation(skill3, 1f, true);
        
        yield return new WaitForSeconds(4);
        _skill3Move = false;
        _animation.SetAnimation(_overloadAni, 1f, true);
        
        yield return new WaitForSeconds(3f);
        _isAttack = false;
    }

    protected override void DoMove()
    {
        if(GameManager.Instance.gameState == GameState.Pausing || GameManager.Instance.gameState == GameState.GameOver 
            || GameManager.Instance.gameState == GameState.LoadingGame || isDead)
            return;

        _animation.SetAnimation(_skill3Move ? skill3 : walk, 1f, true);
        _animation.skeleton.flipX = transform.position.x >= PlayerController.Instance.transform.position.x;
        var currentSpeed = _skill3Move ? FastSpeed : NormalSpeed;
        // The sign of the speed follows the facing: flipX means the player is at or to the left of
        // the boss, so the step is negative and moves it left.
        CurrentSpeed = _animation.skeleton.flipX ? -currentSpeed : currentSpeed;
        isMoving = true;
        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }

    /// <summary>
    /// Picks one of two prepare clips at random, strikes toward the player, then idles for 3.5
    /// seconds before clearing isAttacking.
    /// </summary>
    protected override IEnumerator DoMeleeAttack()
    {
        if(!IsTargetInAttackSight || isAttacking || isTakingDamage) yield break;

        isAttacking = true;

        var randPrepare = Random.Range(0, 2);
        var prepareName = randPrepare == 0 ? "Prepare_Attack_01" : "Prepare_Attack_02";

        var prepareTime = _animation.getCurrentAnimDuration();

        _animation.SetAnimation(prepareName, 1f, true);
        yield return new WaitForSeconds(prepareTime); 
        
        _animation.skeleton.flipX = PlayerController.Instance.transform.position.x < transform.position.x;
        var attackTime = _animation.getCurrentAnimDuration();
        _animation.SetAnimation("Attack_01", 1f, true);

        yield return new WaitForSeconds(attackTime);
        _animation.SetAnimation("Idle_01", 1f, true);
        
        yield return new WaitForSeconds(3.5f);
        
        isAttacking = false;
    }

    public override void DoPrepare(float delay)
    {
        StartCoroutine(PrepareBattle(delay));
    }

    protected override IEnumerator PrepareBattle(float delay)
    {
        yield return new WaitForSeconds(delay);
        _animation.SetAnimation(prepareSkill1, 1f, true);
        _hpBar.FillHP(2);
        yield return new WaitForSeconds(2f);

        _startAction = true;
    }

    protected override IEnumerator GettingDamage()
    {
        _glitching = true;
        // Clears the hurt state at once, so hits never interrupt the health-phase logic; only the
        // glitch effect shows them.
        isTakingDamage = false;
        
        yield return null;
    }

    /// <summary>
    /// With an empty body, hits play no hurt animation on the boss.
    /// </summary>
    protected override void TakeDamageAnimation()
    {
    }

    private void DoThrowBomb()
    {
        Utilities.Log("Throw bomb");
        var tmp = _bombPrefab.Spawn();
        tmp.transform.parent = transform;

        var e15Bomb = tmp.GetComponent<E15Bomb>();
        // Each bomb gets the boss's facing, the boss damage of the current mode and the skill 2
        // turn index.
        e15Bomb.Init(_animation.skeleton.flipX, enemyInfo.CurrentMode.BossDamage, _attack2Turn);

    }
    
    private void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "Bomb_out":
                DoThrowBomb();
                break;
        }
    }
}
