/*
 * Runs a two-phase boss that stays hidden until DoPrepare and acts once IEPrepare sets
 * _startAction after the given delay. Each Update first checks stun thresholds, then whether HP
 * has dropped below 50 to change phase, then whether to attack or keep walking toward the player.
 * Attacks run as coroutines that set isBusy so that Update starts nothing new until they finish.
 * Phase 1 repeats swing, then swing plus a charge. Phase 2 adds jumps over the player that are
 * clamped to the map walls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class E41Hallo : Boss
{

    /// <summary>
    /// Spine animation names set in the inspector. Most coroutine steps wait exactly one duration
    /// of the animation they just set.
    /// </summary>
    [Header("Animation Name")]
    [SerializeField, SpineAnimation] string attack1;
    [SerializeField, SpineAnimation] string attack2;
    [SerializeField, SpineAnimation] string attack3;
    [SerializeField, SpineAnimation] string preAttack2;
    [SerializeField, SpineAnimation] string preAttack3;
    [SerializeField, SpineAnimation] string idle0;
    [SerializeField, SpineAnimation] string idle1;
    [SerializeField, SpineAnimation] string idle2;
    [SerializeField, SpineAnimation] string idle3;
    [SerializeField, SpineAnimation] string move;
    [SerializeField, SpineAnimation] string jump;
    [SerializeField, SpineAnimation] string jumpFinish;
    [SerializeField, SpineAnimation] string stun;

    /// <summary>
    /// The hit box is active only for the last four fifths of attack2. Start and game over force it
    /// off.
    /// </summary>
    [SerializeField] GameObject atk2Box;

    [Header("Ingame Variables")]
    float jumpDistance = 12;
    float jumpHeight = 3f;
    float moveSpeed = 4f;
    Vector2 jumpVelocity = new Vector2(1000, 200);

    /// <summary>
    /// Horizontal distance within which Update attacks instead of moving. attack3Range is the reach
    /// for the close follow-up.
    /// </summary>
    float attack1Range = 4f;
    float attack3Range = 1;
    /// <summary>
    /// Two attack1 swings make up one cycle, and the second swing also triggers the charge or
    /// jump-over.
    /// </summary>
    int attackCountMax = 2;
    /// <summary>
    /// Each threshold is removed once used, so 85, 70 and 55 give at most three stuns.
    /// </summary>
    [SerializeField] List<int> hpStunPercent = new List<int> { 85, 70, 55 };

    Transform target;
    bool isBusy;
    int attackCount;


    /// <summary>
    /// Flips only once, when HP first falls below 50.
    /// </summary>
    bool phase1 = true;
    Vector2 size;
    float leftWall;
    float rightWall;

    protected override void Start()
    {
        base.Start();
        if (PlayerController.Instance != null)
        {
            target = PlayerController.Instance.transform;
        }
        _animation.state.Event += HandleAnimationEvent;
        attackCount = 0;
        phase1 = true;
        SetAnimation(idle0);
        // The size is read before SetWall because the wall limits are inset by the renderer width.
        size = _animation.GetComponent<Renderer>().bounds.size;
        SetWall();
        // Raises the boss by jumpHeight, then hides it until DoPrepare activates it.
        transform.position += Vector3.one * jumpHeight;
        atk2Box.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Falls back to ±8 without a map. A missing map wall leaves that limit at its previous value,
    /// which starts at 0. Example: a left wall at x -10 with width 2 gives a limit of -8.
    /// </summary>
    void SetWall()
    {
        if (!GameManager.Instance || !GameManager.Instance.CurrentMapManager)
        {
            leftWall = -8;
            rightWall = 8;
            return;
        }
        MapManager map = GameManager.Instance.CurrentMapManager;
        if (map.leftWall)
        {
            leftWall = map.leftWall.position.x + size.x;
        }
        if (map.rightWall)
        {
            rightWall = map.rightWall.position.x - size.x;
        }
    }

    public override void DoPrepare(float delay)
    {
        gameObject.SetActive(true);
        FaceFollowPlayer();
        SetAnimation(idle0, false);
        StartCoroutine(IEPrepare(delay));
        base.DoPrepare(delay);
    }

    /// <summary>
    /// Only after the delay does _startAction let Update drive the boss.
    /// </summary>
    IEnumerator IEPrepare(float delay)
    {
        yield return new WaitForSeconds(delay);
        SetAnimation(idle1);
        _startAction = true;
    }

    public override void OnRevivalSuccess()
    {
        // Clears isBusy, since an action interrupted by the revival would otherwise block Update
        // forever.
        _startAction = true;
        isBusy = false;
    }

    protected override void Update()
    {
        if (isDead) return;
        if (GameManager.Instance.gameState == GameState.GameOver && _startAction)
        {
            // Stops every action, re-enables a collider that a jump may have left off, and clears
            // _startAction so this runs only once.
            StopAllCoroutines();
            _collider.enabled = true;
            atk2Box.SetActive(false);
            SetAnimation(idle1);
            _startAction = false;
        }
        if (!_startAction || isBusy || PlayerController.Instance.IsImortal) return;
        if (target == null) return;
        // Stun is checked before the phase change, so a threshold crossed in the same frame stuns
        // first.
        if (BeStun())
        {
            return;
        }
        if (phase1 && GetHPPercent < 50)
        {
            FaceFollowPlayer();
            Roar();
            ChangePhase();
        }
        else if (TargetInAttackRange)
        {
            FaceFollowPlayer();
            Attack();
        }
        else
            MoveToTarget();
    }

    bool BeHitting => PlayerController.Instance.playerState == PlayerActionState.ATTACKING;
    bool TargetInGround => PlayerController.Instance._isGrounded;
    bool TargetInAttackRange => Mathf.Abs(transform.position.x - target.position.x) <= attack1Range;
    bool TargetInClosestDistance => Mathf.Abs(transform.position.x - target.position.x) <= attack3Range;
    /// <summary>
    /// Equals +1 when the player is to the right. It sets the sign of the charge force.
    /// </summary>
    int FlipValue => target.position.x > transform.position.x ? 1 : -1;

    protected override Spine.TrackEntry SetDieAnimation() => SetAnimation(dieAnimationName, true);

    /// <summary>
    /// Re-faces the player and yields one frame between attack steps. If a stun threshold is
    /// crossed, BeStun stops this behaviour's coroutines and starts IEStun.
    /// </summary>
    protected IEnumerator IEFaceFollowPlayer()
    {
        FaceFollowPlayer();
        if (BeStun())
        {
            yield break;
        }
        yield return null;
    }

    void MoveToTarget()
    {
        SetAnimation(move);
        FaceFollowPlayer();
        // Walks along the full direction to the player, including vertical, at 4 units per second.
        transform.position += (target.position - transform.position).normalized * moveSpeed * Time.deltaTime;
    }

    void ChangePhase()
    {
        phase1 = !phase1;
        StartCoroutine(IEChangePhase());
    }

    /// <summary>
    /// Takes the first threshold at or above the current HP percent. Example: HP falls from 90 to
    /// 60, so 85 stuns now. After IEStun clears isBusy, 70 is still ≥ 60 and stuns again.
    /// </summary>
    bool BeStun()
    {
        bool beStun = false;
        int currentPercent = GetHPPercent;
        for (int i = 0; i < hpStunPercent.Count; i++)
        {
            if(hpStunPercent[i] >= currentPercent)
            {
                beStun = true;
                hpStunPercent.RemoveAt(i);
                break;
            }
        }
        if (beStun)
        {
            // Stopping all coroutines ends any attack in progress. IEStun then owns isBusy.
            StopAllCoroutines();
            StartCoroutine(IEStun());
            return true;
        }
        return false;
    }

    void Attack()
    {
        if (isBusy) return;
        StartCoroutine(phase1 ? IEDoAttackPhase1() : IEDoAttackPhase2());
    }

    void Roar()
    {
    }
    void AddFire()
    {
    }
    void AddFireEverythings()
    {
    }

    void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
    }

    /// <summary>
    /// attackCount goes 0→1 with one swing. The next run goes 1→2, swings again, and because it now
    /// equals the max, charges and resets to 0 in that same run.
    /// </summary>
    IEnumerator IEDoAttackPhase1()
    {
        isBusy = true;
        if (attackCount < attackCountMax)
        {
            attackCount++;
            yield return IEFaceFollowPlayer();

            // attack 1
            Spine.TrackEntry entry = SetAnimation(attack1, false);
            yield return new WaitForSeconds(entry.animation.duration);

            entry = SetAnimation(idle1, true);
            yield return IEFaceFollowPlayer();
            yield return new WaitForSeconds(entry.animation.duration);
        }

        if (attackCount == attackCountMax)
        {
            attackCount = 0;
            //attack2
            Spine.TrackEntry entry = SetAnimation(idle2, false);
            yield return new WaitForSeconds(entry.animation.duration);
            yield return IEFaceFollowPlayer();

            entry = SetAnimation(preAttack2, false);
            yield return new WaitForSeconds(entry.animation.duration);
            entry = SetAnimation(attack2, false);
            float time_ = entry.animation.duration;
            // The force is applied a fifth of the way into attack2. The hit box stays on for the
            // remaining four fifths.
            yield return new WaitForSeconds(time_ / 5);
            _rigidbody.AddForce(new Vector2(FlipValue * jumpDistance * 2500, 0));
            atk2Box.SetActive(true);
            yield return new WaitForSeconds(time_ * 4 / 5);
            atk2Box.SetActive(false);
            entry = SetAnimation(idle1, true);
            yield return IEFaceFollowPlayer();
            yield return new WaitForSeconds(entry.animation.duration);
        }
        // After either branch, a player within 1 unit gets preAttack3 and attack3 as well.
        if (TargetInClosestDistance)
        {
            yield return IEFaceFollowPlayer();
            Spine.TrackEntry entry = SetAnimation(preAttack3, false);
            yield return new WaitForSeconds(entry.animation.duration);
            entry = SetAnimation(attack3, false);
            yield return new WaitForSeconds(entry.animation.duration);
            yield return IEFaceFollowPlayer();
        }
        // Clearing isBusy lets the next Update pick a new action.
        isBusy = false;
    }

    IEnumerator IEDoAttackPhase2()
    {
        isBusy = true;
        if (attackCount < attackCountMax)
        {
            attackCount++;
            AddFire();
            yield return IEFaceFollowPlayer();
            Spine.TrackEntry entry = SetAnimation(attack1, false);
            yield return new WaitForSeconds(entry.animation.duration);
            entry = SetAnimation(idle3, true);
            yield return IEFaceFollowPlayer();
            yield return new WaitForSeconds(entry.animation.duration);
            // If the player is attacking when the swing ends, the boss jumps over before anything
            // else.
            if (BeHitting)
            {
                yield return IEJumpOver();
            }
        }
        if (attackCount == attackCountMax)
        {
            attackCount = 0;
            yield return IEJumpOver();
        }
        if (TargetInClosestDistance)
        {
            yield return IEFaceFollowPlayer();
            Spine.TrackEntry entry = SetAnimation(attack3, false);
            yield return new WaitForSeconds(entry.animation.duration);
            Roar();
        }
        else if (TargetInGround)
        {
            yield return IEJumpOver();
        }

        isBusy = false;
    }

    /// <summary>
    /// Sets isBusy but never clears it; the calling coroutine does. The collider is off during the
    /// second jump-duration wait, until the teleport.
    /// </summary>
    IEnumerator IEJumpOver()
    {
        isBusy = true;
        FaceFollowPlayer();
        Vector3 pos = transform.position;
        Spine.TrackEntry entry = SetAnimation(jump, false);

        yield return new WaitForSeconds(entry.animation.duration);
        _collider.enabled = false;
        yield return new WaitForSeconds(entry.animation.duration);
        // Example: x 0 facing right with a right limit of 6 lands at x 6, not 12, and 3 units
        // higher.
        pos.y += jumpHeight;
        if (_animation.skeleton.flipX)
        {
            pos.x = Mathf.Max(transform.position.x - jumpDistance, leftWall);
        }
        else
        {
            pos.x = Mathf.Min(transform.position.x + jumpDistance, rightWall);
        }
        transform.position = pos;
        _collider.enabled = true;
        entry = SetAnimation(jumpFinish, false);
        yield return IEFaceFollowPlayer();

        yield return new WaitForSeconds(entry.animation.duration);
        entry = SetAnimation(idle1, false);
        yield return new WaitForSeconds(entry.animation.duration);
        Spine.TrackEntry entry2 = SetAnimation(preAttack2, false);
        yield return new WaitForSeconds(entry2.animation.duration);

        entry2 = SetAnimation(attack2, false);
        float time_ = entry2.animation.duration;
        yield return new WaitForSeconds(time_ / 5);

        // After landing, it runs the same charge sequence as phase 1's attack2.
        _rigidbody.AddForce(new Vector2(FlipValue * jumpDistance * 2500, 0));
        atk2Box.SetActive(true);
        yield return new WaitForSeconds(time_ * 4 / 5);
        atk2Box.SetActive(false);

        entry2 = SetAnimation(idle3, true);
        yield return IEFaceFollowPlayer();
        yield return new WaitForSeconds(entry2.animation.duration);
    }

    IEnumerator IEChangePhase()
    {
        isBusy = true;
        int roarCount = 3;

        while (roarCount > 0)
        {
            roarCount--;
            AddFireEverythings();
            FaceFollowPlayer();

            // idle3 is set without a wait, so attack3 replaces it at once on the next pass. idle3
            // stays only after the third roar.
            Spine.TrackEntry entry = SetAnimation(attack3, false);
            yield return new WaitForSeconds(entry.animation.duration);
            entry = SetAnimation(idle3, true);
            FaceFollowPlayer();
        }
        isBusy = false;
    }
    /// <summary>
    /// Holds the stun animation for one duration, then returns to idle1 and frees the boss.
    /// </summary>
    IEnumerator IEStun()
    {
        isBusy = true;
        Spine.TrackEntry entry = SetAnimation(stun, true);
        yield return new WaitForSeconds(entry.animation.duration);
        entry = SetAnimation(idle1, true);
        isBusy = false;
    }
}
