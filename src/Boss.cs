/*
 * Runs a boss enemy: it loads stats from the data manager on Awake, hides the finish gate on
 * Start, and each playing frame checks its sight and ground state for subclasses to act on. Hits
 * come in through trigger collisions or the public TakeDamage; they lower HP, update the boss HP
 * bar, show floating damage numbers and start a short flash. When HP reaches zero, GoDie stops all
 * coroutines and marks the boss dead. It then either recycles it at once or plays the death
 * animation, drops materials and coins, and re-enables the finish gate before recycling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sydelio.Common;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class Boss : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened boss is the one exposed.
	/// </summary>
	public static Boss instance { get; private set; }


	public EnemyTypeID id;
	public BossEventType bossType;
	public GameObject FinishGate;

	public GameObject CanvasAppear;

	protected Rigidbody2D _rigidbody;
	public SkeletonAnimation _animation;
	public Collider2D _collider;
	/// <summary>
	/// Shared result buffer that both CheckOnGround and CheckFaceGround overwrite.
	/// </summary>
	private RaycastHit2D[] _hits;


	public EnemyInfor info;
	public List<MaterialDropInfo> DropInfo;
	[SerializeField] protected float currentSpeed;
	public float _currentHp = 20;

	[SpineAnimation] 
	[SerializeField] protected string dieAnimationName = "Dead_01";

	[SerializeField] protected float normalSpeed = 1;

	[SerializeField] protected float fastSpeed = 5F;

	[SerializeField] protected float runSpeed = 5F;

	[Range(0, 20)] 
	public float SightRange = 20F;


	public BossState previousState;
	public BossState State;

	[SerializeField] protected bool isDead;
	[SerializeField] protected bool isTakingDamage;
	[SerializeField] protected bool isMoving;
	[SerializeField] protected bool isRunning;
	[SerializeField] protected bool isOnGround;
	[SerializeField] protected bool isFaceRight;

	protected bool playerInSight;
	protected bool _glitching;
	protected bool _startAction;
	protected AudioSource _audioSource;

	public int BonusCoinPassive;

	/// <summary>
	/// Integer percent, truncated: 45 HP of a 200 HP mode gives 4500 / 200 = 22.5, cast to 22.
	/// </summary>
	public int GetHPPercent => (int) (_currentHp * 100 / info.CurrentMode.Hp);

	public bool IsDead => isDead;
	private void OnEnable()
	{
		EventDispatcher.AddListener("OnGameRevival", OnRevivalSuccess);
	}

	private void OnDisable()
	{
		EventDispatcher.RemoveListener("OnGameRevival", OnRevivalSuccess);
	}

	protected virtual void Awake()
	{
		// Rigidbody and audio are resolved before GetEnemyData, so subclasses overriding Awake
		// should call base first.
		instance   = this;
		_rigidbody = GetComponent<Rigidbody2D>();

		_audioSource = GetComponent<AudioSource>();
		if (_audioSource == null) _audioSource = gameObject.AddComponent<AudioSource>();

		GetEnemyData();
	}

	protected virtual void Start()
	{
		// Falls back to the object tagged FinishGate; the gate stays hidden until GoDie shows it
		// again.
		if (FinishGate == null)
			FinishGate = GameObject.FindWithTag("FinishGate");
		if (FinishGate!=null)
		{
			FinishGate.SetActive(false);
		}

		MenuEndGame.Instance.IngamePanel.BossHPBar.setName(info.Name);
		MenuEndGame.Instance.IngamePanel.BossHPBar.Hide();
	}


	protected virtual void Update()
	{
		// Per-frame checks stop once the boss is dead or the game leaves the Playing state.
		if (isDead || GameManager.Instance.gameState != GameState.Playing) return;

		playerInSight = CheckPlayerInSight();
		isOnGround    = CheckOnGround();

		// GettingDamage sets _glitching, so a hit starts the flash on the next playing frame.
		if (Input.GetKeyDown(KeyCode.G) || _glitching) StartCoroutine(DoGlitching());
	}

	public virtual void OnRevivalSuccess()
	{
		_startAction = true;
	}

	protected virtual void GetEnemyData()
	{
		if (!DataManager.instance) return;
		info       = DataManager.instance.GetEnemyInfor(id);
		// HP starts full at the current mode's value; if no DataManager exists, the serialized
		// default is kept.
		_currentHp = info.CurrentMode.Hp;
	}

	public void StartAction()
	{
		_startAction = true;
	}

	protected bool CheckOnGround()
	{
		// Without a GameManager there is no ground mask, so the boss is treated as grounded.
		if (!GameManager.Instance) return true;

		// Casts a box as wide as the collider and 0.1 high straight down 0.1 units on the ground
		// layer; only non-trigger hits count as ground.
		_hits = Physics2D.BoxCastAll(_collider.transform.position, new Vector2(_collider.bounds.size.x, 0.1f), 0,
			Vector2.down, 0.1f, GameManager.Instance._groundMask);
		return _hits.Where(t => t.collider != null).Any(t => !t.collider.isTrigger);
	}

	protected virtual bool CheckPlayerInSight()
	{
		if (!PlayerController.Instance) return false;

		return Vector3.Distance(transform.position, PlayerController.Instance.transform.position) < SightRange;
	}

	protected bool CheckFaceGround()
	{
		// Probes 1.5 units sideways for solid ground: left when localScale.x is positive, right
		// otherwise.
		_hits = Physics2D.BoxCastAll(_collider.transform.position, new Vector2(_collider.bounds.size.x, 0.2f), 0,
			transform.localScale.x > 0 ? Vector2.left : Vector2.right, 1.5f, GameManager.Instance._groundMask);
		for (var i = 0; i < _hits.Length; i++)
			if (_hits[i].collider != null)
			{
				if (_hits[i].collider.isTrigger) continue;

				return true;
			}

		return false;
	}

	public virtual void DoPrepare(float delay)
	{
		
	}

	protected virtual void DoMove()
	{
		if (GameManager.Instance.gameState == GameState.Pausing || GameManager.Instance.gameState == GameState.GameOver ||
		    GameManager.Instance.gameState == GameState.Init || _animation == null || isDead) return;


		// A hit or being airborne halts movement for this frame without changing State.
		if (isDead || isTakingDamage)
		{
			isMoving = false;
			return;
		}
		else if (!isOnGround)
		{
			isMoving = false;
			return;
		}

		// Binds to the float overload with its defaults, so Run_01 loops at normal time scale.
		SetAnimation("Run_01");

		// A flipped skeleton moves left. FaceFollowPlayer flips it when the boss is at or right of
		// the player, so the boss then steps toward them.
		currentSpeed = _animation.skeleton.flipX ? -normalSpeed : normalSpeed;
		isMoving     = true;
		State        = BossState.RUNNING;
		transform.localPosition += Vector3.right * Time.deltaTime * currentSpeed;
	}

	public virtual void TakeDebuff(BuffDebuffInfor info)
	{
		switch (info.Type)
		{
			case BuffDebuffType.FREEZE:
				// Each debuff type keeps one component per boss; a repeat hit only calls SetInfor
				// again on the existing one.
				var freezeDebuff = GetComponent<FreezeDebuff>();
				if (!freezeDebuff)
				{
					freezeDebuff = gameObject.AddComponent<FreezeDebuff>();
					freezeDebuff.SetInfor(info.Duration);
				}
				else
				{
					freezeDebuff.SetInfor(info.Duration);
				}

				break;
			case BuffDebuffType.BURN:
				var burnDebuff = GetComponent<BurnDebuff>();
				if (!burnDebuff)
				{
					burnDebuff = gameObject.AddComponent<BurnDebuff>();
					burnDebuff.SetInfor(info.Duration, info.Rate, info.BValue);
				}
				else
				{
					burnDebuff.SetInfor(info.Duration, info.Rate, info.BValue);
				}

				break;
			case BuffDebuffType.BLEEDING:
				var bleedingDebuff = GetComponent<BleedingDebuff>();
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
				// Any type not listed above throws instead of being ignored.
				throw new ArgumentOutOfRangeException();
		}
	}

	protected TrackEntry SetAnimation(string name, bool loop)
	{
		// Returns null for an empty name, which makes IEDie skip its wait.
		if (string.IsNullOrEmpty(name)) return null;

		// If the animation is already playing, the current entry on track 0 is returned instead of
		// restarting it.
		if (_animation.AnimationName.Equals(name)) return _animation.AnimationState.GetCurrent(0);

		_animation.loop          = loop;
		_animation.AnimationName = name;
		return _animation.AnimationState.GetCurrent(_animation.AnimationState.Tracks.Count - 1);
	}

	/// <summary>
	/// Unlike the overload above, this returns nothing, so callers cannot wait on the animation's
	/// length.
	/// </summary>
	protected virtual void SetAnimation(string aniName, float timeScale = 1, bool loop = true)
	{
		
		if (_animation.AnimationName == aniName) return;
		_animation.loop          = loop;
		_animation.timeScale     = timeScale;
		_animation.AnimationName = aniName;
	}


	protected virtual void GoDie(bool immediately = false, bool drop = true, WeaponInfor weaponInfo = null)
	{
		
		// The dead event is dispatched before isDead is set, so listeners still see the boss as
		// alive.
		EventDispatcher.Dispatch(EventID.OnBossDead, this);
		StopAllCoroutines();
		isDead = true;
		State  = BossState.DEAD;
		MenuEndGame.Instance.IngamePanel.BossHPBar.Hide();
		
		// The immediate path shows the gate and recycles with no drops, coins or stats.
		if (immediately)
		{
			if (FinishGate != null)
			{
				FinishGate.SetActive(true);
			}
			gameObject.Recycle();
		}
		else
		{
			StopAllCoroutines();
			StartCoroutine(IEDie(weaponInfo));
		}
	}

	protected virtual TrackEntry SetDieAnimation()
	{
		return SetAnimation(dieAnimationName, false);
	}


	/// <summary>
	/// The wait lasts only as long as the death animation, and only when SetAnimation returned an
	/// entry.
	/// </summary>
	private IEnumerator IEDie(WeaponInfor weaponInfo)
	{
		var entry = SetDieAnimation();

		if (entry != null) yield return new WaitForSeconds(entry.animation.duration);


		DropItemSystem.Instance.DropMaterials(this);

		// Normal bosses drop coins plus BonusCoinPassive, and weapon id 17 adds bonus coins 0.2
		// seconds later; Halloween bosses drop candy instead.
		if (bossType == BossEventType.NONE)
		{
			EventDispatcher.Dispatch(EventID.OnMBossDeadSpawnSword, new object[] {this, info.CurrentMode.CoinValue});
			DropItemSystem.Instance.SpawnCoin(this, info.CurrentMode.CoinValue + BonusCoinPassive);
			if (weaponInfo != null && weaponInfo.n_Id == 17) StartCoroutine(DropBonusCoins(weaponInfo));
		}
		else if (bossType == BossEventType.Halloween)
		{
			// Random.Range on ints excludes the upper bound: a CoinValue of 10 gives 8 to 12
			// candies.
			DropItemSystem.Instance.SpawnCandy(transform.position,
				Random.Range(info.CurrentMode.CoinValue - 2, info.CurrentMode.CoinValue + 3));
		}

		GameStats.instance.AddEnemy(info);

		// The callback runs when the 0.5 second scale tween completes; only then is the object
		// hidden, the gate shown and the object recycled.
		gameObject.transform.DOScaleZ(1f, 0.5f).OnComplete(() =>
		{
			gameObject.SetActive(false);
			if (FinishGate!=null)
			{
				FinishGate.SetActive(true);
			}
			gameObject.Recycle();
		});
		yield return null;
	}

	private IEnumerator DropBonusCoins(WeaponInfor weaponInfo)
	{
		yield return new WaitForSeconds(.2f);
		DropItemSystem.Instance.SpawnBonusCoin(transform, weaponInfo.GetBonusCoin());
	}

	protected virtual IEnumerator GettingDamage()
	{
		// Keeps isTakingDamage set for 0.05 seconds, during which DoMove does not move the boss.
		_glitching = true;
		yield return new WaitForSeconds(0.05f);
		isTakingDamage = false;
	}



	protected virtual void changeFaceDirection()
	{
	 
		isFaceRight = !isFaceRight;

		// Facing right uses a negative x scale, the opposite sign of the skin flip in
		// FaceFollowPlayer.
		transform.localScale = isFaceRight ? new Vector3(-1f, 1f, 1f) : new Vector3(1f, 1f, 1f);
	}

	protected virtual void FaceFollowPlayer()
	{
		_animation.skeleton.flipX = transform.position.x >= PlayerController.Instance.transform.position.x;
	}

	protected void SetState(BossState newState)
	{
		// Keeps the state being replaced so subclasses can return to it afterwards.
		previousState = State;
		State         = newState;
	}

	protected IEnumerator DoGlitching()
	{
		// Fades the material's _Black colour to grey and back to black 0.2 seconds later.
		var mat = _animation.GetComponent<MeshRenderer>().material;
		mat.DOColor(new Color(.77f, .77f, .77f, 1f), "_Black", .1f).SetLoops(1, LoopType.Yoyo);
		yield return new WaitForSeconds(0.2f);
		mat.DOColor(Color.black, "_Black", .1f).SetLoops(1, LoopType.Yoyo);

		_glitching = false;
	}


	protected virtual void OnTriggerEnter2D(Collider2D coll)
	{
		// Dead bosses ignore every trigger, so a death cannot be started twice by collisions.
		if (isDead) return;
		
		if (coll.gameObject.layer == LayerMask.NameToLayer("Sword"))
		{
			TriggerSword();
		}
		
		else if (coll.gameObject.layer == LayerMask.NameToLayer("SkillItems"))
		{
			// Of the SkillItems layer, only FireSkill-tagged colliders count as a sword hit.
			if (coll.tag == "FireSkill")
			{
				TriggerSword();
			}
		}
		else if (coll.gameObject.layer == LayerMask.NameToLayer("SwordEffectSkill"))
		{
			TriggerSwordEffectSkill();
		}
	}
	
	
	protected virtual void TriggerSword()
	{
		WeaponInfor weapon = PlayerController.Instance.GetCharacterSword();
		EventDispatcher.Dispatch(EventID.MBH_OnUseWeapon, new object[]{ this, Time.time, weapon.n_Id});
		
		// Weapon id 15 still reports its use but deals no damage or hit effect.
		if (weapon.n_Id == 15) return;
		
		isTakingDamage = true;
		takeHitEffect();
		takeDamage(weapon, true);
	}

	/// <summary>
	/// Unlike TriggerSword, no weapon id is excluded and no hit sound is played.
	/// </summary>
	protected virtual void TriggerSwordEffectSkill()
	{
		isTakingDamage = true;
		WeaponInfor weapon = PlayerController.Instance.GetCharacterSword();
		EventDispatcher.Dispatch(EventID.MBH_OnUseWeapon, new object[]{ this, Time.time, weapon.n_Id});
		
		takeHitEffect();
		takeDamage(weapon);
	}

	protected virtual void takeHitEffect()
	{
		Vector3 pos = new Vector3(transform.position.x - .5f, transform.position.y + 1, transform.position.z);
		EffectManager.Instance.ShowHitEffect(pos);
		EffectManager.Instance.ShowHitBloodEffect(pos,
			new Vector3(PlayerController.Instance.transform.localScale.x > 0 ? 1 : -1, 1, 1));
	}
	
	
	protected virtual void takeDamage(WeaponInfor weapon, bool isPlaySE = false)
	{
		if (_currentHp > 0)
		{
			isTakingDamage = true;
			if (_audioSource && isPlaySE) _audioSource.PlaySE(SoundManager.instance.GetRandomHit());
			
			// Only dmg lowers HP; the arrays from GetArrayDmgAndCritWeapon are used only for the
			// floating text.
			var dmg = Singleton<SpecCharacterManager>.Instance.GetDmgWeapon(weapon, true);
			
			var t = Singleton<SpecCharacterManager>.Instance.GetArrayDmgAndCritWeapon(weapon);
			var arr = t.Item1;
			var arrDmgText = t.Item2;
			_currentHp -= dmg;

			MenuEndGame.Instance.IngamePanel.BossHPBar.setCurrentHP(_currentHp, info.CurrentMode.Hp);
			Debug.Log("=========Boss be damaged");
			TextDamageController.instance.ShowDamage(arr, arrDmgText, transform, new Vector3(3F, 3, 1));
			StartCoroutine(GettingDamage());
			GameManager.Instance.ShakeCamera();

		}

		// Checked even when the hit above was skipped. HP is clamped to 0, and the weapon is
		// passed on so IEDie can grant its bonus coins.
		if (_currentHp <= 0)
		{
			GameManager.Instance.ShakeCamera(1);
			_currentHp = 0;
			GoDie(false, true, weapon);
		}
		
		// Sent after every call, including the one that kills the boss.
		EventDispatcher.Dispatch(EventID.OnBossTakeDamage, this);
	}
	/// <summary>
	/// Flat-damage entry point: it has no weapon, sound flag or crit text, and shows a single
	/// normal number.
	/// </summary>
	public void TakeDamage(float dmg)
	{
		if (_currentHp > 0)
		{
			isTakingDamage = true;
			takeHitEffect();
			if (_audioSource) _audioSource.PlaySE(SoundManager.instance.GetRandomHit());
			_currentHp -= dmg;
			MenuEndGame.Instance.IngamePanel.BossHPBar.setCurrentHP(_currentHp, info.CurrentMode.Hp);
			TextDamageController.instance.ShowDamage(new []{dmg}, new []{DamageTextType.Normal}, transform,
				new Vector3(3F, 3, 1));

			StartCoroutine(GettingDamage());

			GameManager.Instance.ShakeCamera();
		}

		if (_currentHp <= 0)
		{
			GameManager.Instance.ShakeCamera(1);
			_currentHp = 0;
			GoDie(false);
		}
	}
	protected virtual IEnumerator takeDamageTextEffect(float damage, float critDamage = 0, bool crit = false, int damageCount = 1)
	{
		// Shows a normal number, then after 0.1 seconds two crit numbers stacked higher and
		// slightly nearer the camera, each 0.1 seconds apart.
		var ef = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyDamageTextEffect, transform,
			new Vector3(0, 2.2f, transform.position.z));
		ef.GetComponent<TextDamage>().number = (int) damage;
		ef.GetComponent<TextDamage>().delay = .3f;
		ef.name                             = "Normal damage text";

		ef.transform.parent = GameManager.Instance.TextEffectAreaTran;
		ef.transform.localScale = new Vector3(2,2,1);
		yield return new WaitForSeconds(.1f);

		if (crit)
		{
			var ef1 = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyDamageCritTextEffect, transform,
				new Vector3(.4f, 3, transform.position.z - .1f));
			ef1.GetComponent<TextDamage>().number = (int) critDamage;
			ef1.GetComponent<TextDamage>().delay = .2f;
			ef1.name                              = "Crit damage text 1";
			ef1.transform.parent = GameManager.Instance.TextEffectAreaTran;
			ef1.transform.localScale = new Vector3(2,2,1);
			yield return new WaitForSeconds(.1f);

			var ef2 = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyDamageCritTextEffect, transform,
				new Vector3(0, 4, transform.position.z - .2f));
			ef2.GetComponent<TextDamage>().number = (int) critDamage;
			ef2.GetComponent<TextDamage>().delay = .1f;
			ef2.name                             = "Crit damage text 2";
			ef2.transform.parent = GameManager.Instance.TextEffectAreaTran;
			ef2.transform.localScale = new Vector3(2,2,1);
			yield return new WaitForSeconds(.1f);
		}

		yield return null;
	}
	
	/// <summary>
	/// crits must be at least as long as damages. Entries of any other text type spawn nothing but
	/// still take 0.1 seconds.
	/// </summary>
	protected virtual IEnumerator takeDamageTextEffect(float[] damages, DamageTextType[] crits)
	{
		for (int i = 0; i < damages.Length; i++)
		{
			if (crits[i] == DamageTextType.Crit)//crit
			{
				// Odd indexes shift 0.4 right and each index rises one unit: index 3 sits at x
				// 0.4, y 5, delay 0.3 / 4 = 0.075.
				float x = i == 0 ? 0 : i % 2 == 0 ? 0 : .4f;
				float y = i > 0 ? 2 + i : 2.2f;
				float z = transform.position.z - .1f * i;
				var ef1 = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyDamageCritTextEffect, transform,
					new Vector3(x, y, z));
				ef1.GetComponent<TextDamage>().init((int) damages[i], .3f / (i + 1), new Vector3(2, 2, 1));
				ef1.name = "Crit damage text 1";
				ef1.transform.parent = GameManager.Instance.TextEffectAreaTran;
			}
			else if (crits[i] == DamageTextType.Normal)
			{
				float x = i == 0 ? 0 : i % 2 == 0 ? 0 : .4f;
				float y = i > 0 ? 2 + i : 2.2f;
				float z = transform.position.z - .1f * i;
				var ef = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyDamageTextEffect, transform,
					new Vector3(x, y, z));
				ef.GetComponent<TextDamage>().init((int) damages[i], .3f / (i + 1), new Vector3(2, 2, 1));
				ef.name = "Normal damage text";
				ef.transform.parent = GameManager.Instance.TextEffectAreaTran;
			}
			else if (crits[i] == DamageTextType.Passive)//crit passive
			{
				float x = i == 0 ? 0 : i % 2 == 0 ? 0 : .4f;
				float y = i > 0 ? 2 + i : 2.2f;
				float z = transform.position.z - .1f * i;
				var ef2 = ObjectPoolExtensions.Spawn(Global.Instance.PrefabCache.EnemyDamagePassiveTextEffect, transform,
					new Vector3(x, y, z));
				ef2.GetComponent<TextDamage>().init((int) damages[i], .3f/ (i+1), new Vector3(2, 2, 1));
				ef2.name = "Passive damage text";
				ef2.transform.parent = GameManager.Instance.TextEffectAreaTran;
			}
			yield return new WaitForSeconds(.1f);
		}
		yield return null;
	}
}
