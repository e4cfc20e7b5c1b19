/*
 * Melee enemy that closes distance by jumping instead of walking. Start chooses the target by game
 * mode, and DoAction re-checks the distance on each grounded frame. Inside attack range it starts
 * DoMeleeAttack; otherwise it jumps when _canJump allows and no attack runs. A player out of sight
 * makes the bear the target from then on.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace MiniMode
{
    /// <summary>
    /// Enemy gelly dua banh
    /// </summary>
    public class E16Minimode : Enemy16
    {
        [SerializeField, SpineAnimation]
        private string _attackAnim;

        protected override IEnumerator Start()
        {
            _targetType = (GameManager.Instance.gameMode == GameMode.MiniMode) ? SMTargetType.CHARACTER : SMTargetType.GRUMMY_BEAR;
            yield return base.Start();
        }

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

        /// <summary>
        /// Keeps isAttacking set for a fixed 1.2 s, 0.6 s of _attackAnim and then 0.6 s of looping
        /// Idle_01, whatever the clips' real lengths. DoAction starts no other attack or jump while
        /// it is set.
        /// </summary>
        protected override IEnumerator DoMeleeAttack()
        {
            isAttacking = true;
            _animation.SetAnimation(_attackAnim, 1f, false, true);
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
                // Ranges are scaled by 1.28, so AttackSightgRange 1 reaches 1.28 units; the bear
                // branch ignores sight range.
                IsTargetInSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
                IsTargetInAttackSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;
                if (IsTargetInAttackSight)
                {
                    if (!isAttacking)
                        _attackRoutine = StartCoroutine(DoMeleeAttack());
                }
                else
                {
                    // No jump starts while an attack runs or while _canJump is false.
                    if (!isAttacking && _canJump)
                        DoJump();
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
                        if (!isAttacking && _canJump)
                            DoJump();
                    }
                }
                else
                {
                    // From now on the enemy only chases the bear.
                    _targetType = SMTargetType.GRUMMY_BEAR;
                }
            }
        }
    }
}
