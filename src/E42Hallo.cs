/*
 * Runs a two-phase boss as a chain of coroutines started from Update. Start wires the Spine event
 * handler, measures the skeleton, computes the wall bounds and hides the object. DoPrepare shows
 * it and sets _startAction after a delay, and only then does Update begin attacking. Each attack
 * sequence sets isBusy on entry and clears it at the end, so Update starts the next sequence only
 * after the current one finishes, and the pattern loops. Once HP drops below 50 percent, a jump
 * flips phase1, and later sequences fade out, reappear where the player stood and dash on shorter
 * timings; game over stops every coroutine and resets the boss until OnRevivalSuccess resumes it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// GELLY EP2
/// </summary>
public class E42Hallo : Boss
{
    [Header("Ingame Variables")]
    [SerializeField]
    private Transform bulletPoint;

    [SerializeField]
    private GameObject atk2Box;

    [SerializeField]
    private GameObject atk3Box;

    [SerializeField]
    private GameObject bulletPrefab;

    [Header("Animation Name")]
    [SpineAnimation]
    [SerializeField]
    private string preAttack;

    [SpineAnimation]
    [SerializeField]
    private string attack1;

    [SpineAnimation]
    [SerializeField]
    private string attack2;

    [SpineAnimation]
    [SerializeField]
    private string attack3;

    [SpineAnimation]
    [SerializeField]
    private string attack4;

    [SpineAnimation]
    [SerializeField]
    private string idle0;

    [SpineAnimation]
    [SerializeField]
    private string idle1;

    [SerializeField]
    private float jumpHeight = 3f;

    [SerializeField]
    private float jumpDistance = 10f;

    [SerializeField]
    private float jumpSpeed = 20f;

    [SerializeField]
    private float attackScreenDuration = 1f;

    [SerializeField]
    private float fadeDuration = 0.5f;

    /// <summary>
    /// Not serialized; it is both the invisible pause in IEFading and extra idle time in the
    /// phase-1 sequence.
    /// </summary>
    private float relaxDuration = 3.0f;

    [SerializeField]
    private List<int> hpStunPercent = new List<int>(new int[] { 85, 70, 55 });

    [SerializeField]
    private GameObject particleEffect;

    /// <summary>
    /// Player transform, read once in Start; while it is null, Update never attacks.
    /// </summary>
    private Transform target;
    /// <summary>
    /// True while an attack or phase-change coroutine runs; Update and Attack start nothing while
    /// it is set.
    /// </summary>
    private bool isBusy = false;
    /// <summary>
    /// Set true in Start and flipped once by ChangePhase; it chooses which sequence Attack runs.
    /// </summary>
    private bool phase1 = false;
    /// <summary>
    /// Renderer bounds of the skeleton, which SetWall uses to pull each wall in by the boss's
    /// width.
    /// </summary>
    private Vector2 size = Vector2.zero;
    /// <summary>
    /// Base dash distance for TargetX; SetWall sets it to a third of the gap between the walls.
    /// </summary>
    private float screenHalfWidth;
    /// <summary>
    /// Horizontal limits for dashes and for the phase-2 corner teleport, already inset by size.x.
    /// </summary>
    private float leftWall;
    private float rightWall;

    protected override void Start()
    {
        base.Start();
        if (PlayerController.Instance != null)
        {
            target = PlayerController.Instance.transform;
        }

        _animation.state.Event += HandleAnimationEvent;
        phase1 = true;
        screenHalfWidth = Camera.main.orthographicSize * 1.5f;
        // Must run before SetWall, which reads size to inset the walls.
        size = _animation.GetComponent<Renderer>().bounds.size;
        FaceFollowPlayer();
        SetAnimation(idle1, true);
        if (particleEffect) particleEffect.SetActive(false);
        atk2Box.SetActive(false);
        atk3Box.SetActive(false);
        SetWall();
        // Stays hidden until DoPrepare activates it; Unity does not run Start again on
        // reactivation, so this setup happens once.
        gameObject.SetActive(false);
    }

    public void SetWall()
    {
        // Without a map manager the bounds fall back to -8 and 8. If a map lacks one wall
        // transform, that bound keeps its previous value.
        if (!GameManager.Instance || !GameManager.Instance.CurrentMapManager)
        {
            leftWall = -8;
            rightWall = 8;
        }
        else
        {
            MapManager map = GameManager.Instance.CurrentMapManager;

            if (map.leftWall)
            {
                // The inset by the boss's width makes dashes stop before the boss overlaps the
                // wall.
                leftWall = map.leftWall.position.x + size.x;
            }

            if (map.rightWall)
            {
                rightWall = map.rightWall.position.x - size.x;
            }
        }
        // Example: walls at -8 and 8 give 16 / 3 ≈ 5.33, so a default dash covers about a third of
        // the arena. This replaces the camera-based value set in Start.
        screenHalfWidth = (rightWall - leftWall) / 3f;
    }

    public override void DoPrepare(float delay)
    {
        gameObject.SetActive(true);
        FaceFollowPlayer();
        StartCoroutine(IEPrepare(delay));
        base.DoPrepare(delay);
    }

    IEnumerator IEPrepare(float delay)
    {
        yield return new WaitForSeconds(delay);
        // From here on, Update may start attack sequences.
        _startAction = true;
    }

    public override void OnRevivalSuccess()
    {
        // Undoes the game-over reset; isBusy is cleared because StopAllCoroutines may have cut a
        // sequence off before it reset the flag.
        _startAction = true;
        isBusy = false;
    }

    protected override void Update()
    {
        if (isDead) return;
        if (GameManager.Instance.gameState == GameState.GameOver && _startAction)
        {
            StopAllCoroutines();
            // A fade or attack cut short here would leave the boss hidden, unhittable or still
            // dealing damage after a revive.
            _collider.enabled = true;
            _rigidbody.gravityScale = 1;
            _animation.skeleton.A = 1;
            atk2Box.SetActive(false);
            atk3Box.SetActive(false);
            FaceFollowPlayer();
            SetAnimation(idle1, true);
            // Clearing the flag makes this block run once and keeps Update idle until
            // OnRevivalSuccess or IEPrepare sets it again.
            _startAction = false;
        }
        // Attacks also pause while the player is immortal.
        if (!_startAction || isBusy || PlayerController.Instance.IsImortal)
            return;
        if (target == null)
        {
            return;
        }
        FaceFollowPlayer();
        // The check runs only between sequences, since busy frames return above; ChangePhase flips
        // phase1, so it fires once.
        if (phase1 && GetHPPercent < 50)
        {
            Roar();
            ChangePhase();
            return;
        }
        Attack();
    }

    bool BeHitting
    {
        get { return PlayerController.Instance.playerState == PlayerActionState.ATTACKING; }
    }

    bool TargetInGround
    {
        get { return PlayerController.Instance._isGrounded; }
    }

    private void ChangePhase()
    {
        phase1 = !phase1;
        StartCoroutine(IEChangePhase());
        Debug.Log("CHANGE PHASE");
    }

    bool BeStun()
    {
        bool beStun = false;
        int hp = GetHPPercent;
        for (int i = 0; i < hpStunPercent.Count; i++)
        {
            if (hpStunPercent[i] == hp)
            {
                beStun = true;
                hpStunPercent.RemoveAt(i);
                break;
            }
        }
        if (beStun)
        {
            StopAllCoroutines();
            StartCoroutine(IEStun());
            return true;
        }
        return false;
    }

    void Attack()
    {
        if (isBusy) return;
        // The coroutine runs up to its first yield right away, so isBusy is already set before the
        // next frame's Update.
        StartCoroutine(phase1 ? IEDoAttackPhase1() : IEDoAttackPhase2());
    }

    private void Roar()
    {

    }

    /// <summary>
    /// Flickers the skeleton alpha off and on for count cycles of two frames each, then restores
    /// the collider and gravity that IEFading turned off. Every fade must therefore be followed by
    /// a blink before the boss can be hit again.
    /// </summary>
    IEnumerator IEBlink(int count = 3)
    {
        FaceFollowPlayer();
        for (int i = 0; i < count; i++)
        {
            _animation.skeleton.A = 0;
            yield return null;
            _animation.skeleton.A = 1;
            yield return null;
        }
        _collider.enabled = true;
        _rigidbody.gravityScale = 1;
        if (particleEffect) particleEffect.SetActive(true);
    }

    /// <summary>
    /// Fades alpha linearly from 1 to 0 over fadeDuration; with 0.5 s, alpha is 0.5 after 0.25 s.
    /// With the collider and gravity off, the invisible boss neither takes hits nor falls. After
    /// relaxDuration it moves to the player position captured at the start, not to where the player
    /// is now.
    /// </summary>
    private IEnumerator IEFading()
    {
        SetAnimation(idle0, true);
        Vector3 nextPos = PlayerController.Instance.transform.position;
        float elapse = fadeDuration;
        _rigidbody.gravityScale = 0;
        _collider.enabled = false;
        if (particleEffect) particleEffect.SetActive(false);
        while (elapse > 0)
        {
            elapse -= Time.deltaTime;
            _animation.skeleton.A = elapse / fadeDuration;
            yield return null;
        }
        // Pins the last frame, where elapse can dip below zero.
        _animation.skeleton.A = 0;
        yield return new WaitForSeconds(relaxDuration);
        transform.position = nextPos;
    }

    private void HandleAnimationEvent(TrackEntry entry, Spine.Event e)
    {
        // Fires a bullet only on the "Action" event of the attack1 animation; the handler is
        // subscribed in Start.
        if (entry.animation.Name.Equals(attack1) && e.data.name.Equals("Action"))
        {
            ShowBullet();
        }
    }

    void ShowBullet()
    {
        if (!bulletPrefab) return;
        S9Effect bullet = bulletPrefab.Spawn().GetComponent<S9Effect>();
        // The bullet heads right when the player is to the right; at equal x it heads left.
        float dir = target.position.x - transform.position.x;
        bullet.Init(bulletPoint.position, 5f, transform.parent, dir > 0, true);
        Collider2D _bulletCollider = bullet.GetComponent<Collider2D>();
        if (_bulletCollider)
        {
            _bulletCollider.tag = "Boss";
        }
    }

    /// <summary>
    /// The comparison is strict, so at equal x the boss treats the player as being on its left.
    /// </summary>
    bool rightFace
    {
        get { return target.position.x > transform.position.x; }
    }

    /// <summary>
    /// A fixed script of idle pauses, three screen dashes with atk2Box live, two lunges with
    /// atk3Box and one shot. Each step waits out the animation or dash time before the next, and
    /// each hit box is on only between its matching waits.
    /// </summary>
    IEnumerator IEDoAttackPhase1()
    {
        isBusy = true;
        TrackEntry entry;

        entry = SetAnimation(idle0, true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        entry = SetAnimation(idle1, true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        entry = SetAnimation(attack2, true);
        atk2Box.SetActive(true);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(attackScreenDuration); // wait atk1
        atk2Box.SetActive(false);
        FaceFollowPlayer();
        // The lunge splits preAttack's length t: the dash starts after t/3 and runs alongside the
        // remaining 2t/3, so attack4 begins exactly t after preAttack started. Example: t = 0.9
        // gives 0.3 s, then 0.6 s.
        entry = SetAnimation(preAttack, false);
        float t = entry.Animation.Duration;
        yield return new WaitForSeconds(t / 3f);
        // Double width reaches twice screenHalfWidth unless the wall clamp stops it sooner.
        transform.DOMoveX(TargetX(2), attackScreenDuration);
        yield return new WaitForSeconds(t * 2f / 3f);
        entry = SetAnimation(attack4, false);
        atk3Box.SetActive(true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait atk2
        atk3Box.SetActive(false);

        FaceFollowPlayer();
        entry = SetAnimation(idle1, true);
        yield return new WaitForSeconds(entry.Animation.Duration + relaxDuration); // wait anim

        entry = SetAnimation(idle0, false);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        FaceFollowPlayer();
        entry = SetAnimation(attack1, false);
        // Waits twice the clip length; the bullet comes from the animation event, not from this
        // coroutine.
        yield return new WaitForSeconds(entry.Animation.Duration * 2f); // wait anim

        entry = SetAnimation(idle1, false);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        FaceFollowPlayer();
        entry = SetAnimation(attack2, true);
        atk2Box.SetActive(true);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(attackScreenDuration); // wait atk1
        atk2Box.SetActive(false);

        FaceFollowPlayer();
        entry = SetAnimation(idle1, true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim
        yield return new WaitForSeconds(relaxDuration); // wait anim

        entry = SetAnimation(idle0, false);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        FaceFollowPlayer();
        entry = SetAnimation(attack2, true);
        atk2Box.SetActive(true);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(attackScreenDuration); // wait atk1
        atk2Box.SetActive(false);

        FaceFollowPlayer();
        entry = SetAnimation(preAttack, false);
        t = entry.Animation.Duration;
        yield return new WaitForSeconds(t / 3f);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(t * 2f / 3f);
        entry = SetAnimation(attack4, false);
        atk3Box.SetActive(true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait atk2
        atk3Box.SetActive(false);

        entry = SetAnimation(idle0, true);

        // Clearing here lets the next Update start the sequence again from the top.
        isBusy = false;
    }

    IEnumerator IEDoAttackPhase2()
    {
        isBusy = true;
        TrackEntry entry;
        // Scales the shared field, so the shortening compounds on every run: 1 s, then 0.7, 0.49
        // and 0.343.
        attackScreenDuration *= 0.7f;

        // Each fade-then-blink pair takes fadeDuration plus relaxDuration plus a few frames, and
        // ends at the player's old position with the collider restored.
        yield return IEFading();
        yield return IEBlink();
        FaceFollowPlayer();
        entry = SetAnimation(idle0, true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        entry = SetAnimation(attack2, true);
        atk2Box.SetActive(true);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(attackScreenDuration); // wait atk1
        atk2Box.SetActive(false);

        // Attack 2
        yield return IEFading();
        yield return IEBlink();
        FaceFollowPlayer();
        entry = SetAnimation(idle0, true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        entry = SetAnimation(preAttack, false);
        float t = entry.Animation.Duration;
        yield return new WaitForSeconds(t / 3f);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(t * 2f / 3f);
        entry = SetAnimation(attack3, false);
        atk3Box.SetActive(true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait atk2
        atk3Box.SetActive(false);

        yield return IEFading();
        yield return IEBlink();
        FaceFollowPlayer();
        entry = SetAnimation(idle0, true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        entry = SetAnimation(attack1, false);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        FaceFollowPlayer();
        entry = SetAnimation(attack2, true);
        atk2Box.SetActive(true);
        transform.DOMoveX(TargetX(), attackScreenDuration);
        yield return new WaitForSeconds(attackScreenDuration); // wait atk1
        atk2Box.SetActive(false);


        // Attack 4
        yield return IEFading();
        // Overrides the x set by IEFading so this round starts at the right wall, keeping the
        // captured y.
        Vector3 newPos = transform.position;
        newPos.x = rightWall;
        transform.position = newPos;
        FaceFollowPlayer();
        yield return IEBlink(1);
        entry = SetAnimation(idle0, false);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait anim

        FaceFollowPlayer();
        entry = SetAnimation(attack2, true);
        atk2Box.SetActive(true);
        // Two-thirds of the distance in two-thirds of the time keeps the same speed as a full
        // dash.
        transform.DOMoveX(TargetX(2f / 3f), attackScreenDuration * 2f / 3f);
        yield return new WaitForSeconds(attackScreenDuration * 2f / 3f); // wait atk1
        atk2Box.SetActive(false);

        FaceFollowPlayer();
        entry = SetAnimation(preAttack, false);
        t = entry.Animation.Duration;
        yield return new WaitForSeconds(t / 3f);
        transform.DOMoveX(TargetX(2f / 3f), attackScreenDuration * 2f / 3f);
        yield return new WaitForSeconds(t * 2f / 3f);
        entry = SetAnimation(attack4, false);
        atk3Box.SetActive(true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait atk2
        atk3Box.SetActive(false);

        FaceFollowPlayer();
        entry = SetAnimation(preAttack, false);
        t = entry.Animation.Duration;
        yield return new WaitForSeconds(t / 3f);
        transform.DOMoveX(TargetX(2f / 3f), attackScreenDuration * 2f / 3f);
        yield return new WaitForSeconds(t * 2f / 3f);
        entry = SetAnimation(attack3, false);
        atk3Box.SetActive(true);
        yield return new WaitForSeconds(entry.Animation.Duration); // wait atk2
        atk3Box.SetActive(false);

        SetAnimation(idle0, true);
        isBusy = false;
    }

    /// <summary>
    /// Gives a dash target on the player's side, clamped to the wall. Example: at x = -6 facing
    /// left with screenHalfWidth 5.33, -6 - 5.33 = -11.33 is clamped to leftWall.
    /// </summary>
    float TargetX(float width = 1f)
    {
        if (rightFace)
        {
            return Mathf.Min(rightWall, transform.position.x + screenHalfWidth * width);
        }
        else
        {
            return Mathf.Max(leftWall, transform.position.x - screenHalfWidth * width);
        }
    }

    /// <summary>
    /// Jumps in place, with DOJump ending at the current position; the duration is jumpHeight /
    /// jumpSpeed, so 3 / 20 = 0.15 s with the defaults. isBusy blocks attacks until the following
    /// idle0 clip has played once.
    /// </summary>
    IEnumerator IEChangePhase()
    {
        isBusy = true;
        TrackEntry entry = SetAnimation(idle1, false);
        float jumpDuration = jumpHeight / jumpSpeed;
        transform.DOJump(transform.position, jumpHeight, 1, jumpDuration);
        yield return new WaitForSeconds(jumpDuration);

        entry = SetAnimation(idle0, true);
        if (particleEffect) particleEffect.SetActive(true);

        yield return new WaitForSeconds(entry.Animation.Duration);
        isBusy = false;
    }

    IEnumerator IEStun()
    {
        isBusy = true;
        TrackEntry entry = SetAnimation(idle1, false);
        yield return new WaitForSeconds(entry.Animation.Duration);
        entry = SetAnimation(idle1, true);
        isBusy = false;
    }
}
