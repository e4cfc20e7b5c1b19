/*
 * Ranged bomb-throwing enemy. It walks in its facing direction until a tall box cast finds a
 * character ahead, then loops its attack animation. The bomb is spawned from a Spine animation
 * event, not from the attack coroutine. A hit opens a push-back window in which Update does
 * nothing, base logic included; the window ends by zeroing velocity and turning toward the player.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy33 : Enemy
{
    #region private variable

    /// <summary>
    /// When true, Update never walks and instead starts an attack whenever none is running.
    /// </summary>
    [SerializeField] private bool isFreeze;

    /// <summary>
    /// Name of events that will trigger when animation play
    /// </summary>
    [Header("Event")]
    [SerializeField]
    [SpineEvent] private string _throwBomb;

    /// <summary>
    /// Editor setting
    /// </summary>
    [SerializeField]
    private GameObject _bombPrefab;
    
    [SerializeField]
    private Transform _bombPos;

    private bool _isStillPushBack;

    [SerializeField] private LayerMask _playerPlayer;

    #endregion

    #region modified variable

    /// <summary>
    /// Tile để check player
    /// </summary>
    [SerializeField]
    private float _numberTileDownCheckPlayer = 6;
    
    /// <summary>
    /// Time bị đẩy lùi
    /// </summary>
    [SerializeField]
    private float _timePushBack = 1f;
    #endregion

    /// <summary>
    /// Init comp and get data to set
    /// </summary>
    protected override IEnumerator Start()
    {
        // Must be subscribed before any attack animation fires its throw event, or no bomb is
        // spawned.
        RegisterTrackingEvents();
        return base.Start();
    }

    /// <summary>
    /// Register event
    /// </summary>
    private void RegisterTrackingEvents()
    {
        _animation.state.Event += HandleAnimationEvent;
    }

    /// <summary>
    /// Handel code when event have been called
    /// </summary>
    private void HandleAnimationEvent(TrackEntry entry, Spine.Event e)
    {
        // Gọi event bắn bom
        if (string.Compare(e.Data.Name, _throwBomb, StringComparison.Ordinal) == 0)
        {
            // Ordinal match on the event name; the bomb is parented under the drop-item system,
            // and E15Bomb.Init receives the spawn point, the current facing and the current mode's
            // damage.
            GameObject bom = _bombPrefab.Spawn();
            bom.transform.parent = DropItemSystem.Instance.transform;
            E15Bomb script = bom.GetComponent<E15Bomb>();
            script.Init(_bombPos.position, _animation.skeleton.flipX, enemyInfo.CurrentMode.Damage);
        }
    }

    /// <summary>
    /// Code hành vi của quái
    /// </summary>
    protected override void Update()
    {
        if (_isStillPushBack) return;
        base.Update();
        // Walks only when not frozen, nothing is in attack sight, no attack runs, and it is not
        // zone 4 in special mode; otherwise a new attack starts once the previous one has cleared
        // isAttacking.
        if (!isFreeze && !IsTargetInAttackSight && !isAttacking &&
            !(PrefData.CurrentZone == 4 && GameManager.Instance.gameMode == GameMode.SpecialMode))
        {
            DoMove();
        }
        else if(isAttacking == false)
        {
            _attackRoutine = StartCoroutine(DoRangeAttack());
        }
    }

    protected override void TakeHitEffect(bool changeVelo = true)
    {
        // The countdown coroutine sets _isStillPushBack before its first yield, so Update is
        // already suspended when the base knockback is applied.
        StartCoroutine(CountDownPushBack());
        base.TakeHitEffect(changeVelo);
    }

    protected override void TakeHitEffect(bool knockAirborne, int knockTile)
    {
        StartCoroutine(CountDownPushBack());
        base.TakeHitEffect(knockAirborne, knockTile);
    }

    private IEnumerator CountDownPushBack()
    {
        _isStillPushBack = true;
        // Faces the player at both ends of the window: flipX is true when the player is to the
        // left.
        _animation.Skeleton.flipX = PlayerController.Instance.transform.position.x < transform.position.x;
        yield return new WaitForSeconds(_timePushBack);
        _rigidbody.velocity = Vector2.zero;
        _isStillPushBack = false;
        _animation.Skeleton.flipX = PlayerController.Instance.transform.position.x < transform.position.x;
    }

    protected override bool CheckPlayerInSight(float range)
    {
        Vector2 size = Vector2.one;
        // The range argument is ignored. With _numberTileDownCheckPlayer 6 the box is 1 wide and
        // 7.68 tall, its centre lowered by 3.84, so it spans from the enemy's y down to 7.68
        // below. It is swept 1.28 × AttackSightgRange ahead on the character mask.
        size.y = 1.28f * _numberTileDownCheckPlayer;
        Vector3 pos = transform.position;
        pos.y -= size.y / 2;
        _hit = Physics2D.BoxCast(pos, size, 0, _animation.skeleton.flipX ? Vector2.left : Vector2.right, 1.28f * AttackSightgRange, (int) GameManager.Instance._characterMask);
        return _hit.collider != null;
    }

    protected override IEnumerator DoRangeAttack()
    {
        isAttacking = true;
        _animation.SetAnimation("Attack_01");
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        isAttacking = false;
    }
    

    /// <summary>
    /// Di chuyển
    /// </summary>
    protected override void DoMove()
    {
        _animation.SetAnimation("Run_01");

        CurrentSpeed = _animation.skeleton.flipX ? -NormalSpeed : NormalSpeed;
        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }

    protected override bool CheckFaceWall()
    {
        if (!GameManager.Instance) return true;
        // A 0.3-wide box of the collider's height is swept 1.5 ahead on the ground mask; triggers
        // are ignored, and any solid hit flips facing and reports a wall.
        _hits = Physics2D.BoxCastAll(_collider.transform.position, new Vector2(0.3f, _collider.bounds.size.y), 0,
            _animation.skeleton.flipX ? Vector2.left : Vector2.right, distance: 1.5f,
            layerMask: (int) GameManager.Instance._groundMask);
        if (_hits.Any(hit => !hit.collider.isTrigger))
        {
            ChangeFaceDirection();

            return true;
        }

        return false;
    }
}
