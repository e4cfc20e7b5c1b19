/*
 * Shield-bearing melee enemy. While its target is in sight it advances at FastSpeed with the
 * shield animation, and every damage entry of an incoming hit is divided by _damageDecreaseTime.
 * Otherwise it runs at NormalSpeed and takes full damage. When the target enters attack sight on
 * the ground, it swings once, holds the shield stance for _timeAfterAttack, then resumes.
 * TakeDamage handles damage itself without calling the base version.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Enemy35 : Enemy
{
    #region spine animation

    [Header("Anim enemy")]
    [SpineAnimation] [SerializeField] protected string _animAttack;
    [SpineAnimation] [SerializeField] protected string _animMoveShield;
    [SpineAnimation] [SerializeField] protected string _animStandShield;
    [SpineAnimation] [SerializeField] protected string _animTakeDamageShield;
    [SpineAnimation] [SerializeField] protected string _animDead;

    #endregion

    #region modified comp variable

    /// <summary>
    /// khoang cach attack tile
    /// </summary>
    [Header("Tile modified")]
    [SerializeField]
    private float _tileAttack = 2;

    /// <summary>
    /// Tốc độ khi đưa khiên khi đánh
    /// </summary>
    [SerializeField]
    private float _speedWhenShield = 1f;

    /// <summary>
    /// Time delay sau mỗi lần đánh
    /// </summary>
    [SerializeField]
    private float _timeAfterAttack = 1f;

    #endregion

    #region modified normal variable

    /// <summary>
    /// Tỷ lệ nhận sát thương
    /// </summary>
    [Header("Enemy modified")]
    [SerializeField]
    protected float _damageDecreaseTime = 2;

    #endregion

    protected override void Update()
    {
        base.Update();
        // Airborne or mid-attack frames do nothing, so only one melee coroutine runs at a time.
        if (!isOnGround || isAttacking) return;
        if (IsTargetInAttackSight)
        {
            _attackRoutine = StartCoroutine(DoMeleeAttack());
        }
        else
        {
            DoMove();
        }
    }

    protected override void DoMove()
    {
        // Movement is skipped while paused, game over, ready, dead, hurt or airborne.
        if (GameManager.Instance.gameState != GameState.Pausing &&
            GameManager.Instance.gameState != GameState.GameOver &&
            GameManager.Instance.gameState != GameState.Ready && _animation && !isDead &&
            !isTakingDamage && isOnGround)
        {
            if (isTaunting && !isAttacking)
            {
                // When taunted it turns toward the player: flipX is set when the player is to its
                // left.
                _animation.skeleton.flipX = !(transform.position.x < PlayerController.Instance.transform.position.x);
            }

            _animation.SetAnimation(IsTargetInSight ? _animMoveShield : "Run_01");
            var speed = IsTargetInSight ? FastSpeed : NormalSpeed;
            CurrentSpeed = _animation.skeleton.flipX ? -speed : speed;

            isMoving = true;
            transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
        }
    }

    /// <summary>
    /// cho phép quái đứng imotion và tấn công người chơi
    /// </summary>
    protected override IEnumerator DoMeleeAttack()
    {
        isAttacking = true;
        _animation.SetAnimation("Attack_01", 1f, false, false);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        _animation.SetAnimation(_animStandShield);
        // The shield stance is held for _timeAfterAttack before isAttacking clears and Update may
        // start another swing.
        yield return new WaitForSeconds(_timeAfterAttack);
        isAttacking = false;
    }

    protected override void TakeDamage(WeaponInfor weapon, bool hasDebuff)
    {
        if (HasTauntingState)
        {
            isTaunting = true;
            // Taunting is ended by a name-based Invoke after tauntingTimeOut seconds.
            Invoke("ResetTauntingState", tauntingTimeOut);
        }
        float damage = Singleton<SpecCharacterManager>.Instance.GetDmgWeapon(weapon, true);
        var realDamage = 0f;
        var itemTuple = Singleton<SpecCharacterManager>.Instance.GetArrayDmgAndCritWeapon(weapon);
        var dmgArray = itemTuple.Item1;
        var typeArray = itemTuple.Item2;
        // Example: dmgArray {100, 50} with _damageDecreaseTime 2 becomes {50, 25} and realDamage
        // is 75, so damage is lowered by 75; the halved values are also what ShowDamage displays.
        if (IsTargetInSight)
        {
            for (int i = 0; i < dmgArray.Length; i++)
            {
                var dmg = dmgArray[i];
                dmgArray[i] /= _damageDecreaseTime;
                realDamage += dmg - dmgArray[i];
            }
        }

        damage -= realDamage;

        // A hit clears the attack flag and marks the enemy as taking damage, which also halts
        // DoMove.
        isAttacking = false;
        isTakingDamage = true;
        StopCoroutine(GettingDamage());

        _currentHp -= damage;

        this.UpdateHeathBarState();
        _hpBar.setCurrentHP(_currentHp, _maxHP);
        TextDamageController.instance.ShowDamage(dmgArray, typeArray, transform, Type == EnemyType.MINIBOSS ? new Vector3(2.4f, 2.4f, 1) : new Vector3(2f, 2f, 1));
        StartCoroutine(GettingDamage());

        // On death the camera shake gets 1 instead of 0, and HP is clamped to 0 before GoDie.
        if (_currentHp < 0)
        {
            GameManager.Instance.ShakeCamera(1);
            _currentHp = 0;
            GoDie(false, true, true, weapon);
        }
        else
        {
            GameManager.Instance.ShakeCamera(0);
        }
    }

    protected override void GoDie(bool immediately = false, bool dropMaterial = true, bool dropCoin = true,
        WeaponInfor weaponInfo = null)
    {
        base.GoDie(immediately, dropMaterial, dropCoin, weaponInfo);
        // The dead animation is set after base.GoDie and does not loop.
        _animation.SetAnimation(_animDead, 1f, false, false);
    }

    protected override void TakeDamageAnimation()
    {
        base.TakeDamageAnimation();
        // Shield hit reaction while the target is in sight, plain Hit_01 otherwise.
        _animation.SetAnimation(IsTargetInSight ? _animTakeDamageShield : "Hit_01", 1f, false, false);
    }
}
