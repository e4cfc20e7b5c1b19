/*
 * Stationary shooter that turns toward the player and fires pooled bullets on a timer.
 * DoRangeAttack repeats by restarting itself: wait fireRate seconds, play the one-shot attack
 * animation, wait its duration, go back to idle, and start again. The bullet is spawned from the
 * Spine "Attack" event through Shoot, so the shot matches the animation frame. Facing only updates
 * while not attacking, and it also mirrors the bullet spawn point's local x to the side facing the
 * player. Freezing stops all coroutines; unfreezing clears the damage state and returns to idle.
 */
using System.Collections;
using UnityEngine;

public class Enemy3 : Enemy
{
    #region Fields
    
    /// <summary>
    /// Looked up in Awake by child name. If no child named BulletSpawnPoint exists, Awake throws a
    /// NullReferenceException.
    /// </summary>
    protected Transform _bulletSpawnPoint;
    
    [SerializeField]
    protected float fireRate = 2.5f;

    #endregion
    
    #region Unity Methods

    protected override void OnEnable()
    {
        // Each enable starts a fresh attack loop.
        StartCoroutine(DoRangeAttack());
    }

    protected override void Awake()
    {
        base.Awake();
        _bulletSpawnPoint = transform.Find("BulletSpawnPoint").GetComponent<Transform>();
    }

    protected override IEnumerator Start()
    {
        StartCoroutine(base.Start());
        UpdateHeathBarState();
        _animation.state.Event += HandleAnimationEvent;
        yield return null;
    }

    protected override void Update()
    {
        base.Update();
        if(!isAttacking)
            faceDirectionByPlayer();
    }

    #endregion

    #region Enemy's Actions
    
    protected override IEnumerator DoRangeAttack()
    {
        if (isTakingDamage || isDead)
        {
            yield return null;
        }
        yield return new WaitUntil(() => !IsFreezed);
        
        // With fireRate 2.5 and a 1.2 s attack animation, a shot cycle takes about 3.7 s plus any
        // time spent frozen.
        yield return new WaitForSeconds(fireRate);
        
        isAttacking              = true;
        _animation.loop          = false;
        _animation.timeScale     = 1;
        _animation.AnimationName = "Action_01";
            
        yield return new WaitUntil(() => !IsFreezed);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
            
        yield return new WaitUntil(() => !IsFreezed);
        BackToDefaultAnimation();
        // Starts a new coroutine for the next cycle instead of looping inside this one.
        StartCoroutine(DoRangeAttack());
    }

    private void Shoot()
    {
        if(isTakingDamage || IsFreezed)
            return;
        
        // The bullet is spawned under this enemy's parent and then positioned at the spawn point.
        var newBullet = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyBullet,
            transform.parent);
        if (!newBullet.activeSelf)
        {
            newBullet.SetActive(true);
        }

        newBullet.transform.position = _bulletSpawnPoint.position;
        Bullet newScript = newBullet.GetComponent<Bullet>();
        if (!newScript.enabled) newScript.enabled = true;
        newScript.ownerEnemy = this;
        // An unflipped skeleton faces right, so the bullet travels right.
        newScript.goRight    = !_animation.skeleton.flipX;
        isAttacking      = true;
    }
    #endregion

    #region Animation Controll
    
    protected override void BackToDefaultAnimation()
    {
        // Skipped while frozen. UnfreezeMotion calls this again right after unfreezing.
        if(isDead || IsFreezed)
            return;

        StopCoroutine(DoRangeAttack());
        isAttacking = false;

        _animation.loop = true;
        _animation.timeScale = 1;
        _animation.AnimationName = "Idle_01";
    }
    
    #endregion

    #region Animation Events
    
    void faceDirectionByPlayer()
    {
        if(!PlayerController.Instance || IsFreezed)
            return;
        
        // A player at exactly the same x counts as being on the left.
        if (PlayerController.Instance.transform.position.x <= transform.position.x
            && _animation.skeleton.flipX == false)
        {
            _animation.skeleton.flipX = true;
            
            // Mirrors the spawn point to negative local x so shots leave from the left side.
            _bulletSpawnPoint.localPosition = new Vector3(-Mathf.Abs(_bulletSpawnPoint.localPosition.x), _bulletSpawnPoint.localPosition.y, _bulletSpawnPoint.localPosition.z);
        }
        else if (PlayerController.Instance.transform.position.x > transform.position.x
                 && _animation.skeleton.flipX)
        {
            _animation.skeleton.flipX = false;
            
            _bulletSpawnPoint.localPosition = new Vector3(Mathf.Abs(_bulletSpawnPoint.localPosition.x), _bulletSpawnPoint.localPosition.y, _bulletSpawnPoint.localPosition.z);
        }
    }

    protected override void ChangeFaceDirection()
    {
        
    }
    
    private void HandleAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "Attack":
                Shoot();
                break;
            default:
                break;
        }
    }
    #endregion

    #region Freeze Handler

    public override void FreezeMotion()
    {
        base.FreezeMotion();
        StopAllCoroutines();
    }

    public override void UnfreezeMotion()
    {
        base.UnfreezeMotion();
        isTakingDamage = false;
        BackToDefaultAnimation();
    }

    #endregion
}
