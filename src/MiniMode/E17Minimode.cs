/*
 * Melee enemy that walks to its target and swings. On each grounded frame DoAction measures the
 * distance to the bear or to the player. Within attack range it starts DoMeleeAttack, otherwise it
 * moves toward the target. Losing sight of the player switches the target to the bear for good.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;


namespace MiniMode
{
    /// <summary>
    /// Enemy dankit
    /// </summary>
    public class E17Minimode : Enemy17
    {

        protected override void Update()
        {
            if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage)
                return;
            isOnGround = CheckOnGround();
            if (!isOnGround)
                return;
            if (!disableCheckFace)
                isFaceGround = CheckFaceWall();

            if (_glitching)
                StartCoroutine(DoGlitching());

            DoAction();
        }

        protected override IEnumerator DoMeleeAttack()
        {
            // Turns to the target before flagging the attack, so the swing faces it; isAttacking
            // then stays true for a fixed 1.2 s across Attack02 and the idle pause.
            FaceFollowTarget();
            isAttacking = true;
            _animation.SetAnimation(Attack02, 1f, false, true);
            yield return new WaitForSeconds(0.6f);
            _animation.SetAnimation("Idle_01", 1f, true, false);
            yield return new WaitForSeconds(0.6f);
            isAttacking = false;
        }

        private void DoAction()
        {
            if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround)
                return;
            if (_targetType.Equals(SMTargetType.GRUMMY_BEAR))
            {
                // Distances use ranges scaled by 1.28, so with AttackSightgRange 2 the attack
                // starts within 2.56 units.
                IsTargetInSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
                IsTargetInAttackSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;
                if (IsTargetInAttackSight)
                {
                    if (!isAttacking)
                        _attackRoutine = StartCoroutine(DoMeleeAttack());
                }
                else
                {
                    // Walks toward the bear whenever it is out of attack range, whatever the sight
                    // range.
                    MoveToGrumpy();
                }
            }
            else
            {
                IsTargetInSight = Vector2.Distance(transform.position, PlayerController.Instance.transform.position) <= SightgRange * 1.28f;
                IsTargetInAttackSight = Vector2.Distance(transform.position, PlayerController.Instance.transform.position) <= AttackSightgRange * 1.28f;
                if (IsTargetInSight)
                {
                    if (IsTargetInAttackSight)
                    {
                        if (!isAttacking)
                            _attackRoutine = StartCoroutine(DoMeleeAttack());
                    }
                    else
                    {
                        DoMove();
                    }
                }
                else
                {
                    // The bear becomes the target for good; acting on it starts next frame.
                    _targetType = SMTargetType.GRUMMY_BEAR;
                }
            }
        }
    }
}
