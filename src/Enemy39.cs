/*
 * Child enemy launched by Enemy38 through AddForce. While airborne it cannot be damaged or knocked
 * back; it shows the up or down animation by vertical velocity and turns toward the player. After
 * its first landing it becomes vulnerable and runs. When the player is in attack sight it dashes
 * past with a relative DOTween move, then waits before it may dash again.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Enemy39 : Enemy
{
    [SpineAnimation] [SerializeField] [Header("Anim name")] private string _animJump;
    [SpineAnimation] [SerializeField] private string _animDown;
    [SpineAnimation] [SerializeField] private string _animUp;


    private Tween _attackTween;
    private bool _canTakeDamage;
    private bool _canAttack;


    [Header("Time modified")]
    [SerializeField]
    private float _timeDelayAfterAttack = 1f;

    [SerializeField] private float _timeAttack = 0.5f;

    [SerializeField] private float _tileOutMax = 1f;

    [SerializeField] private float _tileOutMin = 2f;

    protected override void OnEnable()
    {
        // Flags reset before base.OnEnable, so each enable starts immune and able to attack.
        isTaunting = true;
        _canTakeDamage = false;
        _canAttack = true;
        base.OnEnable();
        if (_animation != null && _animation.state != null)
        {
            _animation.SetAnimation(_animUp, 1f, false, false);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (isOnGround && !isAttacking)
        {
            if (!_canTakeDamage && isOnGround)
            {
                // Vulnerability switches on at the first grounded frame and stays on until the
                // next enable.
                _canTakeDamage = true;
            }

            if (IsTargetInAttackSight && _canAttack)
            {
                StartCoroutine(DoMeleeAttack());
            }
            else
            {
                DoMove();
            }
        }
        else
        {
            // Nếu mà ở trên trời => check upDown
            if (!_canTakeDamage)
                _animation.SetAnimation(_rigidbody.velocity.y < 0 ? _animDown : _animUp, 1f, false, false);
            FaceFollowPlayer();
            isTaunting = true;
        }
    }

    protected override void TakeDamage(WeaponInfor weapon, bool hasDebuff)
    {
        if (_canTakeDamage)
        {
            // The debuff flag comes from the player rather than from the hasDebuff argument.
            base.TakeDamage(weapon, PlayerController.Instance.HasBuffDebuff());
        }
    }

    protected override void TakeHitEffect(bool changeVelo = true)
    {
        if (_canTakeDamage)
            base.TakeHitEffect(changeVelo);
    }

    protected override void TakeHitEffect(bool knockAirborne, int knockTile)
    {
        if (_canTakeDamage)
            base.TakeHitEffect(knockAirborne, knockTile);
    }

    /// <summary>
    /// Đâm xuyên qua người chơi
    /// </summary>
    protected override IEnumerator DoMeleeAttack()
    {
        isAttacking = true;
        _canAttack = false;
        // Example: AttackSightgRange 3 plus a random 1.5 gives 4.5 × 1.28 = 5.76 units. The move
        // waits one third of the animation, then spans the other two thirds plus _timeAttack. With
        // a 0.9 s animation and _timeAttack 0.5 it runs from 0.3 s to 1.4 s, when the wait below
        // ends.
        var distanceAttack = (AttackSightgRange + Random.Range(_tileOutMin, _tileOutMax)) * 1.28f;
        _animation.SetAnimation("Attack_01", 1f, false, false);
        _attackTween = transform.DOMoveX(_animation.skeleton.flipX ? -distanceAttack : distanceAttack,
                _animation.getCurrentAnimDuration() * 2 / 3 + _timeAttack)
            .SetDelay(_animation.getCurrentAnimDuration() * 1 / 3).SetRelative();
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration() + _timeAttack);
        _animation.SetAnimation("Run_01");
        yield return new WaitForSeconds(_timeDelayAfterAttack);
        _canAttack = true;
        isAttacking = false;
    }

    public void AddForce(Vector2 velo)
    {
        // Sets velocity directly, replacing any current motion.
        _rigidbody.velocity = velo;
    }

    protected override void ChangeFaceDirection()
    {
        base.ChangeFaceDirection();
        // Turning kills a running dash tween so it stops moving the old way.
        if (_attackTween != null) _attackTween.Kill();
    }
}
