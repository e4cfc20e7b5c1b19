/*
 * Drives a stationary summoner that, with the target in sight and none of its seeds alive, throws
 * a batch of seed projectiles. Otherwise it plays a dance loop while the target is in sight, or
 * idles when it is not. Each seed carries this enemy as EnemyParent along with the current _turn.
 * The Enemy9 each seed grows into lowers countSeed when it dies, so a new batch waits until every
 * plant from the last batch is gone. Each step of an attack first waits out any freeze.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Enemy8 : Enemy
{
    [Space]
    public GameObject seedbPrefab;
    /// <summary>
    /// Counts live seeds and plants from this enemy: raised here for each spawn, lowered in
    /// Enemy9.GoDie.
    /// </summary>
    [HideInInspector] public int countSeed;
    public int SeedAmountEachTurn = 4;

    /// <summary>
    /// Starts at 1 and goes up after each batch; only plants from turn 1 drop materials and coins
    /// when they die.
    /// </summary>
    private int _turn=1;

    protected override IEnumerator Start()
    {
        yield return base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if(GameManager.Instance.gameState!=GameState.Playing) return;
        
        if (IsTargetInSight)
        {
            if (!isAttacking && countSeed==0)
            {
                _attackRoutine = StartCoroutine(DoRangeAttack());
            }
            else if (!isTakingDamage && !isAttacking)
            {
                DoDance();
            }
        }
        else if (!isAttacking && !isTakingDamage)
        {
            DoIdle();
        }
    }

    protected override IEnumerator DoRangeAttack()
    {
        yield return new WaitUntil(() => !IsFreezed);

        isAttacking = true;
        _animation.skeleton.flipX = (PlayerController.Instance.transform.position.x < transform.position.x);
        var spawnPos = new Vector3(_animation.skeleton.flipX ? transform.localPosition.x - 2f : transform.localPosition.x + 2f,
            transform.localPosition.y + 2f, 0);

        if (countSeed == 0)
        {
            _animation.SetAnimation("Action_01", 1, false);

            yield return new WaitUntil(() => !IsFreezed);
            
            yield return new WaitForSeconds(0.7f);
            
            for (var i = 0; i < SeedAmountEachTurn; i++)
            {
                // With a batch starting from zero, four seeds all spawn; with a larger
                // SeedAmountEachTurn, the batch stops once six are alive.
                if(countSeed>5) break;

                var seed = seedbPrefab.Spawn(transform.parent, spawnPos);
                var controller = seed.GetComponent<SummonSeedController>();
                controller.Left = _animation.skeleton.flipX;
                controller.EnemyParent = this;

                controller.Turn = _turn;

                countSeed++;
            }

            _turn++;
        }
        
        yield return new WaitUntil(() => !IsFreezed);

        yield return new WaitForSeconds(0.7f);

        isAttacking = false;
    }

    private void DoIdle()
    {
        _animation.SetAnimation("Idle_01", 1f, true);
    }

    private void DoDance()
    {
        _animation.SetAnimation("Run_01", 1, true);
    }

    protected override void TakeHitEffect(bool changeVelo = true)
    {
        // Passes false for every hit, whatever value the caller gave.
        base.TakeHitEffect(false);
    }
    
    protected override void BackToDefaultAnimation()
    {
        base.BackToDefaultAnimation();
        // After the default animation resumes, turns to face the player, changing flipX only when
        // it points the wrong way.
        if (transform.position.x < PlayerController.Instance.transform.position.x && _animation.skeleton.flipX)
        {
            _animation.skeleton.flipX = false;
        }
        else if (transform.position.x >= PlayerController.Instance.transform.position.x && !_animation.skeleton.flipX)
        {
            _animation.skeleton.flipX = true;
        }
    }
}
