/*
 * Runs an enemy that, while the player is within DisTileAtk, accumulates time and attacks every
 * TimeAtk seconds. From 5 units or more it plays Attack01 and spawns a pooled E17Bullet after 0.6
 * seconds; closer, it plays Attack02. Both attacks return to a randomly chosen idle, which also
 * resets the timer.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class Enemy17 : Enemy
{
    public GameObject E17Riu;
    
    private float _time;
    private float _dis;
    [SpineAnimation] public string Idle01;
    [SpineAnimation] public string Idle02;
    [SpineAnimation] public string Attack01;
    [SpineAnimation] public string Attack02;
    public float TimeAtk = 2;
    public float DisTileAtk = 10;

    protected override void Awake()
    {
        base.Awake();
        startPos = transform.position;
    }

    protected override IEnumerator Start()
    {
        if (gameObject.activeSelf)
        {
            SetAniIdle();
        }

        yield return base.Start();
    }

    protected override void Update()
    {
        // base.Update is not called; this method alone decides facing and attacks each frame.
        if(GameManager.Instance.gameState != GameState.Playing || !_animation || isDead) return;
        _animation.skeleton.FlipX = IsFacingLeft();
        _dis = Vector2.Distance(PlayerController.Instance.transform.position, transform.position);


        // Out of range the timer pauses without resetting, so it resumes from where it stopped.
        if (_dis > DisTileAtk) return;
        _time += Time.deltaTime;
        if (_time >= TimeAtk)
        {
            _time = 0;
            // Example: with TimeAtk 2, a player 7 units away gets Attack01 every 2 seconds, and
            // one 3 units away gets Attack02.
            if (_dis >= 5)
            {
                _animation.SetAnimation(Attack01,1,false);
                _attackRoutine = StartCoroutine(DoRangeAttack());
            }
            else
            {
                _animation.SetAnimation(Attack02,1,false);
                StartCoroutine(EndAttack2());
            }
        }
        
        
        
        if(_glitching)
            StartCoroutine(DoGlitching());
    }

    protected override IEnumerator DoRangeAttack()
    {
        
        yield return new WaitForSeconds(0.6f);

        // The spawn offset mirrors with facing: 2.6 units ahead and 2.2 up. Reparenting to
        // DropItemSystem detaches the projectile, so it no longer moves with this enemy.
        GameObject b = ObjectPoolExtensions.Spawn(E17Riu,transform,new Vector3(_animation.skeleton.FlipX ? -2.6f : 2.6f,2.2f,0));
        b.transform.parent = DropItemSystem.Instance.transform;
        
        b.GetComponent<E17Bullet>().Init(this,_dis,_animation.skeleton.FlipX);
        
         yield return new WaitForSeconds(1.3f);
         SetAniIdle();
    }

    IEnumerator EndAttack2()
    {
        yield return new WaitForSeconds(0.8f);
        SetAniIdle();
    }

   private void SetAniIdle()
   {
       // The integer Random.Range excludes 100. Values 0 to 50 (51 of them) pick Idle01, and 51 to
       // 99 (49) pick Idle02.
       var s = Random.Range(0, 100);
       _time = 0;
       _animation.SetAnimation(s<= 50 ? Idle01:Idle02, 1, true);
   }
}
