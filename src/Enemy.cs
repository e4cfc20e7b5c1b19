/*
 * Base behaviour for a 2D enemy with a Spine skeleton, a Rigidbody2D and a child collider. Awake
 * reads HP and gathers components, and Start waits for any freeze to end before it resets HP and
 * chooses whom to target. While the game is Playing, Update probes ground, walls, the space ahead
 * and the sight line with physics casts. Hits arrive through collisions and triggers on named
 * layers, go through the TriggerSword methods into TakeDamage, and at zero HP reach GoDie, which
 * drops loot, fades the skeleton and recycles the object. FreezeMotion disables the component, and
 * the coroutines here wait on IsFreezed before they act.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using System.Linq;
using Sydelio;
using Sydelio.Common;

public class Enemy : MonoBehaviour
{
	public EnemyTypeID id;
	public EnemyType Type;
	/// <summary>
	/// Filled by GetEnemyData for every id except E0; TakeDamage and GoDie read it for HP, coin and
	/// stats.
	/// </summary>
	public EnemyInfor enemyInfo;
	[SerializeField]
	protected SMTargetType _targetType;

	[Space(10f)]
	protected SkeletonAnimation _animation;
	/// <summary>
	/// Chooses in GettingDamage between playing Hit_01 and waiting its length, or only setting the
	/// hit flags.
	/// </summary>
	[SerializeField] protected bool hasTakeHitAnim = true;
	protected bool canDoAttack = true;
	[SerializeField] public bool OpenColliderDamage = true;
	/// <summary>
	/// Collider size captured once in Awake; CheckOnGround uses its width for the ground probe.
	/// </summary>
	protected Vector2 _boundsize;
	protected Collider2D _collider;
	[Header("Be Hit push Settings")]
	public bool BePushWhenHit = true;
	/// <summary>
	/// Horizontal speed set by TakeHitEffect(bool), signed by the direction the player's scale
	/// faces.
	/// </summary>
	[Range(0, 50f)] [SerializeField] private float _velocityXHit = 1.5f;
	protected Transform _colliderTranform;
	/// <summary>
	/// Shared result buffer; CheckOnGround, CheckFaceWall and CheckFaceAir each overwrite it.
	/// </summary>
	protected RaycastHit2D[] _hits;
	protected RaycastHit2D _hit;
	protected AudioSource _audioSource;
	protected HPBar _hpBar;
	protected Rigidbody2D _rigidbody;
	[Space(10f)] [SerializeField] protected float _currentHp;
	[SerializeField] public float _maxHP;

	[SerializeField] [Header("Checking Flags")]
	protected bool disableCheckFace = false;
	[SerializeField] protected bool hasAttackSight;
	[SerializeField] protected bool isFaceGround;
	[SerializeField] protected bool isFaceAir;
	[SerializeField] protected bool isDead;
	[SerializeField] protected bool isTakingDamage;
	[SerializeField] protected bool isMoving;
	[SerializeField] protected bool isRunning;
	[SerializeField] protected bool isOnGround;
	[SerializeField] protected bool isAttacking;
	[SerializeField] protected bool isBusy;
	[SerializeField] protected bool isTaunting;
	/// <summary>
	/// When set, all three TriggerSword methods ignore hits that land while isAttacking is true.
	/// </summary>
	[SerializeField] protected bool ignoreDmgWhenAttack;
	[Range(0, 20)] [Space(10f)] public float MovingRange = 5f;
	/// <summary>
	/// Sight ranges are multiplied by 1.28 in CheckPlayerInSight, so 5 gives a ray 6.4 units long.
	/// </summary>
	[Range(0, 50)] public float SightgRange = 5f;
	[Range(0, 50)] public float AttackSightgRange = 3f;
	public bool IsTargetInSight = false;
	public bool IsTargetInAttackSight = false;
	[SerializeField] protected float CurrentSpeed = 0;
	[Range(0, 15f)] [SerializeField] protected float NormalSpeed = 1;
	[Range(0, 30f)] [SerializeField] protected float FastSpeed = 3;
	[SerializeField] [Range(0, 30f)] protected float outTauntingRangeX = 3f;
	[SerializeField] [Range(0, 30f)] protected float outTauntingRangeY = 3f;
	/// <summary>
	/// Seconds after a hit before ResetTauntingState clears isTaunting.
	/// </summary>
	[SerializeField] [Range(0, 10f)] protected float tauntingTimeOut = 3f;
	protected bool HighSpeedMode = false;
	/// <summary>
	/// Saved by FreezeMotion and restored by UnfreezeMotion, together with _currentAnim.
	/// </summary>
	protected float _oldTimeScale = 1.0f;
	protected string _currentAnim = string.Empty;
	/// <summary>
	/// Set by a hit; Update starts DoGlitching on each frame it is still true, and DoGlitching
	/// clears it after its 0.15 s wait.
	/// </summary>
	protected bool _glitching = false;

	[Header("Taunting State Settings")] [SerializeField]
	protected bool HasTauntingState;



	/// <summary>
	/// When true, GoDie reports NewCoinValue instead of the mode's CoinValue and passes both on to
	/// SpawnCoin.
	/// </summary>
	[Header("Coin Settings"), SerializeField] protected bool useNewCoinValue;
	public bool UseNewCoinValue
	{
		get { return useNewCoinValue; }
		set { useNewCoinValue = value; }
	}
	[SerializeField] protected int newCoinValue;
	public int NewCoinValue
	{
		get { return newCoinValue; }
		set { newCoinValue = value; }
	}
	[Header("Drop Settings")]
	public List<MaterialDropInfo> DropInfo;
	protected Vector3 startPos;
	
	[Header ("Sound effect Settings")] [SerializeField]
	protected AudioClip _dieSE;
	[SerializeField] protected AudioClip _attackSE;

	/// <summary>
	/// After the death fade, DoState is called on the door it refers to, if that door is set.
	/// </summary>
	[Header("Condition Settings - use when need")][SerializeField] private StateDoorInfo _stateDoor;
	
	public GameObject InActiveObjOnDie;
	public EnemyWaveSpawner SpawnerOwner;
	public MinimodeEnemySpawner MiniSpawnerOwner;
	public LevelGate Gate;
	
	/// <summary>
	/// Instance material taken from the skeleton's renderer; DoGlitching tweens its "_Black"
	/// property.
	/// </summary>
	private Material _skinMaterial = null;

	/// <summary>
	/// Passed to SpawnCoin on death and then zeroed, so a reused enemy starts again from 0.
	/// </summary>
	public int BonusCoinPassive;

	protected bool _isFreezed = false;
	public bool IsFreezed
	{
		get { return _isFreezed; }
		set { _isFreezed = value; }
	}
	/// <summary>
	/// Constraints in place before FreezeMotion locked position; UnfreezeMotion puts them back.
	/// </summary>
	protected RigidbodyConstraints2D _oldConstraints;
	/// <summary>
	/// The running melee or range attack, kept where a subclass starts it, so that a hit can stop it.
	/// </summary>
	protected Coroutine _attackRoutine;
	
	/// <summary>
	/// Runs on every enable, including the one UnfreezeMotion causes, and sets constraints to
	/// FreezeRotation each time.
	/// </summary>
	protected virtual void OnEnable()
	{
		_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
		isAttacking = false;
		// A pooled enemy handed out again after its death starts a new life; a thaw, which enables
		// the component while IsFreezed is still set, does not revive it.
		if (isDead && !IsFreezed)
		{
			isDead = false;
			isTakingDamage = false;
			// The death fade leaves _Color at alpha 0, so the revived enemy is made opaque again.
			_animation.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.white);
			Reset();
		}
		UpdateHeathBarState();
	}

	/// <summary>
	/// GetEnemyData runs before GetNeededComponents, and _boundsize is read last because it needs
	/// _collider.
	/// </summary>
	protected virtual void Awake()
	{
		if (!GetComponent<AudioSource>())
		{
			_audioSource = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		}
		else
		{
			_audioSource = GetComponent<AudioSource>();
		}
		startPos = transform.position;
		GetEnemyData();
		GetNeededComponents();
		// Every id except E15 uses a child named HealthBar; E15 shares the in-game boss bar and
		// shows its name on it.
		if (id != EnemyTypeID.E15)
		{
			Transform t = transform.Find("HealthBar");
			if (t) _hpBar = t.GetComponent<HPBar>();
		}
		else
		{
			//--use bossHPBar
			_hpBar = MenuEndGame.Instance.IngamePanel.BossHPBar;
			_hpBar.GetComponent<BossHPBar>().setName(enemyInfo.Name);
		}
		UpdateHeathBarState();
		_boundsize = _collider.bounds.size;
	}

	/// <summary>
	/// Waits until any freeze ends, then refills HP and hides the bar until the first hit.
	/// </summary>
	protected virtual IEnumerator Start()
	{
		yield return new WaitUntil(() => !IsFreezed);
		Reset();
		_hpBar.setCurrentHP(_currentHp, _maxHP);
		_hpBar.gameObject.SetActive(false);
		// In MiniMode the enemy heads for the defend target; TakeDamage switches it to the
		// character once it is hit.
		_targetType = GameManager.Instance.gameMode == GameMode.MiniMode ? SMTargetType.GRUMMY_BEAR : SMTargetType.CHARACTER;
		if (Gate != null)
		{
			// The gate stays hidden until GoDie shows it after the death fade.
			Gate.Hide();
		}
		yield return null;
	}

	/// <summary>
	/// Order matters here: CheckFaceAir reads isOnGround and isFaceGround, so both are set first on
	/// the same frame.
	/// </summary>
	protected virtual void Update()
	{
		if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead)
		{
			return;
		}

		isOnGround = CheckOnGround();

		if (!disableCheckFace)
		{
			isFaceGround = CheckFaceWall();
			isFaceAir = CheckFaceAir();
		}

		IsTargetInSight = CheckPlayerInSight(SightgRange);
		if (hasAttackSight)
		{
			IsTargetInAttackSight = CheckPlayerInSight(AttackSightgRange);
		}

		if (_glitching)
		{
			StartCoroutine(DoGlitching());
		}
	}
	/// <summary>
	/// Layers decide the reaction: Ground sets the flag, Rock turns the enemy around, and Trap
	/// kills it with the full drop and fade path.
	/// </summary>
	protected virtual void OnCollisionEnter2D(Collision2D coll)
	{
		if (isDead)
		{
			return;
		}

		if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			isOnGround = true;
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("Rock"))
		{
			ChangeFaceDirection();
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("Trap"))
		{
			GoDie();
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("GroundDamage"))
		{
			if (coll.transform.parent != null)
			{
				// The damage source sits on the parent of the colliding object; its weapon goes
				// through TriggerSword(WeaponInfor), which dispatches no damage event.
				DamageInfo info = coll.transform.parent.GetComponent<DamageInfo>();
				if (info)
				{
					TriggerSword(info.GetDamage());
				}
				else
				{
					Utilities.Log("weaponInfo == null");
				}
			}
		}
	}
	/// <summary>
	/// Update's CheckOnGround overwrites this flag again on the next playing frame.
	/// </summary>
	protected virtual void OnCollisionExit2D(Collision2D coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
		{
			isOnGround = false;
		}
	}
	/// <summary>
	/// Trap and DeadZone triggers call GoDie(true), which recycles at once with no drops, unlike a
	/// Trap collision.
	/// </summary>
	protected virtual void OnTriggerEnter2D(Collider2D coll)
	{
		if (isDead)
		{
			return;
		}

		if (coll.gameObject.layer == LayerMask.NameToLayer("Sword"))
		{
			// TriggerSword first, so the hit is applied before the player is told it is attacking
			// this enemy.
			TriggerSword();
			PlayerController.Instance.OnAttacking(this);
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("SkillItems"))
		{
			if (coll.CompareTag("FireSkill"))
			{
				// Skill hits pass the parent transform, which weapon 9 uses as the point to pull
				// toward.
				TriggerSwordEffectSkill(coll.transform.parent);
			}
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
		{
			TriggerSwordEffectSkill(coll.transform.parent);
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("Rock"))
		{
			ChangeFaceDirection();
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("Trap"))
		{
			GoDie(true);
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("DeadZone"))
		{
			GoDie(true);
		}
	}

	/// <summary>
	/// Pairs with the skill cases of OnTriggerEnter2D so the player is told when the contact ends.
	/// </summary>
	protected virtual void OnTriggerExit2D(Collider2D coll)
	{
		if (isDead)
		{
			return;
		}

		if (coll.gameObject.layer == LayerMask.NameToLayer("SkillItems"))
		{
			if (coll.CompareTag("FireSkill"))
			{
				PlayerController.Instance.OnEndAttacking(this);
			}
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
		{
			PlayerController.Instance.OnEndAttacking(this);
		}
	}

	/// <summary>
	/// E0 gets a fixed 15 HP without asking DataManager; every other id reads its current mode, or
	/// the Ease mode in SpecialMode.
	/// </summary>
	protected virtual void GetEnemyData()
	{
		if (id == EnemyTypeID.E0)
		{
			_currentHp = 15;
			_maxHP = 15;
		}
		else
		{
			enemyInfo = DataManager.instance.GetEnemyInfor(id);
			EnemyInforMode mode;
			if (Global.Instance.GameMode == GameMode.SpecialMode)
			{
				mode = enemyInfo.GetMode(EnemyMode.Ease);
			}
			else
			{
				mode = enemyInfo.CurrentMode;
			}
			// Minibosses take BossHP from the same mode; current and max start equal.
			_currentHp = Type == EnemyType.MINIBOSS ? mode.BossHP : mode.Hp;
			_maxHP = Type == EnemyType.MINIBOSS ? mode.BossHP : mode.Hp;
		}
	}

	/// <summary>
	/// Compares absolute coordinates, not the distance between them: enemy x 30 and camera x 10
	/// give 20, which fails the 12.5 limit, while enemy x 20 gives 10 and passes.
	/// </summary>
	protected virtual bool CheckCanActive()
	{
		if (GameManager.Instance.MainCamera == null)
		{
			return false;
		}
		return Mathf.Abs(transform.position.x) - Mathf.Abs(GameManager.Instance.MainCamera.transform.position.x) < 12.5f &&
				Mathf.Abs(transform.position.y) - Mathf.Abs(GameManager.Instance.MainCamera.transform.position.y) < 7.5f;
	}



	/// <summary>
	/// Fetches only what is still unset, so a subclass may assign these before calling base;
	/// children named "Animation" and "Collider" are expected.
	/// </summary>
	protected virtual void GetNeededComponents()
	{
		if (!_animation)
		{
			_animation = transform.Find("Animation").GetComponent<SkeletonAnimation>();
			// The skin material is taken only together with _animation; if _animation is already
			// set, it stays null here.
			_skinMaterial = _animation.GetComponent<MeshRenderer>().material;
		}
		if (!_colliderTranform)
		{
			_colliderTranform = transform.Find("Collider").GetComponent<Transform>();
		}

		if (!_collider)
		{
			_collider = transform.Find("Collider").GetComponent<Collider2D>();
		}

		if (!_rigidbody)
		{
			_rigidbody = GetComponent<Rigidbody2D>();
		}
	}



	/// <summary>
	/// Interrupts the running attack and leaves the enemy busy; the second SetAnimation argument is
	/// the one FreezeMotion sets to 0 to pause.
	/// </summary>
	protected virtual void TakeDamageAnimation()
	{
		if (_attackRoutine != null) StopCoroutine(_attackRoutine);
		canDoAttack = true;
		isAttacking = false;
		isBusy = true;
		_glitching = true;

		if (!id.Equals(EnemyTypeID.E0))
		{
			_animation.SetAnimation("Hit_01", 1, false);
		}
	}

	/// <summary>
	/// Weapon-driven damage: the amount comes from SpecCharacterManager, and the floating text
	/// shows the separate values and types returned with it.
	/// </summary>
	protected virtual void TakeDamage(WeaponInfor weapon, bool HasDebuff)
	{
		if (GameManager.Instance.gameMode.Equals(GameMode.MiniMode) && _targetType.Equals(SMTargetType.GRUMMY_BEAR))
		{
			_targetType = SMTargetType.CHARACTER;
		}
		if (HasTauntingState)
		{
			isTaunting = true;
			// Each hit schedules another reset, so isTaunting clears tauntingTimeOut seconds after
			// any of them.
			Invoke("ResetTauntingState", tauntingTimeOut);
		}
		if (_currentHp > 0)
		{
			isAttacking = false;
			isTakingDamage = true;
			StopCoroutine(GettingDamage());
			if (_attackRoutine != null) StopCoroutine(_attackRoutine);

			float damage = Singleton<SpecCharacterManager>.Instance.GetDmgWeapon(weapon, true);
			
			var test=Singleton<SpecCharacterManager>.Instance.GetArrayDmgAndCritWeapon(weapon);
			var list = test.Item1;
			var List = test.Item2;
			// Minibosses get larger damage text, scale 2.4 against 2.
			TextDamageController.instance.ShowDamage(list, List, transform,Type == EnemyType.MINIBOSS ? new Vector3(2.4f,2.4f,1f): new Vector3(2f,2f,1f));

			//tracking stats
			if (Math.Abs(_currentHp - enemyInfo.CurrentMode.Hp) < 0.1f && _currentHp <= damage)
			{
				GameStats.instance.Add1Hit();
			}

			_currentHp -= damage;
			UpdateHeathBarState();

			StartCoroutine(GettingDamage());

			_hpBar.setCurrentHP(_currentHp, _maxHP);
			// Only a FREEZE buff is applied from here, and only when the player has the debuff
			// flag.
			if (weapon.BuffInfor != null && weapon.BuffInfor.Type == BuffDebuffType.FREEZE && HasDebuff)
			{
				TakeDebuff(weapon.BuffInfor);
			}

			GameManager.Instance.ShakeCamera(0);
			
		}
		// Separate from the branch above, so a hit that takes HP to 0 or below dies on the same
		// call; OnDie ignores repeats once isDead is set.
		if (_currentHp <= 0)
		{
			GameManager.Instance.ShakeCamera(1);
			_currentHp = 0;
			OnDie(weapon);
		}
	}

	/// <summary>
	/// Public raw-damage path: no weapon math, one text value with the default text type, and
	/// OnDie(null), so there is no weapon bonus on death.
	/// </summary>
	public virtual void TakeDamage(float dmg)
	{
		if (GameManager.Instance.gameMode.Equals(GameMode.MiniMode) && _targetType.Equals(SMTargetType.GRUMMY_BEAR))
		{
			_targetType = SMTargetType.CHARACTER;
		}
		if (HasTauntingState)
		{
			isTaunting = true;
			Invoke("ResetTauntingState", tauntingTimeOut);
		}
		// Knockback, effects and sound play before the HP check.
		TakeHitEffect(true);
		if (_currentHp > 0)
		{
			isAttacking = false;
			isTakingDamage = true;
			StopCoroutine(GettingDamage());
			if (_attackRoutine != null) StopCoroutine(_attackRoutine);
			_currentHp -= dmg;
			_hpBar.setCurrentHP(_currentHp, _maxHP);
			UpdateHeathBarState();

			//tracking stats
			if (Math.Abs(_currentHp - enemyInfo.CurrentMode.Hp) < 0.1f && _currentHp <= dmg)
			{
				GameStats.instance.Add1Hit();
			}

			TextDamageController.instance.ShowDamage(new []{dmg}, new DamageTextType[1], transform,Type==EnemyType.MINIBOSS? new Vector3(2.4f,2.4f,1f) : new Vector3(2f,2f,1f));
			
			StartCoroutine(GettingDamage());
		}
		if (_currentHp <= 0)
		{
			GameManager.Instance.ShakeCamera(1);
			_currentHp = 0;
			OnDie(null);
		}
	}

	/// <summary>
	/// Keeps death to a single run even when several hits reach zero HP.
	/// </summary>
	protected virtual void OnDie(WeaponInfor weapon)
	{
		if (!isDead)
		{
			GoDie(false,true,true,weapon);
		}
	}

	/// <summary>
	/// Knocks the enemy horizontally in the direction the player faces and zeroes vertical speed;
	/// effects appear 0.5 left of and 1 above the pivot.
	/// </summary>
	protected virtual void TakeHitEffect(bool changeVelo = true)
	{
		if (changeVelo)
		{
			_rigidbody.velocity = new Vector2(PlayerController.Instance.transform.localScale.x > 0 ? _velocityXHit : -_velocityXHit, 0);
		}
		Vector3 pos = new Vector3(transform.position.x - 0.5f, transform.position.y + 1f, transform.position.z);
		
		EffectManager.Instance.ShowHitEffect(pos);
		// Blood is mirrored by the sign of the player's x scale.
		EffectManager.Instance.ShowHitBloodEffect(pos, new Vector3(PlayerController.Instance.transform.localScale.x > 0 ? 1 : -1, 1, 1));
		if (!(SoundManager.instance.SoundEffectEnable)) return;
		_audioSource.PlaySE(SoundManager.instance.GetRandomHit());
	}


	/// <summary>
	/// Variant for weapon 13: no sideways push, and an optional upward launch instead.
	/// </summary>
	protected virtual void TakeHitEffect(bool knockAirborne, int knockTile)
	{
		if (knockAirborne)
		{
			BeKnockAirBorne(knockTile);
		}
		Vector3 pos = new Vector3(transform.position.x - 0.5f, transform.position.y + 1f, transform.position.z);
		EffectManager.Instance.ShowHitEffect(pos);
		EffectManager.Instance.ShowHitBloodEffect(pos, new Vector3(PlayerController.Instance.transform.localScale.x > 0 ? 1 : -1, 1, 1));
		if (!(SoundManager.instance.SoundEffectEnable)) return;
		_audioSource.PlaySE(SoundManager.instance.GetRandomHit());
	}

	protected virtual void BeKnockAirBorne(int tile)
	{
		// Upward velocity of 1.28 per tile: tile 2 gives 2.56.
		_rigidbody.velocity = new Vector2(0, tile * 1.28f);
	}

	protected virtual void BeThirstingPull(Transform target)
	{
		// A point within ±0.2 of the target, reached in a single jump of power 1 over 0.5 s.
		Vector3 pos = new Vector3(UnityEngine.Random.Range(target.position.x - 0.2f, target.position.x + 0.2f), UnityEngine.Random.Range(target.position.y - 0.2f, target.position.y + 0.2f), 0);
		transform.DOJump(pos, 1, 1, 0.5f);
	}

	/// <summary>
	/// Spawns the push effect on the side the player faces, mirrors it to match, and throws the
	/// enemy at (±5, 2).
	/// </summary>
	protected virtual void BePushEffect()
	{
		Vector3 pos = transform.position + new Vector3(1f, 0.8f, 0);
		Vector3 localScale = new Vector3(1, 1, 1);
		if (PlayerController.Instance.transform.localScale.x < 0)
		{
			pos = transform.position - new Vector3(1f, -0.8f, 0);
			localScale = new Vector3(-1, 1, 1);
		}
		GameObject go = Global.Instance.PrefabCache.S18EnemyEffect.Spawn(pos);
		go.transform.localScale = localScale;
		_rigidbody.velocity = new Vector2(PlayerController.Instance.transform.localScale.x > 0 ? 5f : -5, 2f);
	}

	protected void UpdateHeathBarState()
	{
		if (!_hpBar) return;
		// Visible only while damaged but still alive; it hides at full HP and at 0.
		_hpBar.gameObject.SetActive(_currentHp < _maxHP && _currentHp > 0);
	}

	protected virtual void BackToDefaultAnimation()
	{
		if (isDead) return;
        _animation.SetAnimation("Run_01", 1, true);
	}

	protected virtual void ChangeFaceDirection()
	{
		_animation.skeleton.flipX = !_animation.skeleton.flipX;
		isTaunting = false;
	}

	/// <summary>
	/// flipX true means facing left; the casts below point left when it is set.
	/// </summary>
	protected virtual void FaceFollowPlayer()
	{
		_animation.skeleton.flipX = transform.position.x >= PlayerController.Instance.transform.position.x;
		isTaunting = false;
	}
	/// <summary>
	/// Unlike FaceFollowPlayer, this leaves isTaunting as it is.
	/// </summary>
	protected virtual void FaceFollowTarget()
	{
		if(_targetType == SMTargetType.GRUMMY_BEAR)
		{
			_animation.skeleton.flipX = transform.position.x >= GameManager.Instance.MapData.DefendTarget.position.x;
		}
		else
		{
			_animation.skeleton.flipX = transform.position.x >= PlayerController.Instance.transform.position.x;
		}
	}
	protected virtual bool CheckOnGround()
	{
		if (!GameManager.Instance)
		{
			return true;
		}
		// A 0.1-high box of collider width times the y scale, cast 0.1 down on the ground mask;
		// any solid hit counts as ground.
		_hits = Physics2D.BoxCastAll(_colliderTranform.position, new Vector2(_boundsize.x * transform.localScale.y, 0.1f), 0, Vector2.down, 0.1f, GameManager.Instance._groundMask);
		return _hits.Where(t => t.collider != null).Any(t => !t.collider.isTrigger);
	}

	protected virtual bool CheckFaceWall()
	{
		if (!GameManager.Instance)
		{
			return true;
		}
		// Ray from 0.3 above the pivot, forward by half the collider width plus 0.2.
		_hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y + 0.3f), !_animation.skeleton.flipX ? Vector2.right : Vector2.left, _collider.bounds.size.x / 2f + 0.2f, GameManager.Instance._groundMask);
		// All() is true when nothing is hit, so an empty result also means no wall.
		if (_hits.All(hit => hit.collider.isTrigger))
		{
			return false;
		}

		// Turns the enemy as a side effect, so the next frame's ray points the other way.
		ChangeFaceDirection();
		return true;
	}
	/// <summary>
	/// Casts a 0.2 box forward from 0.5 ahead of the collider; a solid hit or being airborne gives
	/// false, otherwise the enemy turns unless a wall was also found.
	/// </summary>
	protected virtual bool CheckFaceAir()
	{
		if (!GameManager.Instance)
		{
			return true;
		}
		Vector3 pos = _colliderTranform.position;
		_hits = Physics2D.BoxCastAll(new Vector3(!_animation.skeleton.flipX ? pos.x + 0.5f : pos.x - 0.5f, pos.y, pos.z),
			new Vector2(0.2f, 0.2f), 0,
			_animation.skeleton.flipX ? Vector2.left : Vector2.right, _collider.bounds.size.x / 2f + 0.2f, GameManager.Instance._groundMask);

		if (_hits.Where(t => t.collider != null).Any(t => !t.collider.isTrigger))
		{
			return false;
		}

		if (!isOnGround)
		{
			return false;
		}

		if (!isFaceGround)
		{
			ChangeFaceDirection();
		}

		return true;
	}


	protected virtual bool CheckPlayerInSight(float range)
	{
		// Horizontal ray from 1 above the pivot in the facing direction, against the character
		// mask only.
		_hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y + 1f), _animation.skeleton.flipX ? Vector2.left : Vector2.right, (range * 1.28f), GameManager.Instance._characterMask);
		return _hit.collider != null;
	}

	protected virtual bool CheckPlayerInTauntingSight(float xRange, float yRange, Transform target)
	{
		if (!PlayerController.Instance)
		{
			return false;
		}
		// The vertical test is one-sided: a target 10 below always passes, while one more than
		// yRange above fails.
		return Mathf.Abs(transform.position.x - target.position.x) <= xRange && target.position.y - transform.position.y <= yRange;
	}

	/// <summary>
	/// Hit reaction sequence; GoDie's StopAllCoroutines ends it early on death.
	/// </summary>
	protected virtual IEnumerator GettingDamage()
	{
		yield return new WaitUntil(() => !IsFreezed);
		// E0 has no hit reaction, and the coroutine ends here.
		if (id == EnemyTypeID.E0)
		{
			yield break;
		}

		if(hasTakeHitAnim)
		{
			TakeDamageAnimation();
			yield return new WaitUntil(() => !IsFreezed);
			// Waits for the hit animation's length before clearing the flag that blocks DoMove and
			// MoveToGrumpy.
			yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
		}
		else
		{
			if (_attackRoutine != null) StopCoroutine(_attackRoutine);
			canDoAttack = true;
			isAttacking = false;
			isBusy = true;
			_glitching = true;
		}
		isTakingDamage = false;
		BackToDefaultAnimation();
	}

	/// <summary>
	/// Reads the sword the player holds, announces the hit, then applies the effect, the hit
	/// animation and the damage in that order.
	/// </summary>
	protected virtual void TriggerSword()
	{
		if (ignoreDmgWhenAttack && isAttacking)
		{
			return;
		}
		WeaponInfor info = PlayerController.Instance.GetCharacterSword();
		EventDispatcher.Dispatch(EventID.ENEMY_ON_DAMAGED_BY_PLAYER, new object[] { this, Time.time, info.n_Id });
		if (info.n_Id == 13)
		{
			// Weapon 13 launches upward by its tile count, and only when BePushWhenHit is set.
			TakeHitEffect(BePushWhenHit, info.GetTile());
		}
		else
		{
			TakeHitEffect(BePushWhenHit);
		}
		TakeDamageAnimation();
		TakeDamage(info, PlayerController.Instance.HasBuffDebuff());
	}
	protected virtual void TriggerSword(WeaponInfor info)
	{
		if (ignoreDmgWhenAttack && isAttacking)
		{
			return;
		}
		if (info.n_Id == 13)
		{
			TakeHitEffect(BePushWhenHit, info.GetTile());
		}
		else
		{
			TakeHitEffect(BePushWhenHit);
		}
		TakeDamageAnimation();
		TakeDamage(info, PlayerController.Instance.HasBuffDebuff());
	}

	/// <summary>
	/// Weapon 9 only pulls toward the skill's parent and deals no damage; weapon 20 with zero max
	/// damage stops after the event.
	/// </summary>
	protected virtual void TriggerSwordEffectSkill(Transform target = null)
	{
		if (ignoreDmgWhenAttack && isAttacking)
		{
			return;
		}
		WeaponInfor info = PlayerController.Instance.GetCharacterSword();
		EventDispatcher.Dispatch(EventID.ENEMY_ON_DAMAGED_BY_PLAYER, new object[] { this, Time.time, info.n_Id });

		if (info.n_Id == 9)
		{
			if (target != null)
			{
				BeThirstingPull(target);
			}
		}
		else
		{
			if (info.n_Id == 20)
			{
				if (info.GetDamageMax() == 0)
				{
					return;
				}
			}
			isTakingDamage = true;
            TakeHitEffect(BePushWhenHit);
            TakeDamage(info, PlayerController.Instance.HasBuffDebuff());
			PlayerController.Instance.OnAttacking(this);
		}
	}

	/// <summary>
	/// One component per debuff kind: the first hit adds it, and later hits refresh its values
	/// through SetInfor.
	/// </summary>
	public virtual void TakeDebuff(BuffDebuffInfor info)
	{
		switch (info.Type)
		{
			case BuffDebuffType.FREEZE:
				FreezeDebuff FreezeDebuff = GetComponent<FreezeDebuff>();
				if (!FreezeDebuff)
				{
					FreezeDebuff = gameObject.AddComponent<FreezeDebuff>();
					FreezeDebuff.SetInfor(info.Duration);
				}
				else
				{
					FreezeDebuff.SetInfor(info.Duration);
				}
				break;
			case BuffDebuffType.BURN:
				BurnDebuff BurnDebuff = GetComponent<BurnDebuff>();
				if (!BurnDebuff)
				{
					BurnDebuff = gameObject.AddComponent<BurnDebuff>();
					BurnDebuff.SetInfor(info.Duration, info.Rate, info.BValue);
				}
				else
				{
					BurnDebuff.SetInfor(info.Duration, info.Rate, info.BValue);
				}
				break;
			case BuffDebuffType.BLEEDING:
				BleedingDebuff bleedingDebuff  = GetComponent<BleedingDebuff>();
				if (!bleedingDebuff)
				{
					bleedingDebuff = gameObject.AddComponent<BleedingDebuff>();
					bleedingDebuff.SetInfor(info.Duration, info.Rate, info.BValue);
				}
				else
				{
					bleedingDebuff.SetInfor(info.Duration, info.Rate, info.BValue);
				}
				break;
			case BuffDebuffType.SLOW:
				break;
			case BuffDebuffType.STUN:
				break;
			case BuffDebuffType.SHIELD:
				break;
			case BuffDebuffType.HEAL:
				break;
			case BuffDebuffType.SPEED:
				break;
			default:
				// Any value outside the listed cases throws.
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Pauses the animation at time scale 0, locks position and disables the component so Update
	/// stops; coroutines keep running but wait on IsFreezed.
	/// </summary>
	public virtual void FreezeMotion()
	{
		IsFreezed = true;
		_oldTimeScale = _animation.timeScale;
		_currentAnim = _animation.AnimationName;
		_animation.SetAnimation(_currentAnim, 0, true);
		_oldConstraints = _rigidbody.constraints;
		_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
		this.enabled = false;
	}

	/// <summary>
	/// Enabling first runs OnEnable while IsFreezed is still true, so no revival happens; the saved
	/// constraints then replace the ones OnEnable set.
	/// </summary>
	public virtual void UnfreezeMotion()
	{
		this.enabled = true;
		IsFreezed = false;
		_rigidbody.constraints = _oldConstraints;
		_animation.SetAnimation(_currentAnim, _oldTimeScale, true);
		isTakingDamage = false;
		// Switches to Run_01 unless dead, replacing the animation just restored.
		BackToDefaultAnimation();
	}

	/// <summary>
	/// Meant to be called every frame: NormalSpeed 1 at 60 fps moves about 0.017 units per frame,
	/// left when flipX is set.
	/// </summary>
	protected virtual void DoMove()
	{
		if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround)
		{
			return;
		}
		_animation.SetAnimation("Run_01", 1, true);
		if(isTaunting)
		{
			_animation.skeleton.flipX = !(transform.position.x < PlayerController.Instance.transform.position.x);
		}
        CurrentSpeed = _animation.skeleton.flipX ? -NormalSpeed : NormalSpeed;
        isMoving = true;
		transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
	}

	/// <summary>
	/// Walks toward the defend target or the player, as FaceFollowTarget picks; the fast variant
	/// uses Run_02 and FastSpeed.
	/// </summary>
	protected virtual void MoveToGrumpy(bool fastSpeed = false)
	{
		if (GameManager.Instance.gameState != GameState.Playing || !_animation || isDead || isTakingDamage || !isOnGround)
		{
			return;
		}
		_animation.SetAnimation(fastSpeed ? "Run_02" : "Run_01", 1, true);
		FaceFollowTarget();
		if (fastSpeed)
		{
			CurrentSpeed = _animation.skeleton.flipX ? -FastSpeed : FastSpeed;
		}
		else
		{
			CurrentSpeed = _animation.skeleton.flipX ? -NormalSpeed : NormalSpeed;
		}
		isMoving = true;
		transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
	}

	/// <summary>
	/// Blocks only the paused, game-over and win states; speed is used as given and its sign sets
	/// the direction, while facing is left alone.
	/// </summary>
	protected virtual void DoMove(float speed)
	{
		if (GameManager.Instance.gameState == GameState.Pausing
			|| GameManager.Instance.gameState == GameState.GameOver
			|| GameManager.Instance.gameState == GameState.Win)
		{
			return;
		}
		if (!_animation || isDead || isTakingDamage || !isOnGround)
		{
			return;
		}
		_animation.SetAnimation("Run_01", 1, true);
		if(isTaunting)
		{
			_animation.skeleton.flipX = !(transform.position.x < PlayerController.Instance.transform.position.x);
		}
		CurrentSpeed = speed;
		isMoving = true;
		transform.localPosition += Vector3.right * Time.deltaTime * CurrentSpeed;
	}

	/// <summary>
	/// No game-state check; it also stops while attacking, and sets the animation name directly.
	/// </summary>
	protected virtual void DoMove2()
	{
		if (isDead || isTakingDamage || !isOnGround || isAttacking)
		{
			return;
		}
		FaceFollowTarget();
		_animation.AnimationName = "Run_02";
		isMoving = true;
		transform.localPosition += Vector3.right * Time.deltaTime * (_animation.skeleton.flipX ? -FastSpeed : FastSpeed);
	}

	/// <summary>
	/// Empty hooks for subclasses; DoPrepare starts PrepareBattle.
	/// </summary>
	protected virtual IEnumerator DoMeleeAttack()
	{
		yield return null;
	}

	protected virtual IEnumerator DoRangeAttack()
	{
		yield return null;
	}

	protected virtual IEnumerator PrepareBattle(float delay)
	{
		yield break;
	}

	/// <summary>
	/// StopAllCoroutines ends any hit reaction, glitch or attack before the death sequence starts.
	/// </summary>
	protected virtual void GoDie(bool immediately = false, bool dropMaterial = true, bool dropCoin = true, WeaponInfor weaponInfo = null)
	{
		StopAllCoroutines();
		isDead = true;

		EventDispatcher.Dispatch<int>(EventID.MONSTER_KILLED, this);

		_hpBar.Hide();
		// Immediate death skips drops, stats, the fade, the gate and the spawner removal.
		if (immediately)
		{
			this.gameObject.Recycle();
			return;
		}

		if (dropMaterial)
		{
			DropMaterials();
		}

		if (dropCoin && DropItemSystem.Instance != null)
		{
			object[] d = new object[] { this, UseNewCoinValue ? NewCoinValue : enemyInfo.CurrentMode.CoinValue };
			EventDispatcher.Dispatch(EventID.BOOST_COIN, d);
			DropItemSystem.Instance.SpawnCoin(this, BonusCoinPassive, UseNewCoinValue, NewCoinValue);
			BonusCoinPassive = 0;
		}

		if (weaponInfo != null)
		{
			if (weaponInfo.n_Id == 17)
			{
				// Started after StopAllCoroutines, so the 0.2 s bonus drop still runs.
				StartCoroutine(DropBonusCoins(weaponInfo));
			}
		}
		GameStats.instance.AddEnemy(enemyInfo);
		_animation.SetAnimation("Dead", 1, false);
		_audioSource.PlaySE(_dieSE, false);
		
		if (enemyInfo.SID == "E6")
		{
			_rigidbody.gravityScale = 2;
		}
		// The first tween keeps the colour opaque and lasts as long as the Dead animation; the
		// alpha fade to 0 over 0.3 s follows it.
		_animation.GetComponent<MeshRenderer>().material.DOColor(new Color(1f, 1f, 1f, 1f), "_Color", (_animation.getCurrentAnimDuration())).OnComplete(() =>
		{
			if(_animation == null)
			{
				return;
			}
			_animation.GetComponent<MeshRenderer>().material.DOColor(new Color(1f, 1f, 1f, 0f), "_Color", 0.3f).OnComplete(() =>
			{
				if (InActiveObjOnDie != null)
				{
					InActiveObjOnDie.SetActive(false);
				}
				if(_stateDoor != null)
				if (_stateDoor.StateDoor)
				{
					_stateDoor.StateDoor.DoState(_stateDoor.State);
				}
				
				if (Gate != null)
				{
					Gate.Show();
				}
				if (SpawnerOwner != null)
				{
					SpawnerOwner.RemoveEnemy(this);
				}

				if (MiniSpawnerOwner != null)
				{
					MiniSpawnerOwner.RemoveEnemy(this);
				}
				// Hidden first and then recycled; OnEnable revives it when the pool enables it
				// again.
				if (this.gameObject != null)
				{
					this.gameObject.SetActive(false);
					this.gameObject.Recycle();
				}


			});
		});
	}

	protected virtual void DropMaterials()
	{
		DropItemSystem.Instance.DropMaterials(transform.position, DropInfo);
	}

	protected IEnumerator DoGlitching()
	{
		yield return new WaitUntil(() => !IsFreezed);
		// Flashes the "_Black" property to white, waits 0.15 s, then tweens it back to black.
		_skinMaterial.DOColor(new Color(1f, 1f, 1f, 1f), "_Black", 0.1f).SetLoops(1, LoopType.Yoyo);
		yield return new WaitForSeconds(0.15f);
		_skinMaterial.DOColor(Color.black, "_Black", 0.1f).SetLoops(1, LoopType.Yoyo);
		_glitching = false;
	}
	
	/// <summary>
	/// Called by name through Invoke, so renaming it breaks the taunt reset.
	/// </summary>
	protected void ResetTauntingState()
	{
		isTaunting = false;
	}

	/// <summary>
	/// Also records the current position as the new start.
	/// </summary>
	public virtual void Reset()
	{
		startPos = transform.position;
		_currentHp = _maxHP;
		if (_hpBar != null)
		{
			_hpBar.setCurrentHP(_currentHp, _maxHP);
		}
	}

	public virtual void SetFaceDirection(bool left)
	{
		_animation.skeleton.flipX = left;
		isTaunting = false;
	}

	public float GetHPPercent()
	{
		// 30 HP out of 120 gives 25.
		return 100f * _currentHp / _maxHP;
	}
	public bool IsFacingLeft()
	{
		// Based on where the player is, not on the skeleton's flip; the same x counts as left.
		return !(PlayerController.Instance.transform.position.x > transform.position.x);
	}
	public void SetDirectionFollowPlayer()
	{
		// Flips only when the player is strictly on the other side; an equal x changes nothing.
		if (transform.position.x > PlayerController.Instance.transform.position.x && !_animation.skeleton.FlipX)
		{
			_animation.skeleton.FlipX = true;
		}
		else if (transform.position.x < PlayerController.Instance.transform.position.x && _animation.skeleton.FlipX)
		{
			_animation.skeleton.FlipX = false;
		}
	}

	public bool IsDead()
	{
		return isDead;
	}
	public virtual void DoPrepare(float delay)
	{
		StartCoroutine(PrepareBattle(delay));
	}
	public void DoOneHit()
	{
		// Damage equal to current HP takes the raw-damage path, so the death sequence runs with no
		// weapon bonus.
		TakeDamage(_currentHp);
	}

	private IEnumerator DropBonusCoins(WeaponInfor weaponInfo)
	{
		yield return new WaitForSeconds(0.2f);
		// Bonus coin amount comes from the weapon's GetBonusCoin(0), spawned 0.2 s after death.
		DropItemSystem.Instance.SpawnBonusCoin(transform, weaponInfo.GetBonusCoin(0));
	}
}
