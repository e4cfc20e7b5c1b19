/*
 * Ranged enemy that picks a target and acts on it every frame. Start targets the player in
 * MiniMode and the defended bear otherwise. Update stops while the game is not playing or the
 * enemy is dead, hurt or airborne, then DoAction measures the distance to the current target. In
 * range it starts DoRangeAttack, otherwise it walks; a player who leaves sight switches the target
 * to the bear, and nothing here switches it back.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace MiniMode
{
    /// <summary>
    /// Gelly bánh chiên
    /// </summary>
    public class E13Minimode : Enemy13
    {
        protected override IEnumerator Start()
        {
            _targetType = (GameManager.Instance.gameMode == GameMode.MiniMode) ? SMTargetType.CHARACTER : SMTargetType.GRUMMY_BEAR;
            yield return base.Start();
        }

        protected override void Update()
        {
            if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage)
                return;
            // Airborne frames skip glitching and actions entirely.
            isOnGround = CheckOnGround();
            if (!isOnGround)
                return;
            if (!disableCheckFace)
                isFaceGround = CheckFaceWall();

            if (_glitching)
                StartCoroutine(DoGlitching());

            DoAction();
        }

        protected override void DoMove()
        {
            if (isDead || isTakingDamage || !isOnGround || isAttacking) return;
            FaceFollowTarget();
            _animation.AnimationName = "Run_01";
            isMoving = true;
            // Moves along local x at NormalSpeed per second, to the left when the skeleton is
            // flipped; NormalSpeed 2 with FlipX true gives -2 units per second.
            transform.localPosition += Vector3.right * Time.deltaTime * (_animation.skeleton.FlipX ? -NormalSpeed : NormalSpeed);
        }

        private void DoAction()
        {
            if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround)
                return;
            if (_targetType.Equals(SMTargetType.GRUMMY_BEAR))
            {
                // Both ranges are scaled by 1.28 before comparing, so SightgRange 5 means 6.4
                // units. This branch ignores sight: the enemy walks toward the bear until it is
                // within attack range.
                IsTargetInSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
                IsTargetInAttackSight = Vector2.Distance(transform.position, GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;
                if (IsTargetInAttackSight)
                {
                    // isAttacking keeps a second attack from starting while one runs.
                    if (!isAttacking)
                        _attackRoutine = StartCoroutine(DoRangeAttack());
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
                            _attackRoutine = StartCoroutine(DoRangeAttack());
                    }
                    else
                    {
                        DoMove();
                    }
                }
                else
                {
                    // The switch takes effect next frame; no attack or move happens on this one.
                    _targetType = SMTargetType.GRUMMY_BEAR;
                }
            }
        }
    }
}
