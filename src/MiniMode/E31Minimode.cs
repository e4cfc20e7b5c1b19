/*
 * Melee enemy with empty OnEnable and Start overrides that make no base call, so the inherited
 * versions never run and _targetType keeps whatever value it already holds. On each grounded frame
 * DoAction chooses between attacking and walking toward the bear or the player. A player out of
 * sight turns the target to the bear.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace MiniMode
{
    /// <summary>
    /// Mini gelly
    /// </summary>
    public class E31Minimode : Enemy31
    {
        [SerializeField, SpineAnimation]
        private string _attackAnim;

        protected override void OnEnable()
        {
        }

        protected override IEnumerator Start()
        {
            yield break;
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
        /// Walks along local x and goes left when flipped, so NormalSpeed 3 moves 3 units per
        /// second. It does nothing while attacking, so a swing roots the enemy in place.
        /// </summary>
        protected override void DoMove()
        {
            if (isDead || isTakingDamage || !isOnGround || isAttacking) return;
            FaceFollowTarget();
            _animation.AnimationName = "Run_01";
            isMoving = true;
            transform.localPosition += Vector3.right * Time.deltaTime * (_animation.skeleton.FlipX ? -NormalSpeed : NormalSpeed);
        }

        /// <summary>
        /// Faces the target, then holds isAttacking for 1.2 s: 0.6 s of _attackAnim and 0.6 s of
        /// idle, whatever the clip length.
        /// </summary>
        protected override IEnumerator DoMeleeAttack()
        {
            FaceFollowTarget();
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
                // Ranges are scaled by 1.28 before comparing; the bear branch checks only the
                // attack range.
                IsTargetInSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
                IsTargetInAttackSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;
                if (IsTargetInAttackSight)
                {
                    // The coroutine is not kept in _attackRoutine; only isAttacking prevents
                    // overlapping attacks.
                    if (!isAttacking)
                        StartCoroutine(DoMeleeAttack());
                }
                else
                {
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
                            StartCoroutine(DoMeleeAttack());
                    }
                    else
                    {
                        // Between attack range and sight range, it walks toward the player.
                        DoMove();
                    }
                }
                else
                {
                    // Once switched, this enemy keeps chasing the bear.
                    _targetType = SMTargetType.GRUMMY_BEAR;
                }
            }
        }
    }
}
