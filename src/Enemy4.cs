/*
 * Charging ground enemy. It walks at NormalSpeed; when a target comes into sight it plays a 1.1 s
 * wind-up and then runs at FastSpeed (set to 7 in Start). Invoke turns high-speed mode off again
 * after _highSpeedModeTimeOut seconds.
 */
using System.Collections;
using UnityEngine;

public class Enemy4 : Enemy
{
    private bool _isPreparing;
    [Space(10)]
    [SerializeField]
    private float _highSpeedModeTimeOut = 3f;
    
    protected override void Awake()
    {
        base.Awake();
        startPos = transform.position;
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
        FastSpeed = 7f;
    }
    
    protected override void Update()
    {
        base.Update();
        DoMove();
    }

    protected override void DoMove()
    {
        if(GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround)
            return;

        // _isPreparing and HighSpeedMode stop a second wind-up from starting while one is running
        // or the charge is active.
        if (IsTargetInSight && !_isPreparing && !HighSpeedMode)
        {
            StartCoroutine(prepareForRunnning());
        }

        if (_isPreparing)
        {
            return;
        }

        if (isTaunting)
        {
            // While taunting, it turns toward the player each frame.
            _animation.skeleton.flipX = transform.position.x < PlayerController.Instance.transform.position.x
                ? false
                : true;
        }
        var currentSpeed        = HighSpeedMode ? FastSpeed : NormalSpeed;
        // The sign comes from the flip, so a flipped skeleton moves left.
        CurrentSpeed              = _animation.skeleton.flipX ? -currentSpeed : currentSpeed;
        _animation.SetAnimation(HighSpeedMode ? "Run_02" : "Run_01", 1f, true);
        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }

    protected virtual IEnumerator prepareForRunnning()
    {
        yield return new WaitUntil(() => !IsFreezed);
        _isPreparing = true;
        _animation.SetAnimation("Prepare_Run_02", 1f, false);
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(1.1f);
        _isPreparing     = false;
        HighSpeedMode    = true;
        
        // With the default 3 s, the charge lasts 3 s after the wind-up ends.
        Invoke(nameof(ResetHighSpeedMode), _highSpeedModeTimeOut);
    }

    void ResetHighSpeedMode()
    {
        HighSpeedMode = false;
    }

    protected override void BackToDefaultAnimation()
    {
        if(isDead)
            return;
        _animation.SetAnimation("Run_01", 1f, true);
    }
}
