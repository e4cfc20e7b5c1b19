/*
 * Drives a miniboss that first meditates for _meditateDuration. It then walks toward the player at
 * NormalSpeed and, once the player is within SightgRange times 1.28, loops an attack: idle facing
 * the player for _restDuration, then the attack animation for _attackDuration. If the player is
 * out of range right after an attack, it meditates again before moving. GettingDamage clears
 * isTakingDamage at once.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;

public class Miniboss13 : Enemy
{
    [Header("Miniboss E13 Configs")] [SerializeField] [SpineAnimation]
    private string _idleAnim;
    [Header("Miniboss E13 Configs")] [SerializeField] [SpineAnimation]
    private string _attackAnim;
    [Header("Miniboss E13 Configs")] [SerializeField] [SpineAnimation]
    private string _moveAnim;
    [Header("Miniboss E13 Configs")] [SerializeField] [SpineAnimation]
    private string _mediateAnim;
    [SerializeField]
    private float _meditateDuration = 3f;
    [SerializeField]
    private float _preAttackDuration = 0.5f;
    [SerializeField]
    private float _attackDuration = .88f;
    [SerializeField]
    private float _restDuration = 3f;

    private bool _isFirstMeditating = true;
    private bool _isMeditating;
    private bool _justAttack  = false;
    private float _startXPos;

    protected override void Awake()
    {
        base.Awake();
        _startXPos = transform.position.x;
    }


    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        // base.Update is not called; sight is computed here on each frame.
        if(GameManager.Instance.gameState != GameState.Playing || !_animation || isDead) return;
        
        if(isTakingDamage)
            return;

            

        // The sight range is stretched by 1.28, for example 6.4 units for a SightgRange of 5.
        IsTargetInSight = CheckPlayerInSight(SightgRange * 1.28f);

        // The first meditation runs before anything else; _isMeditating keeps it from restarting
        // each frame.
        if (_isFirstMeditating)
        {
            if (!_isMeditating)
            {
                StartCoroutine(DoMediate());
            }
        }

        else
        {
            // if player out of range
            if (_justAttack && !IsTargetInSight && !_isMeditating)
            {
                StartCoroutine(DoMediate());   
            }

            // Nothing else runs during meditation.
            if (_isMeditating) return;
            if (IsTargetInSight)
            {
                if (!isAttacking)
                {
                    StartCoroutine(DoMeleeAttack());
                }
            }
            else if (!isAttacking)
            {
                DoMove();
            }
        }
        
        if(_glitching)
            StartCoroutine(DoGlitching());
    }

    protected override IEnumerator DoMeleeAttack()
    {
        isAttacking = true;
        SetDirectionFollowPlayer();
        _animation.SetAnimation(_idleAnim, 1, true);
        // The rest comes first, so with the defaults one cycle lasts 3 plus 0.88 seconds. While
        // the player stays in range, Update restarts it as soon as isAttacking clears.
        yield return new WaitForSeconds(_restDuration);
        _animation.SetAnimation(_attackAnim, 1, true);
        yield return new WaitForSeconds(_attackDuration);
        isAttacking = false;
        _justAttack = true;
    }

    IEnumerator DoMediate()
    {
        _isMeditating = true;
        _animation.SetAnimation(_mediateAnim, 1, true);
        yield return new WaitForSeconds(_meditateDuration);
        _isMeditating = false;
        _isFirstMeditating = false;
        _justAttack = false;
    }

    protected override void DoMove()
    {
        
        if (GameManager.Instance.gameState == GameState.Pausing ||
            GameManager.Instance.gameState == GameState.GameOver ||
            GameManager.Instance.gameState == GameState.None || !_animation || isDead ||
            isTakingDamage || !isOnGround) return;
        
        _justAttack = false;
        
        SetDirectionFollowPlayer();
        
        _animation.SetAnimation("Run_01", 1, true);


        // While taunting, facing is set from positions: flipX is true when the player is at or
        // left of the boss.
        if (isTaunting)
        {
            _animation.skeleton.flipX =
                !(transform.position.x < PlayerController.Instance.transform.position.x);
        }

        // The speed sign follows facing: flipX means moving left.
        CurrentSpeed = _animation.skeleton.flipX ? -NormalSpeed : NormalSpeed;

        isMoving = true;

        transform.localPosition += Vector3.right * Time.deltaTime * (CurrentSpeed);
    }
    
    protected IEnumerator DoAttack()
    {
        // Waits for any running attack to finish, then plays the attack clip once for its full
        // length.
        yield return new WaitUntil(() => !isAttacking);
        isAttacking = true;
        _animation.AnimationName = _attackAnim;
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        isAttacking = false;
    }
    protected override IEnumerator GettingDamage()
    {
        // Clearing the flag at once means Update's early return for hits does not hold the boss.
        isTakingDamage = false;
        yield return null;
    }
}
