/*
 * Hopping enemy that jumps repeatedly while no target is in sight, and reverses direction after a
 * set number of jumps. DoJump starts Jump, which waits for ground, plays the looping jump
 * animation and then hands over to EndJump. EndJump re-enables jumping after the animation's
 * duration. _canJump gates this so only one jump cycle runs at a time. The motion itself comes
 * from Spine events: Jump_Action launches, Jump_Max stops the rise and raises gravity, and
 * Jump_Out restores gravity. The sign of jumpWidth encodes facing and is kept in step with the
 * skeleton flip.
 */
using System.Collections;
using UnityEngine;

public class Enemy2 : Enemy
{
    #region Fields

    /// <summary>
    /// Counts jumps since the last direction change and is compared against stepToChangeDirection.
    /// </summary>
    private int _countJump;
        
    [SerializeField, Range(0, 20), Space(10)]
    protected float jumpHeight;

    [SerializeField, Range(0, 20), Space(10)]
    protected float jumpWidth;

    [SerializeField, Range(0, 20)]
    protected float attackJumpHeight;

    [SerializeField, Range(0, 20)]
    protected float attackJumpWidth;
    
    [SerializeField]
    protected int stepToChangeDirection;
    
    private bool _isJumping;
    
    private bool _isAttacking;
    private bool _canJump = true;

    #endregion
    
    #region Unity Methods

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateAnimationDirection();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        // Base Start runs as its own coroutine, so the event hook and facing are set up without
        // waiting for it to finish.
        StartCoroutine(base.Start());
        _animation.state.Event += HandleAnimationEvent;
        UpdateAnimationDirection();
        _canJump = true;
        yield return null;
    }

    protected override void Update()
    {
        base.Update();
        if (IsTargetInSight)
        {
            
        }
        else
        {
            DoJump();
        }
    }

    #endregion
    
    #region Enemy's Actions

    protected override void DoMove()
    {
        
    }

    private void DoJump()
    {
        if(isDead || isTakingDamage || !isOnGround || !_canJump)
            return;
        // Cleared before the coroutine starts, so DoJump calls from later frames return early
        // until EndJump sets it again.
        _canJump = false;
        // Example with stepToChangeDirection 3: jumps one to three raise the count to 3. The
        // fourth DoJump then flips, resets the count to 0, and Jump raises it to 1, so the
        // direction changes every three jumps. A value of 0 flips on every jump.
        if (_countJump >= stepToChangeDirection)
        {
            ChangeFaceDirection();
            _countJump = 0;
        }
        StartCoroutine(Jump());
    }

    private IEnumerator Jump()
    {
        // The count only rises once the enemy is grounded and unfrozen and the jump actually
        // begins.
        yield return new WaitUntil(() => isOnGround && !IsFreezed);
        _isJumping       = true;
        _countJump++;
        _animation.timeScale = 0.8f;
        _animation.loop = true;
        _animation.AnimationName = "Action_01";
        yield return StartCoroutine(EndJump(_animation.getCurrentAnimDuration()));
    }

    private IEnumerator EndJump(float time)
    {
        // A freeze delays the end of the jump, so _canJump stays false while frozen.
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(time);
        _canJump         = true;
        _isJumping       = false;
    }

    protected override void ChangeFaceDirection()
    {
        base.ChangeFaceDirection();
        // Keeps the sign of jumpWidth matching the new flip, because HandleJumpAction uses it
        // directly as horizontal velocity.
        jumpWidth     = _animation.skeleton.flipX ? -Mathf.Abs(jumpWidth) : Mathf.Abs(jumpWidth);
    }

    public override void SetFaceDirection(bool left)
    {
        _animation.skeleton.flipX = left;
        jumpWidth = left ? -Mathf.Abs(jumpWidth) : Mathf.Abs(jumpWidth);
        isTaunting    = false;
    }

    protected void UpdateAnimationDirection()
    {
        if (_animation && _animation.skeleton != null)
        {
            // A negative jumpWidth means facing left.
            _animation.skeleton.flipX = jumpWidth < 0 ? true : false;
        }
    }

    #endregion
    
    #region Animation Controll

    protected override void BackToDefaultAnimation()
    {
        if(isDead)
            return;
        _animation.timeScale = 1;
        _animation.AnimationName = "Action_01";
    }

    protected override void TakeDamageAnimation()
    {
        _animation.loop          = true;
        _animation.timeScale     = 1;
        _animation.AnimationName = "Hit_01";
        _glitching               = true;
    }
    
    #endregion

    #region Animation Events

    private void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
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
            default:
                break;
        }
    }

    protected void HandleJumpAction()
    {
        // The launch is tied to the animation event, so it lines up with the take-off frame rather
        // than with the moment the animation starts.
        _rigidbody.velocity = new Vector2(jumpWidth, jumpHeight); 
    }

    protected void HandleJumpMax()
    {
        // Cancels upward speed at the apex and triples gravity so the descent is faster than the
        // rise.
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0); 
        _rigidbody.gravityScale = 3.2f;
    }

    protected void HandleJumpOut()
    {
        _rigidbody.gravityScale = 1;
    }

    protected override bool CheckFaceAir()
    {
        return false;
    }

    #endregion
}
