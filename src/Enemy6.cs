/*
 * Flying enemy that patrols in the air until its first hit knocks it down. While _flyMode is set,
 * Update moves it horizontally each frame. The first TakeDamage only clears _flyMode and applies
 * no damage. Update then starts DoDrop, which swaps to the lying collider, plays the hit animation
 * and turns on gravity. Once _dropping is set and ground is detected, DoLie plays the landing
 * animation. After 0.8 s DoLie marks the enemy _dropped, restores the main collider and leaves it
 * idling on the ground. Damage only reaches the base once it is out of fly mode and not dropping.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Enemy6 : Enemy
{
    public bool StartRightWay;
    private  bool _flyMode = true;
    private bool _dropping;
    private bool _dropped;

    [SerializeField]
    private Collider2D _lieCollider;

    protected override IEnumerator Start()
    {
        yield return base.Start();
        RegisterTrackingEvents();
        _lieCollider.enabled = false;
    }

    protected override void Update()
    {
        base.Update();
        if (_flyMode)
        {
            doMove();
        }
        else if (!_dropped)
        {
            // _dropping is set inside DoDrop after its freeze wait, not here.
            if (!_dropping)
            {
                StartCoroutine(DoDrop());
            }
            else
            {
                // Landing is checked only after DoDrop has marked the fall as started.
                if (isOnGround)
                {
                    StartCoroutine(DoLie());
                }
            }
        }
    }

    protected override bool CheckFaceWall()
    {
        // Once it is on the ground, walls never turn it.
        if(_dropped)
            return false;
        
        if (!GameManager.Instance)
        {
            return true;
        }
        
        // Casts a box 0.3 wide and as tall as the collider, 1.5 units ahead in the facing
        // direction.
        _hits = Physics2D.BoxCastAll(_collider.transform.position, new Vector2(0.3f, _collider.bounds.size.y),
            0, _animation.skeleton.flipX ? Vector2.left : Vector2.right, 1.5f,
            GameManager.Instance._groundMask);
        if (_hits.Any(hit => !hit.collider.isTrigger))
        {
            ChangeFaceDirection();
            return true;
        }

        return false;
    }
    
    protected override bool CheckOnGround()
    {
        if (!GameManager.Instance)
        {
            return true;
        }
        
        // Casts a thin box as wide as _boundsize.x, 0.5 down from the animation transform. Null
        // colliders and triggers are ignored.
        _hits = Physics2D.BoxCastAll(_animation.transform.position, new Vector2(_boundsize.x, 0.1f),
            0, Vector2.down, 0.5f, GameManager.Instance._groundMask);
        return _hits.Where(t => t.collider != null).Any(t => !t.collider.isTrigger);
    }
    #region Actions

    protected void doMove(bool drop = false)
    {
        if(!drop)
            _animation.SetAnimation("Action_01", 1f, true, false);
        // The drop variant uses a fixed speed of 10 and leaves the current animation in place.
        var currentSpeed        = drop ? 10f : NormalSpeed;
        CurrentSpeed              = _animation.skeleton.flipX ? -currentSpeed : currentSpeed;
        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }

    protected IEnumerator DoDrop()
    {
        yield return new WaitUntil(() => !IsFreezed);
        _dropping = true;
        // The main collider is disabled while the lying collider is active during the fall. DoLie
        // swaps them back after landing.
        _collider.enabled = false;
        _lieCollider.enabled = true;
        _animation.SetAnimation("Hit_01", 1f, false, false);
        _rigidbody.gravityScale = 2f;
        // A small rightward push that is applied once, no matter which way the enemy faces.
        _rigidbody.AddForce(new Vector2(2f, 0),ForceMode2D.Force);
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(0.3f);
    }

    protected IEnumerator DoLie()
    {
        yield return new WaitUntil(() => !IsFreezed);
        _animation.SetAnimation("Action_11", 1f, false, false);
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(0.8f);
        _dropping    = false;
        _dropped     = true;
        _animation.SetAnimation("Idle_11", 1f, true, false);
        _collider.enabled       = true;
        _lieCollider.enabled    = false;
    }

    protected IEnumerator DoIdle()
    {
        _dropping = true;
        yield return null;
    }
    
    #endregion

    #region Animation handler

    private void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "":
                break;
        }
    }

    private void RegisterTrackingEvents()
    {
        _animation.state.Event += HandleAnimationEvent;
    }
    
    /// <summary>
    /// Always passes false for changeVelo, whatever the caller asked for.
    /// </summary>
    protected override void TakeHitEffect(bool changeVelo = true)
    {
        base.TakeHitEffect(false);
    }
    #endregion

    protected override void TakeDamage(WeaponInfor weapon, bool hasDebuff)
    {
        // Hits are ignored entirely while falling.
        if (_dropping)
        {
            return;
        }

        if (!_flyMode)
        {
            // The hasDebuff argument is replaced with the player's own HasBuffDebuff result.
            base.TakeDamage(weapon, PlayerController.Instance.HasBuffDebuff());
        }
        else
        {
            _flyMode = false;
        }
    }
    protected override void ChangeFaceDirection()
    {
        if(_dropping || _dropped)
            return;
        base.ChangeFaceDirection();
    }

    protected override IEnumerator GettingDamage()
    {
        yield return new WaitUntil(() => !IsFreezed);
        // Waits for the current animation's length, then ends the hit state.
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        isTakingDamage = false;
        BackToDefaultAnimation();
    }
    
    protected override void TakeDamageAnimation()
    {
        if(_dropping || _dropped)
            return;
        _glitching               = true;
        _animation.SetAnimation("Hit_11", 1f, false, false);
    }
    protected override void BackToDefaultAnimation()
    {
        // Always the grounded idle, because damage only goes through once the enemy has left fly
        // mode.
        _animation.SetAnimation("Idle_11", 1f, true, false);
    }
}
