/*
 * Drives a plant enemy that is either placed in the level or summoned from a seed. A placed plant
 * stays dormant, with contact damage off, until one of three things happens. It grows up when the
 * player comes within 2.6 by 2.56 units or a sword effect skill hits it. Taking damage marks it
 * grown at once. Summoned plants grow up just after Start when Turn is positive. Growing plays a
 * jump clip whose Spine events set the jump velocity and gravity, then turns contact damage on.
 * Once grown, the plant alternates short melee attacks with a one-second cooldown and moves
 * otherwise, and every wait pauses while it is frozen.
 */
using System;
using System.Collections;
using System.Security.Principal;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Enemy9 : Enemy
{
    [SerializeField] protected float JumpHeight;
    [SerializeField] protected float JumpWidth;
    public Enemy8 EnemyParent;
    public GameObject AppearEF;
    /// <summary>
    /// Read only after Start's half-second wait, by which time SummonSeedController has set it on
    /// plants it spawns.
    /// </summary>
    public bool IsSummoned;
    
    private bool _canMove;
    private bool _growed;
    private bool _startedGrowing;
    /// <summary>
    /// UnsummonSeedController sets this to 0; only summoned plants with Turn 1 drop loot when they
    /// die.
    /// </summary>
    public int Turn=1;

    protected override IEnumerator Start()
    {
        yield return base.Start();
        _animation.state.Event += HandleAnimationEvent;
        _growed = false;

        // Contact damage stays off until the jump event fires or the grow-up finishes.
        OpenColliderDamage = false;
        _animation.loop = true;
        _animation.AnimationName = "Idle_11";
        yield return StartCoroutine(Utilities.WaitFor(0.5f));

        if (!IsSummoned)
            yield break;

        if(Turn>0) 
            StartCoroutine(DoGrowUp());
    }

    protected override void Update()
    {
        // Skips all work, base.Update included, while the plant is 16 or more units from the
        // player on x or 6 or more on y. The check compares absolute coordinates, so x = -3 and x
        // = 3 count as 0 apart.
        if (Mathf.Abs(Mathf.Abs(transform.position.x) - Mathf.Abs(PlayerController.Instance.transform.position.x)) >= 16f 
            || Mathf.Abs(Mathf.Abs(transform.position.y) - Mathf.Abs(PlayerController.Instance.transform.position.y)) >= 6)
        {
            return;
        }
        
        base.Update();

        if (!isOnGround || GameManager.Instance.gameState!=GameState.Playing) return;
        
        if (IsSummoned)
        {
            DoCycleAction();
        }
        else if(!_growed)
        {
            var collDistance = Mathf.Abs(transform.position.x - PlayerController.Instance.transform.position.x);

            if (collDistance <= 2.6f )
            {
                var collyDistance = Mathf.Abs(transform.position.y - PlayerController.Instance.transform.position.y);
                // _startedGrowing lets the player's approach start the grow-up only once, even
                // though _growed is set only when the jump ends.
                if (collyDistance <= 2.56f && !_startedGrowing)
                {
                    _startedGrowing = true;
                    StartCoroutine(DoGrowUp());
                }
            }
        }
        else
        {
            DoCycleAction();
        }
    }

    private void DoCycleAction()
    {
        if (IsTargetInAttackSight)
        {
            if (!isAttacking && !isTakingDamage && canDoAttack)
            {
                StartCoroutine(DoMeleeAttack());
            }
        }
        else
        {
            if (isAttacking || isTakingDamage) return;
            
            // MiniMode moves with DoMove2 instead of DoMove.
            if (GameManager.Instance.gameMode == GameMode.MiniMode)
            {
                DoMove2();
            }
            else
            {
                DoMove();
            }
        }
    }

    private IEnumerator DoGrowUp()
    {
        yield return new WaitUntil(() => !IsFreezed);

        AppearEF.Spawn(transform.position);
        _animation.SetAnimation("Jump_01", 1f, false);
        
        yield return new WaitUntil(() => !IsFreezed);

        // Waits for the jump clip's length plus 0.3 seconds before the plant may act.
        yield return StartCoroutine(Utilities.WaitFor(_animation.getCurrentAnimDuration() + 0.3f));

        _canMove = true;
        _growed = true;
        OpenColliderDamage = true;
    }

    protected override IEnumerator DoMeleeAttack()
    {
        yield return new WaitUntil(() => !IsFreezed);

        isAttacking = true;
        // canDoAttack stays false through the attack and through DoIdle's cooldown. A new attack
        // therefore waits at least 1.66 seconds (0.3 + 0.1 + 0.26 of attack plus 1 of idle),
        // longer if the plant is frozen.
        canDoAttack = false;

        _animation.SetAnimation("Attack_01", 1f, false);

        yield return new WaitUntil(() => !IsFreezed);
        
        yield return new WaitForSeconds(0.3f);
        SetAttackBox(true);
        
        yield return new WaitUntil(() => !IsFreezed);

        yield return new WaitForSeconds(0.1f);
        SetAttackBox(false);
        
        yield return new WaitUntil(() => !IsFreezed);

        yield return new WaitForSeconds(0.26f);
        isAttacking = false;

        StartCoroutine(DoIdle());
    }

    protected IEnumerator DoIdle()
    {
        yield return new WaitUntil(() => !IsFreezed);
        
        canDoAttack = false;
        _animation.SetAnimation("Idle_01", 1f, true);

        yield return new WaitUntil(() => !IsFreezed);
        
        yield return new WaitForSeconds(1f);
        canDoAttack = true;
    }

    /// <summary>
    /// The hitbox is the collider offset moved 0.57 units toward the facing side; turning it off
    /// centres the offset again at the same 0.69 height.
    /// </summary>
    private void SetAttackBox(bool on)
    {
        var offset = on ? new Vector2(_animation.skeleton.flipX ? -0.57f : 0.57f, 0.69f) : new Vector2(0, 0.69f);
        _collider.offset = offset;
    }

    void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "Jump_Action":
                HandleJumpAction();
                break;
            case "Jump_Max":
                HandleJumpMax();
                break;
            case "Jump_Out":
                HandleJumpOut();
                break;
        }
    }

    /// <summary>
    /// The Jump_Action event launches the plant with JumpWidth and JumpHeight as its velocity and
    /// turns contact damage on.
    /// </summary>
    protected void HandleJumpAction()
    {
        OpenColliderDamage = true;
        _rigidbody.velocity = new Vector2(JumpWidth, JumpHeight);
    }

    /// <summary>
    /// The Jump_Max event stops the rise and raises gravity to 3.2 for a quick fall; Jump_Out then
    /// sets it back to 1.
    /// </summary>
    protected void HandleJumpMax()
    {
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0f);
        _rigidbody.gravityScale = 3.2f;
    }
    
    protected void HandleJumpOut()
    {
        _rigidbody.gravityScale = 1f;
    }

    protected override void GoDie(bool immediately = false, bool dropMaterial = true, bool dropCoin = true, WeaponInfor weaponInfo = null)
    {
        if (EnemyParent != null)
            EnemyParent.countSeed--;

        // Materials and coins drop only for summoned plants from turn 1; placed plants and plants
        // from later turns drop neither.
        var canDrop = Turn.Equals(1) && IsSummoned;
        
        base.GoDie(immediately, canDrop, canDrop);
    }

    /// <summary>
    /// A dormant placed plant ignores sword hits until it has grown.
    /// </summary>
    protected override void TriggerSword()
    {
        if(IsSummoned)
            base.TriggerSword();
        
        else if (_growed)
        {
            base.TriggerSword();
        }
    }

    protected override void TriggerSwordEffectSkill(Transform target=null)
    {
        if(IsSummoned)
            base.TriggerSwordEffectSkill(target);
        
        else if (_growed)
        {
            base.TriggerSwordEffectSkill(target);
        }
        else
        {
            // A sword effect skill that hits a dormant plant starts its grow-up instead of
            // applying its effect.
            StartCoroutine(DoGrowUp());
        }
    }

    protected override void TakeDamageAnimation()
    {
        base.TakeDamageAnimation();
        // Any damage marks the plant as grown, skipping the grow-up jump.
        _growed = true;
    }
}
