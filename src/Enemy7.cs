/*
 * Runner that moves every frame in its facing direction. Being hit switches it to the faster
 * Run_02 gait, because TakeDamageAnimation sets HighSpeedMode before the base hit animation plays.
 */
using System.Collections;
using UnityEngine;

public class Enemy7 : Enemy
{
    protected override void Awake()
    {
        base.Awake();
        startPos   = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        base.Update();
        DoMove();
    }

    protected override void DoMove()
    {
        // No movement unless the game is playing and the enemy is alive, not hit and on the
        // ground.
        if(GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround)
            return;

        var currentSpeed        = HighSpeedMode ? FastSpeed : NormalSpeed;
        // A flipped skeleton gives negative speed, so it runs left.
        CurrentSpeed              = _animation.skeleton.flipX ? -currentSpeed : currentSpeed;
        _animation.SetAnimation(HighSpeedMode ? "Run_02" : "Run_01", 1f, true);
        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }

    IEnumerator DoStopRunning()
    {
        yield return new WaitUntil(() => !IsFreezed);
        _animation.loop = false;
        _animation.AnimationName = "Run_Stop_01";
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
    }
    
    protected override void BackToDefaultAnimation()
    {
        if(isDead)
            return;
        // Returning from a hit keeps whichever gait HighSpeedMode selects.
        _animation.SetAnimation(HighSpeedMode ? "Run_02" : "Run_01", 1f, true);
    }

    protected override void TakeDamageAnimation()
    {
        HighSpeedMode = true;
        base.TakeDamageAnimation();
    }
}
