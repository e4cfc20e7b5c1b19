/*
 * Drives a hopping enemy. While the target is in sight and no attack runs, Update starts a jump
 * coroutine that waits for ground contact, plays Action_01 and returns to idle once that clip's
 * length has passed. The hop's physics come from Spine animation events: one sets the launch
 * velocity, one cancels upward speed and raises gravity, and one restores gravity. The _canJump
 * flag gates jumps: each jump and each idle clears it, and WaitIdle sets it again 1.5 seconds
 * after idle starts.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;
using Event = Spine.Event;
using Random = UnityEngine.Random;

public class Enemy16 : Enemy
{
   
    protected int _countJump=0;
    [SerializeField]
    [Space(10)]
    [Range(0, 20)]
    protected float jumpHeight;
    [Range(0, 20)]
    [Space(10)]
    [SerializeField]
    protected float jumpWidth;
    [Range(0, 20)]
    [SerializeField]
    protected float attackJumpHeight;
    [Range(0, 20)]
    [SerializeField]
    protected float attackJumpWidth;
   
    protected bool _canJump = true;
    private bool _isJumping = false;
    private bool _justJump = false;
    protected override void Awake()
    {
        base.Awake();
    }



    protected override IEnumerator Start()
    {
        // Subscribing before base.Start lets HandleAnimationEvent receive the Jump_Action,
        // Jump_Max and Jump_Out events that give the hop its motion.
        _animation.state.Event += HandleAnimationEvent;

        _canJump = true;
        yield return base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // While hit, no jump or idle is started here; GettingDamage restores the default animation
        // when the hit clip ends.
        if(isTakingDamage) return;
        if (IsTargetInSight)
        {
            if (!isAttacking)
            {
                if (_canJump)
                {
                    DoJump();
                }
            }
        }
        else if(!_isJumping)
        {
            // Idle is forced only when no jump is in flight, so a hop that has started can finish
            // even after the target leaves sight.
            DoIdle();
        }
    }


    protected void DoJump()
    {
        // The guard repeats Update's checks so a call from elsewhere cannot start a second jump
        // while airborne or hit. Clearing _canJump before the coroutine starts stops Update from
        // calling again on the next frame.
        if(isDead||isTakingDamage||!isOnGround || !_canJump) return;
        _canJump = false;
        StartCoroutine(Jump());
    }

    protected IEnumerator Jump()
    {
        // A jump only begins from the ground, so a call made in mid-air waits for landing.
        yield return new WaitUntil(() => isOnGround);
        
        _isJumping = true;
        _countJump++;
        
        _animation.timeScale = 1f;
        _animation.SetAnimation("Action_01", 1, false);
        // EndJump gets the jump clip's length, so idle resumes when the animation ends, wherever
        // physics has left the body.
        yield return StartCoroutine(EndJump(_animation.getCurrentAnimDuration()));
    }

    protected IEnumerator EndJump(float time)
    {
        yield return new WaitForSeconds(time);
        _isJumping = false;
        DoIdle();

    }

    protected void DoIdle()
    {
        // Only WaitIdle sets _canJump back to true, 1.5 seconds later, which spaces jumps by the
        // jump clip plus that pause.
        _canJump = false;

        isAttacking = false;
       _animation.SetAnimation("Idle_01", 1, true);

        StartCoroutine(WaitIdle());

    }

    IEnumerator WaitIdle()
    {
        yield return new WaitForSeconds(1.5f);
        _canJump = true;

    }
    
    

    protected override IEnumerator GettingDamage()
    {
        // E0 instances skip the whole reaction, including the reset of isTakingDamage below.
        if (id == EnemyTypeID.E0) yield break;
        
        
        FaceFollowPlayer();
        TakeDamageAnimation();

        
        // Waits for the length of the hit animation that TakeDamageAnimation has just set.
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        isTakingDamage = false;
        BackToDefaultAnimation();
    }

    protected override void BackToDefaultAnimation()
    {
        if (isDead)
            return;
        _animation.timeScale = 1f;
        _animation.AnimationName = "Idle_01";
    }
    
    private void HandleAnimationEvent(TrackEntry entry, Event e)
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

    protected  void HandleJumpAction()
    {
        // The sign of the horizontal speed follows facing: a flipped skeleton jumps left. For
        // example, jumpWidth 3 with flipX gives an x velocity of -3. The field itself is
        // overwritten, so its magnitude stays the same while its sign tracks the last jump.
        jumpWidth =_animation.skeleton.flipX?-Mathf.Abs(jumpWidth):Mathf.Abs(jumpWidth);
        _rigidbody.velocity = new Vector2(jumpWidth, jumpHeight);
    }

    protected  void HandleJumpMax()
    {
        // At the apex, vertical speed is zeroed and gravity is raised to 3.2, so the fall is
        // quicker than the rise. Jump_Out puts gravity back to 1.
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0);
        _rigidbody.gravityScale = 3.2f;
    }

    protected  void HandleJumpOut()
    {
        _rigidbody.gravityScale = 1f;
    }
}
