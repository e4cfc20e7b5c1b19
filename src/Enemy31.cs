/*
 * Controls an enemy that starts dormant as a sprite and wakes on damage, on a Character-layer
 * touch, through ActiveBase, on enable with activeAwake, or at start in MiniMode. Waking swaps to
 * the Spine mesh, plays Prepare facing the player, then sets _isActive so Update runs DoMove each
 * frame. DoMove runs the way the enemy faces and, when the player is near, starts a jump attack.
 * During the attack, speed ramps up and then down between NormalSpeed and FastSpeed at the rate
 * _acceleration.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class Enemy31 : Enemy
{
    [Header("Anim")]
    [SpineAnimation]
    public string Prepare;
    
    [SpineAnimation]
    public string JumpPrepare;
    
    [SpineAnimation]
    public string JumpLand;

    [Header("Shower")]
    [SerializeField] private MeshRenderer _meshRender;
    [SerializeField] private SpriteRenderer _spriteRender;
    [SerializeField] private Collider2D _colliderSprite;
    [SerializeField] private Collider2D _colliderMain;
    
    [Header("Modified")]
    [SerializeField]
    private bool activeAwake;
    
    /// <summary>
    /// Set only after Prepare has finished, and ActiveBase tests nothing else.
    /// </summary>
    public bool _isActive = false;
    public float _acceleration = 0;
    public bool _isAttack=false;
    private bool _isIncrease;
    public float _timeAttackAndDown = 1f;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Re-enabling returns the enemy to its dormant, non-attacking state.
        _isAttack = false;
        _isActive = false;
        // Calling SetupActive(false) here hides the mesh; the sprite and sprite collider are then
        // shown.
        SetupActive(false);
        if (activeAwake)
        {
            ActiveBase();
        }
    }

    protected override IEnumerator Start()
    {
        yield return base.Start();
        
        if(GameManager.Instance.gameMode==GameMode.MiniMode)
             ActiveBase();
        yield return null;
    }

    protected override void Update()
    {
        base.Update();
        if (_isActive)
        {
            DoMove();
        }
    }
    
      protected override void DoMove()
    {
        
        if (GameManager.Instance.gameState == GameState.Pausing ||
            GameManager.Instance.gameState == GameState.GameOver ||
            GameManager.Instance.gameState == GameState.None || !_animation || isDead ||
            isTakingDamage || !isOnGround) return;
        
        // Run_01 is set only outside an attack, so the jump animations are not overwritten.
        if (!_isAttack) _animation.SetAnimation("Run_01", 1, true);

        if (!_isAttack)
        {
            if (isTaunting)
            {
                _animation.skeleton.flipX =
                    !(transform.position.x < PlayerController.Instance.transform.position.x);
            }

            // The speed sign follows facing: flipX means moving left.
            CurrentSpeed = _animation.skeleton.flipX ? -NormalSpeed : NormalSpeed;

            isMoving = true;

            // The difference is signed, not absolute. A player at any distance to the left passes,
            // while one to the right must be closer than SightgRange times 1.28 (6.4 units for a
            // range of 5).
            if (PlayerController.Instance.transform.position.x - transform.position.x <
                SightgRange * 1.28f)
            {
                // The coroutine sets _isAttack before its first yield, so the next frame takes the
                // else branch and no second attack starts.
                StartCoroutine(DoMeleeAttack());
            }
            
        }
        else
        {
            // Example: NormalSpeed 3, FastSpeed 6 and _acceleration 2 add 2 per second while
            // _isIncrease holds, reaching 6 in 1.5 seconds. After JumpLand the speed falls the
            // same way, never below 3.
            var currentSpeed = Mathf.Abs(CurrentSpeed);
            currentSpeed += _acceleration * Time.deltaTime * (_isIncrease ? 1 : -1);
            currentSpeed = Mathf.Clamp(currentSpeed, NormalSpeed, FastSpeed);
            CurrentSpeed = _animation.skeleton.flipX ? -currentSpeed : currentSpeed;
        }
     

        // Movement goes through the transform, not the rigidbody, and applies on every frame that
        // passes the guard, attack or not.
        transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
    }
      
      protected override IEnumerator DoMeleeAttack()
      {

          if (HasTauntingState)
          {
              isTaunting = true;
              Invoke(nameof(ResetTauntingState), tauntingTimeOut);
          }

          _isAttack = true;
          _isIncrease = true;

          // Timing: the prepare clip plus _timeAttackAndDown while accelerating, then
          // _timeAttackAndDown plus the landing clip while slowing, after which running resumes.
          _animation.SetAnimation(JumpPrepare, 1, true);
          yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
          
          yield return new WaitForSeconds(_timeAttackAndDown);
          _animation.SetAnimation(JumpLand, 1, true);
          _isIncrease = false;

          yield return new WaitForSeconds(_timeAttackAndDown);
          yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
          
          _isAttack = false;
        }
      
      protected override void TakeDamage(WeaponInfor weapon, bool hasDebuff)
      {
          // Any hit wakes the enemy except while the MiniMode panel is in PREVIEW. The debuff
          // argument passed to the base is replaced by the player's current HasBuffDebuff result.
          if (GameManager.Instance.gameMode != GameMode.MiniMode ||
              (GameManager.Instance.gameMode == GameMode.MiniMode &&
               Menu.Instance.MinimodePanel.currentMode != MiniModeType.PREVIEW))
          {
              ActiveBase();
          }
        
          base.TakeDamage(weapon, PlayerController.Instance.HasBuffDebuff());
      }

      public override void TakeDamage(float dmg)
      {
        
          if (GameManager.Instance.gameMode != GameMode.MiniMode ||
              (GameManager.Instance.gameMode == GameMode.MiniMode &&
               Menu.Instance.MinimodePanel.currentMode != MiniModeType.PREVIEW))
          {
              ActiveBase();
          }

          base.TakeDamage(dmg);
      }
      public virtual void ActiveBase()
      {
          // Only _isActive is checked, so repeated calls during Prepare each start another
          // ActiveEnemy.
          if(!_isActive)
            StartCoroutine(ActiveEnemy());
      }

      IEnumerator ActiveEnemy()
      {
          
          SetupActive(true);
          // Prepare is set before the checks. If the player or skeleton is gone, the coroutine
          // stops with the mesh shown and _isActive still false, so a later ActiveBase can run it
          // again.
          _animation.SetAnimation(Prepare, 1,false);
          if(!_animation||_animation.skeleton==null||!transform||!PlayerController.Instance)
              yield break;
          // Faces the player: flipX is true when the player is at or left of this enemy.
          _animation.skeleton.flipX = !(transform.position.x < PlayerController.Instance.transform.position.x);
          yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

          _isActive = true;
          
          
          if (HasTauntingState)
          {
              isTaunting = true;
              Invoke(nameof(ResetTauntingState), tauntingTimeOut);
          }
      }

      public void SetupActive(bool isActive)
      {
          // False gives the dormant look: sprite and sprite collider on, main collider a trigger,
          // mesh hidden. True reverses all four, which makes the main collider solid.
          _colliderSprite.enabled = !isActive;
          _colliderMain.isTrigger = !isActive;
          _spriteRender.enabled = !isActive;
          _meshRender.enabled = isActive;
      }

      protected override void OnTriggerEnter2D(Collider2D coll)
      {
          base.OnTriggerEnter2D(coll);
          if (coll.transform.parent != null)
          {
              // Only a collider whose parent is on the Character layer wakes the enemy; colliders
              // without a parent are ignored.
              if (coll.transform.parent.gameObject.layer == LayerMask.NameToLayer("Character"))
              {
                  ActiveBase();
              }
          }
      }
}
