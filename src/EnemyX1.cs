/*
 * Enemy that alternates between visible attack phases and hiding. With a target in sight it faces
 * the target; it attacks when the target is in attack range and moves otherwise. DoMeleeAttack
 * hops, plays a particle effect, launches a rolling E1XBall from above its head, and then Hide
 * deactivates the whole object. Show reactivates it at a given position. Appear plays the entry
 * animation for 0.7 s, re-enables the health bar and then idles for 1.5 s. Update does nothing
 * while hiding or idling, and damage is ignored while hiding.
 */
using System.Collections;
using UnityEngine;

public class EnemyX1 : Enemy
{
    [SerializeField]
    private ParticleSystem _effect;
    [SerializeField]
    private GameObject _ballPrefab;
    private E1XBall _ball;

    private bool _isHiding;
    private bool _isIdle;

    protected override void Awake()
    {
        base.Awake();
        startPos   = transform.position;
    }

    protected override IEnumerator Start()
    {
        RegisterTrackingEvents();
        yield return base.Start();
    }

    protected override void Update()
    {
        // Skips base Update as well, so no per-frame logic runs during these phases.
        if (_isHiding || _isIdle)
        {
            return;
        }
        
        base.Update();
        if (IsTargetInSight)
        {
            _animation.skeleton.flipX = IsFacingLeft();
            if (IsTargetInAttackSight)
            {
                if (!isAttacking && !isTakingDamage)
                {
                    // The handle is kept in _attackRoutine.
                    _attackRoutine = StartCoroutine(DoMeleeAttack());
                }
            }
            else
            {
                DoMove();
            }
        }
        else if (!isAttacking && !isTakingDamage)
        {
            DoMove();
        }
    }

    protected override void TakeDamage(WeaponInfor weapon, bool HasDebuff)
    {
        if (_isHiding)
        {
            return;
        }
        
        base.TakeDamage(weapon, HasDebuff);
    }

    protected override IEnumerator DoMeleeAttack()
    {
        isAttacking = true;
        _animation.SetAnimation("Attack_01", 1, false);
        // Read right after setting the attack animation, so this is that animation's length.
        var  attackTime = _animation.getCurrentAnimDuration();
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 8f);
        yield return new WaitForSeconds(0.1f);
        _effect.gameObject.SetActive(true);
        _effect.Play();
        
        yield return new WaitForSeconds(0.2f);
        StartRoll();
        // The earlier waits add up to 0.3 s, so Hide lands at the end of the animation. For a 1.5
        // s animation, Hide runs at 1.5 s.
        yield return new WaitForSeconds(attackTime - 0.3f);
        Hide();
    }

    protected IEnumerator DoIdle()
    {
        _isIdle = true;
        _animation.SetAnimation("Idle_01", 1, true);
        yield return new WaitForSeconds(1.5f);
        _isIdle = false;
    }

    private IEnumerator Appear(Vector3 pos)
    {
        transform.position = pos;
        _animation.SetAnimation("Attack_11", 1, false);
        yield return new WaitForSeconds(0.7f);
        _hpBar.gameObject.SetActive(true);
        _isHiding       = false;
        StartCoroutine(DoIdle());
    }
    
    public void Show(Vector3 pos)
    {
        gameObject.SetActive(true);
        ChangeFaceDirection();
        StartCoroutine(Appear(pos));
    }

    public void Hide()
    {
        _effect.gameObject.SetActive(false);
        _effect.Pause();
        _isHiding = true;
        // Deactivating the object also ends its running coroutines, including the DoMeleeAttack
        // that called Hide.
        gameObject.SetActive(false);
        _hpBar.Hide();
    }

    private void StartRoll()
    {
        // The first attack spawns the ball from the pool and caches it; later attacks move the
        // cached ball and reuse it.
        if (!_ball)
        {
            var go = ObjectPoolExtensions.Spawn(_ballPrefab, new Vector3(_animation.transform.position.x, _animation.transform.position.y + 2.52f, 0f));
            var ball = go.GetComponent<E1XBall>();
            ball.Boss = this;
            ball.FreezePosition();
            // The ball rolls right when the skeleton is unflipped.
            ball.StartRolling(!_animation.skeleton.flipX);

            _ball   = ball;
        }
        else
        {
            _ball.transform.position = new Vector3(_animation.transform.position.x,_animation.transform.position.y + 2.52f, 0f);
            _ball.Boss      = this;
            
            _ball.FreezePosition();
            _ball.StartRolling(!_animation.skeleton.flipX);
        }
    }

    void JumpMax()
    {
        // Triggered by the Jump_Max animation event; freezes the body at the top of the hop.
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
    }

    private void RegisterTrackingEvents()
    {
        _animation.state.Event += HandleAnimationEvent;
    }

    private void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "Jump_Max":
                JumpMax();
                break;
        }
    }

    protected override void DropMaterials()
    {
        // Uses only the first DropInfo entry, so DropInfo needs at least one element.
        DropItemSystem.Instance.DropEventXMaterial(transform.position, "m44-1", UnityEngine.Random.Range(DropInfo[0].QuantityMin, DropInfo[0].Quantity));
    }
}
