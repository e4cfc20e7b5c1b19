/*
 * Drives a stationary ranged enemy whose Update replaces the base one. It runs only while the game
 * is Playing, the animation exists and the enemy is alive, and it keeps turning to face the player
 * each frame. Within 1.28 times the sight range it repeats an attack cycle: 0.5 seconds of idle, a
 * 0.86-second attack clip, then 1.5 seconds of idle, with isAttacking preventing overlap. A hit
 * stops that cycle, plays a 0.4-second hit clip and sets _glitching, which makes Update start
 * DoGlitching.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy13 : Enemy
{
    [SerializeField] [SpineAnimation] protected string _idleAni;
    
    [SpineAnimation, SerializeField] protected string _attackAni;

    protected override void Awake()
    {
        base.Awake();
        startPos = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
        
    }

    protected override void Update()
    {
        if(GameManager.Instance.gameState!=GameState.Playing || !_animation || isDead) return;

        var dis = Vector2.Distance(PlayerController.Instance.transform.position, transform.position);
        _animation.skeleton.FlipX = IsFacingLeft();

        // Outside this range the enemy only keeps facing the player; attacks and glitch effects
        // wait until the player comes closer.
        if(dis > SightgRange* 1.28f) return;

        if (!isTakingDamage && !isAttacking)
        {
            _attackRoutine = StartCoroutine(DoRangeAttack());
        }

        if (_glitching)
        {
            StartCoroutine(DoGlitching());
        }
    }

    protected override IEnumerator DoRangeAttack()
    {
        FaceFollowTarget();
        isAttacking = true;
        _animation.SetAnimation(_idleAni, 1, true);
        yield return new WaitForSeconds(0.5f);
        
        _animation.SetAnimation(_attackAni, 1, false);
        yield return new WaitForSeconds(0.86f);
        
        _animation.SetAnimation(_idleAni, 1, true);

        yield return new WaitForSeconds(1.5f);
        isAttacking = false;
    }

    protected override IEnumerator GettingDamage()
    {
        // Stops the attack coroutine started by Update, if one is running.
        if (_attackRoutine != null) StopCoroutine(_attackRoutine);
        isAttacking = false;
        _glitching = true;

        _animation.SetAnimation("Hit_01", 1, false);

        yield return new WaitForSeconds(0.4f);

        isTakingDamage = false;
        BackToDefaultAnimation();
    }
}
