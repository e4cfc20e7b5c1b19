/*
 * Runs the MiniMode behaviour for a shielded Enemy35 that moves, takes reduced damage while its
 * target is in sight, and hits through a briefly enabled damage box. Start subscribes to Spine
 * animation events; the "Box_Shot_Action" event turns _damageBox on and schedules HideBoxAction
 * 0.4 s later. Update gates each frame and calls DoAction, which chooses between melee, DoMove and
 * MoveToGrumpy. TakeDamage makes the enemy turn on the player in MiniMode, scales the damage,
 * updates HP and the damage text, and calls GoDie at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace MiniMode {
public class E35Minimode : Enemy35
{
    [SerializeField]
    private BoxCollider2D _damageBox;

    protected override IEnumerator Start ()
    {
        // The handler is attached before base.Start runs, so any animation events raised from then
        // on reach HandleAnimationEvent.
        _animation.state.Event += HandleAnimationEvent;
        yield return base.Start ();
    }

    protected override void Update ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage) {
            return;
        }

        isOnGround = CheckOnGround ();
        if (!isOnGround) {
            return;
        }

        if (!disableCheckFace) {
            isFaceGround = CheckFaceWall ();
        }

        if (_glitching) {
            StartCoroutine (DoGlitching ());
        }

        DoAction ();
    }

    protected override void DoMove ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround) {
            return;
        }

        FaceFollowTarget ();

        // In sight it runs with the shield animation at FastSpeed; otherwise it uses Run_01 at
        // NormalSpeed.
        _animation.SetAnimation (IsTargetInSight ? _animMoveShield : "Run_01", 1.0f, true, false);
        float speed = IsTargetInSight ? FastSpeed : NormalSpeed;
        // CurrentSpeed is signed by facing: with FastSpeed 3 and the skeleton flipped it is -3.
        CurrentSpeed = (_animation.skeleton.flipX) ? -speed : speed;
        isMoving = true;

        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }

    protected override void TakeDamage (WeaponInfor weapon, bool hasDebuff)
    {
        // In MiniMode a hit while targeting the defend target makes the enemy switch to the
        // player.
        if (GameManager.Instance.gameMode.Equals (GameMode.MiniMode)) {
            if (_targetType.Equals (SMTargetType.GRUMMY_BEAR)) {
                _targetType = SMTargetType.CHARACTER;
            }
        }

        // dmg is what is taken off HP; the dmgs and types arrays only feed the floating damage
        // text.
        float dmg = SpecCharacterManager.Instance.GetDmgWeapon (weapon, true);

        Tuple<float[], DamageTextType[]> tuple = SpecCharacterManager.Instance.GetArrayDmgAndCritWeapon (weapon);
        float[] dmgs = tuple.Item1;
        DamageTextType[] types = tuple.Item2;

        if (IsTargetInSight) {
            for (int i = 0; i < dmgs.Length; i++) {
                // Hits taken inside sight range deal less damage, e.g. 100 / 2 = 50 when
                // _damageDecreaseTime is 2. The displayed values and dmg are both divided.
                dmgs [i] = dmgs [i] / _damageDecreaseTime;
            }
            dmg = dmg / _damageDecreaseTime;
        }

        // While isTakingDamage is set, Update and DoAction return early.
        isAttacking = false;
        isTakingDamage = true;

        StopCoroutine (GettingDamage ());
        StopCoroutine (DoMeleeAttack ());

        // Counts a one-hit kill when HP is still within 0.1 of full and the hit is at least that
        // large. For example, with 200 max HP, a 250 hit counts but a second hit does not.
        if (Math.Abs (_currentHp - enemyInfo.CurrentMode.Hp) < 0.1f && _currentHp <= dmg) {
            GameStats.instance.Add1Hit ();
        }

        _currentHp -= dmg;
        UpdateHeathBarState ();
        _hpBar.setCurrentHP (_currentHp, _maxHP);
        // The damage text is drawn at scale 2.4 for a MINIBOSS and 2.0 otherwise.
        TextDamageController.instance.ShowDamage (dmgs, types, transform, Type == EnemyType.MINIBOSS ? new Vector3(2.4f, 2.4f, 1) : new Vector3(2.0f, 2.0f, 1));
        StartCoroutine (GettingDamage ());
        StopCoroutine (DoMeleeAttack ());

        // HP is clamped to 0 before GoDie. The camera shakes with preset 1 on death and preset 0
        // on a non-lethal hit.
        if (_currentHp <= 0) {
            GameManager.Instance.ShakeCamera (1);
            _currentHp = 0;
            GoDie (false, true, true, weapon);
        } else {
            GameManager.Instance.ShakeCamera (0);
        }
    }

    private void DoAction ()
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround) {
            return;
        }

        if (_targetType.Equals (SMTargetType.GRUMMY_BEAR)) {
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= SightgRange * 1.28f;
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)GameManager.Instance.MapData.DefendTarget.position) <= AttackSightgRange * 1.28f;

            if (IsTargetInAttackSight) {
                if (!isAttacking) {
                    StartCoroutine (DoMeleeAttack ());
                }
            } else {
                MoveToGrumpy (true);
            }
        } else {
            IsTargetInSight = Vector2.Distance ((Vector2)transform.position, (Vector2)PlayerController.Instance.transform.position) <= SightgRange * 1.28f;
            IsTargetInAttackSight = Vector2.Distance ((Vector2)transform.position, (Vector2)PlayerController.Instance.transform.position) <= AttackSightgRange * 1.28f;

            if (IsTargetInSight) {
                if (IsTargetInAttackSight) {
                    if (!isAttacking) {
                        StartCoroutine (DoMeleeAttack ());
                    }
                } else {
                    DoMove ();
                }
            } else {
                _targetType = SMTargetType.GRUMMY_BEAR;
            }
        }
    }

    private void HandleAnimationEvent (TrackEntry entry, Spine.Event e)
    {
        // Only "Box_Shot_Action" is handled; all other Spine events are ignored.
        switch (e.Data.Name) {
            case "Box_Shot_Action":
                HanldeBoxAction ();
                break;
        }
    }

    private void HanldeBoxAction ()
    {
        // The box is mirrored on X to match the skeleton's facing before it is enabled.
        _damageBox.transform.localScale = new Vector3 (_animation.skeleton.flipX ? -1 : 1, 1, 1);
        _damageBox.enabled = true;
        // Invoke looks the method up by its name string, so renaming HideBoxAction breaks the call
        // without a compile error.
        Invoke ("HideBoxAction", 0.4f);
    }

    private void HideBoxAction ()
    {
        _damageBox.enabled = false;
    }
}
}
