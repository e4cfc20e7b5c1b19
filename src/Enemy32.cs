/*
 * Runs a shooting enemy that walks forward and, once the target is in attack range, loops through
 * a prepare animation, an Attack_01 shot from a pooled Enemy32Bullet and a 1.5 second idle. A hit
 * stops every coroutine, plays Hit_01 and, half a second later, dashes away from the player. If
 * that retreat turns at a wall or ledge, _wasBlock is set, shooting resumes, and the next hit
 * makes the enemy charge toward the player instead. DoMove and both probes derive direction from
 * _wasAttacked, _wasBlock and facing.
 */
using System.Collections;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy32 : Enemy
{
    [Header("Anim action")]
    [SerializeField]
    [SpineAnimation] private string _prepareAttack;
    
    [SerializeField]
    [SpineAnimation] private string _back;
    [SpineAnimation] 
    [SerializeField] private string _finishBack;
    
    [SpineAnimation]
    [SerializeField] private string _forward;
    [SerializeField]
    [SpineAnimation] private string _finishForward;
    
    [Header("Modified")]
    [SerializeField] protected bool _wasAttacked;
    [SerializeField] protected bool _wasBlock;
    [SerializeField] protected float _timeRun = 0;
    [SerializeField] protected float _acceleration = 0;
    private bool _isIncrease;
    [SerializeField] protected Transform _bulletSpawnPoint;
  

    protected override void OnEnable()
    {
        base.OnEnable();
        // Re-enabling clears the hit state, but _wasBlock keeps its value.
        _isIncrease = false;
        _wasAttacked = false;

    }

    protected override void Update()
    {
        base.Update();
        // Starts the shooting loop. DoRangeAttack sets isAttacking before its first yield, so
        // later frames do not start another.
        if (!isAttacking && IsTargetInAttackSight && !_wasAttacked)
        {
            StartCoroutine(DoRangeAttack());
        }
        // DoMove runs every frame, and its branches choose between walking, retreating or
        // charging, and sliding.
        DoMove();
    }

    protected override void DoMove()
    {
        if (GameManager.Instance.gameState == GameState.Pausing ||
            GameManager.Instance.gameState == GameState.GameOver ||
            GameManager.Instance.gameState == GameState.None || !_animation || isDead ||
            isTakingDamage || !isOnGround) return;

        if (!isAttacking)
        {
            if (!_wasAttacked)
            {
                CurrentSpeed = _animation.skeleton.flipX ? -NormalSpeed : NormalSpeed;
                _animation.SetAnimation("Run_01", 1, true);
                isMoving = true;
            }
            else
            {
                // Example: _acceleration 4 raises speed by 4 per second while _isIncrease holds
                // and lowers it by 12 per second (factor -3) once it is cleared. The result is
                // always clamped to NormalSpeed..FastSpeed.
                var currentSpeed = Mathf.Abs(CurrentSpeed);
                // == acceleration
                currentSpeed += _acceleration * Time.deltaTime * (_isIncrease ? 1 : -3);
                currentSpeed = Mathf.Clamp(currentSpeed, NormalSpeed, FastSpeed);
                // Without _wasBlock the enemy moves opposite its facing, away from the player it
                // turned toward; with _wasBlock it moves the way it faces. Example: flipX false
                // and _wasBlock false give !(false), which is true, so the speed is negative and
                // the enemy moves left while facing right.
                CurrentSpeed = !(_wasBlock ^ _animation.skeleton.flipX) ? -currentSpeed : currentSpeed;
            }
           
            transform.localPosition += Vector3.right * Time.deltaTime * (CurrentSpeed);
        }
        else if(!_isIncrease&&_wasAttacked)
        {
            // While shooting after a retreat, the enemy keeps sliding opposite its facing and
            // brakes at three times _acceleration. Once speed would drop under NormalSpeed,
            // _wasAttacked clears. Example: from FastSpeed 6 to NormalSpeed 3 with _acceleration 2
            // takes half a second.
            var currentSpeed = Mathf.Abs(CurrentSpeed);
            currentSpeed += _acceleration * Time.deltaTime * (-3);

            if (currentSpeed<NormalSpeed)
            {
                _wasAttacked = false;
            }
            currentSpeed = Mathf.Clamp(currentSpeed, NormalSpeed, FastSpeed);
            CurrentSpeed = _animation.skeleton.flipX ? currentSpeed : - currentSpeed;
            transform.localPosition += Vector3.right * Time.deltaTime * (CurrentSpeed);
        }
    }


    protected override void TakeDamage(WeaponInfor weapon, bool hasDebuff)
    {
        // Stopping every coroutine ends any shooting loop, retreat or charge, so ActionBehindHit
        // alone decides what follows.
        StopAllCoroutines();
        isAttacking = false;
        ignoreDmgWhenAttack = false;
        _animation.SetAnimation("Hit_01",1,true);
        base.TakeDamage(weapon, PlayerController.Instance.HasBuffDebuff());
        _wasAttacked = true;
        isAttacking = false;
        StartCoroutine(ActionBehindHit());
    }

    IEnumerator ActionBehindHit(){
        yield return new WaitForSeconds(0.5f);
        // A dead enemy takes no further action. _wasBlock selects the charge over the retreat.
        if(!isDead){
            StartCoroutine(_wasBlock
            ? ChargeToFoward() : DassOut());
        }
    }

    void Shoot()
    {
        if(isTakingDamage)
            return;
        
        // The bullet is parented to this enemy's parent, so it does not follow the enemy's own
        // movement.
        GameObject bulletObject = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.Enemy32Bullet,
            transform.parent);

        if (!bulletObject.activeSelf)
        {
            bulletObject.SetActive(true);
        }
        var localPos = _bulletSpawnPoint.localPosition;
        // The spawn point's local x mirrors with facing and is added to the world position, with y
        // and z unchanged. Example: (1.2, 0.8) with flipX gives an offset of (-1.2, 0.8).
        localPos.x = _animation.skeleton.flipX ? -localPos.x : localPos.x;
        var pos = localPos + transform.position;
        bulletObject.transform.position = pos;
        Bullet bullet = bulletObject.GetComponent<Bullet>();

        if (!bullet.enabled)
        {
            bullet.enabled = true;
        }
        
        // The direction flag is the inverse of flipX, so the bullet flies the way the enemy faces.
        bullet.Init(this, 10, !_animation.skeleton.flipX);
        isAttacking = true;
    }
    protected override IEnumerator DoRangeAttack()
    {
        // Prepare plays only when isAttacking is false on entry. The self-restart at the end finds
        // it true, since Shoot or the line below sets it, and goes straight to the shot.
        if(!isAttacking){
            _animation.SetAnimation(_prepareAttack, 1, false);
            isAttacking = true;
            _animation.skeleton.flipX = PlayerController.Instance.transform.position.x < transform.position.x;
            yield return new WaitForSeconds(_animation.getCurrentAnimDuration() + 0.5f);
        }
        _animation.SetAnimation("Attack_01", 1, false);
        bool isRight = PlayerController.Instance.transform.position.x < transform.position.x;
        _animation.skeleton.flipX = isRight;
        Shoot();
        
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        
        _animation.SetAnimation("Idle_01", 1, true);

        yield return new WaitForSeconds(1.5f);
        // Restarting itself repeats the cycle of shot, clip and 1.5 seconds of idle until
        // StopAllCoroutines runs in TakeDamage, ChangeFaceDirection or GoDie.
        StartCoroutine(DoRangeAttack());
    }

    IEnumerator DassOut()
    {
         // The enemy turns to face the player while DoMove's rule moves it the other way, so this
         // is a backward dash that accelerates for _timeRun seconds.
         _isIncrease = true;
        bool isRight = PlayerController.Instance.transform.position.x < transform.position.x;
        _animation.skeleton.flipX = isRight;
        _animation.SetAnimation(_back, 1, false);
        yield return new WaitForSeconds(_timeRun);
        _isIncrease = false;
        _animation.SetAnimation(_finishBack,1,false);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        StartCoroutine(DoRangeAttack());
    }
    
    IEnumerator ChargeToFoward()
    {
        _isIncrease = true;
        // Damage is ignored during the _timeRun charge. Facing is read again afterwards, so the
        // shooting loop starts aimed at the player's current side.
        ignoreDmgWhenAttack = true;
        bool isRight = PlayerController.Instance.transform.position.x < transform.position.x;
        _animation.skeleton.flipX = isRight;
        _animation.SetAnimation(_forward, 1, false);
        yield return new WaitForSeconds(_timeRun);
        _wasBlock = false;
        ignoreDmgWhenAttack = false;
        _animation.SetAnimation(_finishBack, 1, false);
        isRight = PlayerController.Instance.transform.position.x < transform.position.x;
        _animation.skeleton.flipX = isRight;
        _isIncrease = false;
        StartCoroutine(DoRangeAttack());
    }
    
    protected override void ChangeFaceDirection(){
        // Only the first turn during a retreat is intercepted. It sets _wasBlock, drops to
        // NormalSpeed and restarts shooting; other turns use the base behaviour.
        if(_wasAttacked && !_wasBlock){
            _wasBlock = true;
            _wasAttacked = false;
            CurrentSpeed = NormalSpeed;
            StopAllCoroutines();
            StartCoroutine(DoRangeAttack());
        }else{
            base.ChangeFaceDirection();
        }
    }

    protected override bool CheckFaceWall(){
        if(!GameManager.Instance)
            return true;   
        // The ray points the way DoMove moves: right when walking unflipped or retreating
        // unblocked while flipped, left otherwise. It starts 0.3 above the pivot and reaches half
        // the collider width plus 0.2.
        _hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y + 0.3f),(!_wasAttacked && !_animation.skeleton.flipX) || (_wasAttacked && !_wasBlock && _animation.skeleton.flipX) ? Vector2.right : Vector2.left, _collider.bounds.size.x / 2f + 0.2f, GameManager.Instance._groundMask);
        if(_hits.Any(hit => !hit.collider.isTrigger)) 
        {
            ChangeFaceDirection();
            return true;
        }
        return false;
    }

    protected override bool CheckFaceAir()
    {
        if (!GameManager.Instance)
            return true;

        // With _wasBlock set the ledge check is skipped, so an edge never turns a charge back.
        if (_wasBlock)
            return false;

        var pos = _colliderTranform.position;
        _hits = Physics2D.BoxCastAll((!_wasAttacked && !_animation.skeleton.flipX) || (_wasAttacked && !_wasBlock && _animation.skeleton.flipX) ? new Vector3(pos.x + 1.5f, pos.y, pos.z): new Vector3(pos.x -1.5f, pos.y, pos.z), new Vector2(0.2f, 0.2f), 0, _wasAttacked || _animation.skeleton.flipX ? Vector2.left : Vector2.right, _collider.bounds.size.x / 2f + 0.2f, GameManager.Instance._groundMask);
        // A solid ground hit ahead means there is floor, so the enemy does not turn.
        if (_hits.Where(t => t.collider != null).Any(t => !t.collider.isTrigger))
            return false;
        
        if (!isOnGround)
        {
            return false;
        }
        
        if (!isFaceGround)
            ChangeFaceDirection();
        return true;
    }

    protected override void GoDie(bool immediately = false,bool dropMaterial = true,bool dropCoin = true, WeaponInfor weaponInfo = null)
    {
        StopAllCoroutines();
        Debug.Log("Go here");
        base.GoDie(immediately,dropMaterial,dropCoin,weaponInfo);

    }
    /// <summary>
    /// Empty, so base code calling this leaves the animation unchanged.
    /// </summary>
    protected override void BackToDefaultAnimation()
    {
        
    }
}
