/*
 * Runs the player character of a 2D side-scroller. Update reads keys and on-screen button flags,
 * refreshes the ground and wall casts, counts down the combo timer, moves the body and polls for
 * enemy contact, while FixedUpdate turns a rising jump into falling or landing. Attacks play
 * animation names that SetAnimationNameFollowSkin writes into static AnimationDefined fields, and
 * Spine animation events then open hit boxes, spawn sword effects, blink and dash. Every damage
 * path ends in a TakeDamageEffect coroutine guarded by _isTakingDamage, which calls GoDie at zero
 * HP. Start calls Reset, which uses the GameManager passed to Init and rebuilds the skeleton
 * before anything animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Sydelio.Common;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerController : MonoBehaviour
{
    private PlayerController.RiseUpCount riseUpCount;

    /// <summary>
    /// Cleared for 0.4 seconds by LimitMovement after an enemy or direct knockback. DoMoveLeft and
    /// DoMoveRight return at once while it is false, so the knockback velocity is not overwritten
    /// by walking.
    /// </summary>
    [SerializeField] private bool _canMove = true;
    /// <summary>
    /// Slot used by the last attack. Switching slot restarts the combo, and the boomerang, S21 and
    /// S22 effects and GetCharacterSword read it to pick the sword data of the slot that attacked.
    /// </summary>
    [SerializeField] private bool _isUsingSwordSlot1 = true;

    /// <summary>
    /// Effect prefabs that GetSwordActionEffect finds by name "EF_S{id}{suffix}", so sword 22 with
    /// suffix "b" matches "EF_S22b". A missing name logs an error and returns null.
    /// </summary>
    [Header("Sword Effect"), SerializeField]
    private GameObject[] SwordActionEF;

    /// <summary>
    /// Per-sword animator prefabs matched by the exact name "S{id}", for example "S14".
    /// SetupSwordAnimatorEF spawns one for each equipped slot.
    /// </summary>
    [SerializeField] private GameObject[] SwordAnimator;

    /// <summary>
    /// OnEnable spawns PetPrefab under charContainer into Pet, and OnDisable destroys it, so a new
    /// pet exists for each enable.
    /// </summary>
    [SerializeField] private PetBase PetPrefab;
    private PetBase Pet;

    [SerializeField] private Transform charContainer;
    /// <summary>
    /// Created on the first S20 box-shot event, parented to the skeleton, then reused through Show
    /// on later casts.
    /// </summary>
    private SwordGuardEffect s20GuardEffect;
    private GameManager gameManager;
    /// <summary>
    /// Skeleton of the spawned character. SetupCharacterSkin replaces it on every Reset. Update,
    /// FixedUpdate and the collision and trigger handlers do nothing while it is missing.
    /// </summary>
    public SkeletonAnimation _animation;
    private Transform _transform;
    public PlayerHPBar _hpBar;
    /// <summary>
    /// Origin of the ground, movement and enemy-contact casts.
    /// </summary>
    public Transform _colliderTranform;
    public Collider2D _thisCollider;


    /// <summary>
    /// Define player state
    /// </summary>


    [SerializeField] private float _currentHP;
    /// <summary>
    /// Signed horizontal speed of the last move. With no input, UpdateMovement keeps moving the
    /// body by it for one more frame if the path is clear, then sets it to zero.
    /// </summary>
    private float _currentSpeed;

    [Header("Animation Spine")] public GameObject[] _skinAnimation;


    /// <summary>
    /// Scratch results shared by the movement, ground, wall and damage casts. Each cast overwrites
    /// them, so no value survives between checks.
    /// </summary>
    private RaycastHit2D _hit;
    private RaycastHit2D[] _hits;
    private Vector2 _rayCastPosition;
    /// <summary>
    /// Collider size captured once in Awake. Later changes to the collider size are not seen by the
    /// movement casts that use it.
    /// </summary>
    private Vector2 _boundsize;

    /// <summary>
    /// Coin counts indexed by (int)CoinType. GetCoinInformation labels indexes 0 to 4, and the
    /// totals multiply each count by CoinGemSystem.CoinValues at the same index. Reset without
    /// revive, the story finish and SaveItemsAndCoins set it back to five zeros.
    /// </summary>
    int[] ArrayCoinCount = new int[5];
    /// <summary>
    /// Materials picked up this run, one entry per Id, whose Count grows on repeat pickups.
    /// Committed to OwnedMaterials at the story finish or in SaveItemsAndCoins.
    /// </summary>
    [HideInInspector] public List<MaterialInfor> collectedDropItems;

    /// <summary>
    /// Set true for a given number of seconds by OnLockControl.
    /// </summary>
    [Header("Checking state flags")] public bool IsLockControl;

    /// <summary>
    /// _canJumpOnAir is restored whenever CheckPlayerOnGround finds a solid collider, and DoJump
    /// spends it on a jump made off the ground.
    /// </summary>
    [SerializeField]
    private bool _isMovingRight, _isMovingLeft, _isJumping, _canJumpOnAir, _isAttacking, _isTakingDamage;

    /// <summary>
    /// Recomputed each Update by CheckPlayerOnGround. DoJump also forces it false when the jump
    /// starts.
    /// </summary>
    [SerializeField] public bool _isGrounded;

    [SerializeField] public bool _isDead;
    /// <summary>
    /// While both _isShowBox and _isAttacking are true, Update keeps rightSwordBox active. The
    /// Action_Dame and Box_Shot events set _isShowBox, and Box_Shot_Out clears it.
    /// </summary>
    [SerializeField] private bool _isShowBox, _isFaceWall;
    /// <summary>
    /// When true, UpdateMovement clamps x into [minXPos + 1, MaxXPos - 1]. The GoTo transitions
    /// turn it off.
    /// </summary>
    private bool _limitPosition;


    /// <summary>
    /// Define effect attached with jump
    /// </summary>

    public float JumpUpGravity = 1f;
    /// <summary>
    /// Gravity scale after the peak of the S2_03 attack jump. JumpUpGravity is set on every
    /// grounded frame and when a jump starts.
    /// </summary>
    public float JumpDownGravity = 6f;

    [Header("Jump Properties")] public GameObject JumpDownEffect;
    public Transform JumpEffectTrans;
    public GameObject JumpUpEffect;


    /// <summary>
    /// To count down the time to reset the combo
    /// </summary>

    [Header("Combo time Properties")]
    public bool ActivateTimerToReset;
    /// <summary>
    /// Counts down while ActivateTimerToReset is set. Reset sets it and origTimer to 0.7, so the
    /// 1.3 initial value is replaced. Attacks 0.5 seconds apart keep the combo alive; 0.7 seconds
    /// without an attack drops CurrentComboState back to 0.
    /// </summary>
    public float currentComboTimer = 1.3f; //the starting value
    public float origTimer; //timer to know when to reset (will hold the starting value)
    /// <summary>
    /// Number of combo steps for each slot, written by SetAnimationNameFollowSkin from the equipped
    /// sword id.
    /// </summary>
    [SerializeField] private int _slot1MaxAttackNo;
    [SerializeField] private int _slot2MaxAttackNo;

    /// <summary>
    /// 0 means no combo in progress. Each attack adds one and wraps to 1 past the slot maximum, so
    /// with three steps it runs 1, 2, 3, 1.
    /// </summary>
    public int CurrentComboState;
    /// <summary>
    /// Pending EndAttack coroutine. Each new attack and BoomerangComback stop it first, so an older
    /// timer cannot clear _isAttacking in the middle of a newer attack.
    /// </summary>
    private Coroutine _playAttackCoroutine;


    /// <summary>
    /// Define properties of Blink skill
    /// </summary>

    [Header("Blink Properties")] private RaycastHit2D[] hits;
    /// <summary>
    /// Candidate landing points that FindBlinkPoints fills and HandleActionBlink consumes and
    /// clears.
    /// </summary>
    List<Vector3> bestpoints = new List<Vector3>();
    private Vector3 bestpoint;
    /// <summary>
    /// Count of scan rows FindBlinkPoints has tried. Only HandleActionBlink sets it back to 0, so
    /// it carries over between scans until a blink event runs.
    /// </summary>
    private int _scanBlinkTimes;

    /// <summary>
    /// Define range for pick up drop items
    /// </summary>
    [Range(0f, 10f)] public float rangeForCollectItems = 3f;

    /// <summary>
    /// Horizontal knockback speed applied away from the damage source. The vertical part is always
    /// 10.
    /// </summary>
    [Range(0f, 10f)] public float rangeWhenTakeDamaged = 5f;

    [Space(10)] public PlayerActionState playerState;

    /// <summary>
    /// Reset replaces both with the new skeleton's children "R_Hand_Sword_Box" and "Push_Box".
    /// </summary>
    public GameObject rightSwordBox;
    public GameObject PushEnemyCollider;
    public GameObject runEffect;

    /// <summary>
    /// Position where the S7 effect appears.
    /// </summary>
    [Header("Skill spawn point")] public Transform skillSpawnPoint;

    public bool UsingSwordSlot1 => _isUsingSwordSlot1;

    /// <summary>
    /// Define sword data
    /// </summary>
    public WeaponInfor sword1Data, sword2Data;

    [SerializeField, Header("Sword EF Prefabs")]
    private Animator _sword1Anim;

    [SerializeField] private Animator _sword2Anim;
    /// <summary>
    /// Holds the spawned S10 sweep. While it is non-null, SwordS10EffectSkill spawns no new one.
    /// </summary>
    [Space(5)] public GameObject RunningSwordEf;
    /// <summary>
    /// Set in Awake, so the most recently awakened controller is the one other code reaches through
    /// Instance.
    /// </summary>
    public static PlayerController Instance { get; private set; }

    /// <summary>
    /// Read from DataManager on each access rather than cached.
    /// </summary>
    public PlayerInfo _playerInfo => DataManager.instance.CharacterData._playerInfo;

    public CharacterInfor charInfor => DataManager.instance.GetCharacter(PrefData.CurrentCharacter);

    [HeaderAttribute("Mission Params")] public bool EnteredDoor;

    /// <summary>
    /// Setting HP sends events, so every assignment in this class, including the clamp in
    /// UpdateHPBar, can notify listeners.
    /// </summary>
    public float CurrentHP
    {
        get => _currentHP;
        private set
        {
            var oldValue = _currentHP;
            _currentHP = value;
            // PlayerHPChange is sent only when the value actually changes.
            if (oldValue != _currentHP)
            {
                EventDispatcher.Dispatch(EventID.PlayerHPChange);
            }

            // The low-HP events are sent on every assignment while HP stays under the threshold,
            // not only when HP first crosses it. At 50% each hit or heal sends HP_Low60 again, and
            // at 5% it sends both events.
            if (CurrentHpPercent < 0.6f)
            {
                EventDispatcher.Dispatch(EventID.HP_Low60);
            }

            if (CurrentHpPercent < 0.1f)
            {
                EventDispatcher.Dispatch(EventID.HP_Low10);
            }
        }
    }

    /// <summary>
    /// Clamps HP into [0, max] before dividing, so -5 of 100 gives 0 and 130 of 100 gives 1.
    /// GetMaxHP1 is the delegate that OnSetRealMaxHP installs.
    /// </summary>
    public float CurrentHpPercent
    {
        get
        {
            var clampHp = Mathf.Clamp(CurrentHP, 0, _playerInfo.GetMaxHP1.Invoke());
            return clampHp / _playerInfo.GetMaxHP1.Invoke();
        }
    }


    /// <summary>
    /// Audio Parameters
    /// </summary>

    [HeaderAttribute("Audio Params")]
    private AudioSource _audioSource;

    /// <summary>
    /// Checked by every TakeDamage overload and by the trigger damage path. MakeImmortal,
    /// SetImmortal and the story checkpoints change it.
    /// </summary>
    [Space(5)] public bool IsImortal = false;

    public Rigidbody2D PlayerRigidbody { get; private set; }

    /// <summary>
    /// Besides the _limitPosition clamp, DoMoveRight and DoMoveLeft test these bounds directly
    /// before moving, whether or not the limit is on.
    /// </summary>
    private float minXPos, MaxXPos;
    private Material _skinMaterial;
    private const float _tileDistance = 5.0f;
    private const float _tileHeight = 5.0f;

    private WeaponAttachmentController _weaponController;

    /// <summary>
    /// Count of mini-mode items picked up this run. At the mini-mode finish it is added to the
    /// season amount.
    /// </summary>
    public int currentCollectValue { get; private set; }
    /// <summary>
    /// Reduces enemy damage only, and only in HP: at 30, an enemy hit of 20 removes 14 HP while the
    /// floating text still shows 20.
    /// </summary>
    public int BlockDmgEnemyPercent = 0;

    public Vector3 posDie;

    /// <summary>
    /// Enemy the player is currently fighting, passed on to the pet so it has a target.
    /// </summary>
    private Enemy currentEnemyBeAttacked;

    /// <summary>
    /// A story checkpoint is renamed to this after its dialog starts, so entering it again does not
    /// reopen it.
    /// </summary>
    private const string pastConverLabel = "PastConversation";
    private bool isInConversation;
    private CanvasBossAppear bossAppear;
    private SingleATalk talks;
    /// <summary>
    /// Conversation cursor: indexMap selects the zone's conversation, indexDialog the checkpoint's
    /// dialog, indexTalk a talk in it, and indexLine a '#'-separated segment of that talk.
    /// </summary>
    private int indexDialog;
    private int indexTalk;
    private int indexLine;
    private string imgCharacter;
    private string imgBoss;
    private int indexMap;
    private bool isCharFirstTalk;

    /// <summary>
    /// Caches components and the collider size. _thisCollider must be assigned beforehand because
    /// its bounds are read here. The HP bar is looked up by the tag "PlayerHPBar" only when the
    /// field is empty.
    /// </summary>
    protected void Awake()
    {
        Instance = this;
        _transform = GetComponent<Transform>();
        PlayerRigidbody = GetComponent<Rigidbody2D>();
        _audioSource = GetComponent<AudioSource>();
        this._boundsize = this._thisCollider.bounds.size;
        if (_hpBar) return;

        var hpBarTag = GameObject.FindGameObjectWithTag("PlayerHPBar");
        if (hpBarTag)
        {
            this._hpBar = hpBarTag.GetComponent<PlayerHPBar>();
        }
    }

    void OnEnable()
    {
        // A new pet is spawned on every enable and follows this transform.
        Pet = PetPrefab.Spawn(charContainer, Vector3.zero);
        Pet.Player = this.transform;
        Pet.gameObject.SetActive(true);

        // EndAttack events from enemies clear the pet's target through OnEndAttacking.
        EventDispatcher.AddListener(EventID.EndAttack, OnEndAttackEvent);
    }

    void OnDisable()
    {
        // Removes the pet and the EndAttack listener, so a disabled player leaves no pet behind
        // and receives no events.
        if (Pet != null)
        {
            Destroy(Pet.gameObject);
            Pet.gameObject.SetActive(false);
        }
        EventDispatcher.RemoveListener(EventID.EndAttack, OnEndAttackEvent);
    }

    private void OnEndAttackEvent(object enemy)
    {
        // The event payload is cast to Enemy, so a payload of any other type throws
        // InvalidCastException.
        OnEndAttacking((Enemy) enemy);
    }

    protected void Start()
    {
        // Full reset without revive: HP to max and the run's stats, items and coins cleared.
        Reset();
    }

    public void Init(GameManager gameManager)
    {
        this.gameManager = gameManager;
    }


    protected void Update()
    {
        // Runs before the game-state check so a tap can step the dialog while the game is paused
        // for a conversation.
        CheckTabSCreenWhenInConversation();
        if (gameManager.gameState != GameState.Playing) return;
        if (_isDead) return;
        if (!_animation) return;
        // The wall and ground checks come before UpdateMovement so that movement uses this frame's
        // results.
        _isFaceWall = CheckPlayerFaceWall();
        _isGrounded = CheckPlayerOnGround();
        //Cound down the time while not attacking 
        if (ActivateTimerToReset)
            ResetComboState();
        if (rightSwordBox)
            rightSwordBox.gameObject.SetActive(_isShowBox && _isAttacking);
        UpdateMovement();
        CheckDamageFromEnemy();
        // Stops the looping run sound when A or D is released or the player leaves the ground, but
        // only if the run clip is what is playing.
        if ((Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D) || !_isGrounded) &&
            _audioSource.clip == SoundManager.instance.p_Run.Clip && _audioSource.isPlaying)
            _audioSource.Stop();
    }

    void FixedUpdate()
    {
        // Unlike Update, this also runs in states other than Playing, except Pausing, GameOver and
        // None.
        if (gameManager.gameState == GameState.Pausing || gameManager.gameState == GameState.GameOver ||
            gameManager.gameState == GameState.None)
            return;
        if (_isDead) return;
        if (!_animation) return;
        //Check falling 
        if (_isJumping)
        {
            // Once vertical speed is zero or falling: on ground the jump ends and PlayerLanding is
            // sent; in the air the state becomes JUMPINGDOWN.
            if (PlayerRigidbody.velocity.y <= 0)
            {
                if (_isGrounded)
                {
                    if (_isJumping)
                        EventDispatcher.Dispatch(EventID.PlayerLanding);
                    _isJumping = false;
                }
                else
                    PlayerJumpDown();
            }
        }

        // Dust from running is hidden whenever the body is off the ground.
        if (_isGrounded == false)
            runEffect.SetActive(false);
    }

    /// <summary>
    /// Called from Update while the combo timer is active. At zero it also lifts any Y freeze and
    /// restores the timer to origTimer for the next combo.
    /// </summary>
    private void ResetComboState()
    {
        currentComboTimer -= Time.deltaTime;
        if (currentComboTimer <= 0)
        {
            UnfreezeYPos();
            CurrentComboState = 0;
            ActivateTimerToReset = false;
            currentComboTimer = origTimer;
        }
    }

    /// <summary>
    /// Order matters: the max-HP delegate is installed before HP is set from it, and the skeleton
    /// is rebuilt before sword skins, animator effects and Spine event hooks, which all use the new
    /// skeleton or its WeaponAttachmentController. gameManager must already be set through Init.
    /// </summary>
    public void Reset(bool revive = false, int hpPercent = 100)
    {
        OnSetRealMaxHP();
        StopAllCoroutines();
        IsImortal = false;
        EnteredDoor = false;
        IsLockControl = false;
        _isAttacking = false;
        _isTakingDamage = false;
        _canMove = true;
        GetSwordData();
        SetupCharacterSkin();
        UpdateSwordSkin();
        SetupSwordAnimatorEF();
        RegisterTrackingEvents();
        CurrentHP = _playerInfo.GetMaxHP1();
        UpdateHPBar();
        _isDead = false;

        if (revive)
        {
            // A revive grants three seconds of immunity and restarts at a share of max HP, rounded
            // up: max 255 at 30% gives 76.5, which becomes 77.
            StartCoroutine(MakeImmortal(3f));
            CurrentHP = Mathf.CeilToInt(_playerInfo.GetMaxHP1() * (hpPercent / 100f));
            UpdateHPBar();
        }
        else
        {
            // Stats, items and coins are cleared only on a fresh start, so a revive keeps what the
            // run has collected.
            if (GameStats.instance)
                GameStats.instance.ClearStats();
            collectedDropItems.Clear();
            ArrayCoinCount = new int[] {0, 0, 0, 0, 0};
            currentCollectValue = 0;
        }

        //Reset player flip
        if (_transform.localScale.x < 0)
            _transform.localScale = new Vector3(1f, 1f, 1f);
        rightSwordBox.SetActive(false);
        gameManager.ResetCameraPosition();
        // The combo window is 0.7 seconds after any Reset.
        currentComboTimer = 0.7f;
        origTimer = currentComboTimer;
    }

    public void LockControl(float time)
    {
        StartCoroutine(OnLockControl(time));
    }

    /// <summary>
    /// Sets IsLockControl for the given seconds. Overlapping calls each clear it when their own
    /// wait ends.
    /// </summary>
    IEnumerator OnLockControl(float time)
    {
        IsLockControl = true;
        yield return new WaitForSeconds(time);
        IsLockControl = false;
    }

    /// <summary>
    /// Only stores the bounds. UpdateMovement applies the clamp while turnOn is set.
    /// </summary>
    public void SetLimitPosition(bool turnOn, float minX = 0, float maxX = 100)
    {
        _limitPosition = turnOn;
        minXPos = minX;
        MaxXPos = maxX;
    }

    /// <summary>
    /// Replaces the constraints with a Y freeze alone, which also drops the rotation freeze until
    /// UnfreezeYPos or Freeze(false) puts it back.
    /// </summary>
    private void FreezeYPos()
    {
        PlayerRigidbody.constraints = RigidbodyConstraints2D.FreezePositionY;
    }

    private void Freeze(bool freeze)
    {
        // Freeze(true) locks position and rotation for gate transitions, and Freeze(false) returns
        // to the rotation-only lock.
        PlayerRigidbody.constraints = freeze ? RigidbodyConstraints2D.FreezeAll : RigidbodyConstraints2D.FreezeRotation;
    }

    private void UnfreezeYPos()
    {
        PlayerRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    /// <summary>
    /// On-screen buttons set flags that UpdateMovement reads each frame alongside the keyboard.
    /// </summary>
    public void ButtonLeftOnDown()
    {
        if (!_isMovingLeft)
            _isMovingLeft = true;
    }

    /// <summary>
    /// Releasing a direction button also stops the run clip if it is playing.
    /// </summary>
    public void ButtonLeftUp()
    {
        if (_isMovingLeft)
            _isMovingLeft = false;
        if (_audioSource.clip == SoundManager.instance.p_Run.Clip && _audioSource.isPlaying)
            _audioSource.Stop();
    }

    public void ButtonRightOnDown()
    {
        _isMovingRight = true;
    }

    public void ButtonRightUp()
    {
        _isMovingRight = false;
        if (_audioSource.clip == SoundManager.instance.p_Run.Clip && _audioSource.isPlaying)
            _audioSource.Stop();
    }

    public void ButtonJumpOnDown()
    {
        DoJump();
    }

    public void ButtonJumpUp()
    {
    }

    /// <summary>
    /// An attack is refused while one is running, outside Playing, or while the slot's button is
    /// cooling down.
    /// </summary>
    public void DoAttack1()
    {
        if (_isAttacking || gameManager.gameState != GameState.Playing ||
            gameManager.ButtonController.IsSlot1CoolDown()) return;
        AnimationByHandAction();
    }

    public void DoAttack2()
    {
        if (_isAttacking || gameManager.gameState != GameState.Playing ||
            gameManager.ButtonController.IsSlot2CoolDown()) return;
        AnimationByHandAction(false);
    }

    /// <summary>
    /// Stops any pending EndAttack before marking the new attack. Changing slot sets the combo to 0
    /// so the new slot starts at its first step.
    /// </summary>
    private void AnimationByHandAction(bool swordSlot1 = true)
    {
        if (_isAttacking) return;
        if (_playAttackCoroutine != null)
            StopCoroutine(_playAttackCoroutine);
        _isAttacking = true;
        if (_isUsingSwordSlot1 != swordSlot1)
            CurrentComboState = 0;
        _isUsingSwordSlot1 = swordSlot1;
        if (swordSlot1)
            DoSwordSlot1();
        else
            DoSwordSlot2();
    }

    /// <summary>
    /// Advances and wraps the combo, restarts the reset window, plays the sword sound, then plays
    /// the step's animation, sword animator trigger, button cooldown and EndAttack timer.
    /// </summary>
    private void DoSwordSlot1()
    {
        var swordId = PrefData.CurrentSword1;
        _weaponController.ShowSlot1();
        _isUsingSwordSlot1 = true;
        CurrentComboState++;
        currentComboTimer = origTimer;
        if (CurrentComboState > _slot1MaxAttackNo)
            CurrentComboState = 1;
        ActivateTimerToReset = true;
        PlaySwordSe(swordId, CurrentComboState);

        float coolDown;
        switch (CurrentComboState)
        {
            case 1:
                SetAnimation(AnimationDefined.SLOT1ATTACK1, false);
                if (_sword1Anim)
                {
                    // Sword 14 uses a trigger name that depends on the character: "Action_S14_1"
                    // for character 0, "Action_S14_01" for the others.
                    if (swordId == 14)
                        _sword1Anim.SetTrigger(PrefData.CurrentCharacter == 0 ? "Action_S14_1" : "Action_S14_01");
                    else
                        _sword1Anim.SetTrigger(AnimationDefined.SLOT1ATTACK1);
                }

                // The S10 first step has a fixed 2-second cooldown. Any other step reads
                // GetSwordCooldownTime, which depends on the animation just set.
                coolDown = AnimationDefined.SLOT1ATTACK1 == "Action_S10_01" ? 2f : GetSwordCooldownTime();
                // The S15 first step grants one second of immunity and scans for blink points
                // ahead of the Action_Blink event that moves the player.
                if (AnimationDefined.SLOT1ATTACK1 == "Action_S15_01")
                {
                    StartCoroutine(MakeImmortal(1f));
                    FindBlinkPoints();
                }

                gameManager.ButtonController.StartButtonAttack1CoolDown(coolDown);
                // _isAttacking clears when the current animation's length has passed, unless an
                // Action_Out event clears it earlier.
                _playAttackCoroutine = StartCoroutine(EndAttack(_animation.getCurrentAnimDuration()));
                break;

            case 2:
                SetAnimation(AnimationDefined.SLOT1ATTACK2, false);
                if (_sword1Anim)
                    _sword1Anim.SetTrigger(AnimationDefined.SLOT1ATTACK2);
                coolDown = GetSwordCooldownTime();
                gameManager.ButtonController.StartButtonAttack1CoolDown(coolDown);
                // The second step waits for the cooldown value rather than the animation length,
                // so after "Action_S20_02" the attack stays active for 8 seconds unless Action_Out
                // ends it.
                _playAttackCoroutine = StartCoroutine(EndAttack(coolDown));
                break;

            case 3:
                if (_sword1Anim)
                    _sword1Anim.SetTrigger(AnimationDefined.SLOT1ATTACK3);
                SetAnimation(AnimationDefined.SLOT1ATTACK3, false);
                coolDown = GetSwordCooldownTime();
                gameManager.ButtonController.StartButtonAttack1CoolDown(coolDown);
                _playAttackCoroutine = StartCoroutine(EndAttack(_animation.getCurrentAnimDuration()));
                break;
        }

        // Once the player attacks, an active pet is allowed to attack as well.
        if (Pet != null && Pet.Active && !Pet.AllowAtk)
        {
            Pet.AllowAtk = true;
        }
    }

    /// <summary>
    /// Same flow as DoSwordSlot1 for the second slot, except that the S15 blink scan runs before
    /// the animation is set and each step logs its cooldown.
    /// </summary>
    private void DoSwordSlot2()
    {
        var swordId = PrefData.CurrentSword2;
        _weaponController.ShowSlot2();
        _isAttacking = true;
        _isUsingSwordSlot1 = false;
        CurrentComboState++;
        currentComboTimer = origTimer;
        if (CurrentComboState > _slot2MaxAttackNo)
            CurrentComboState = 1;
        ActivateTimerToReset = true;
        PlaySwordSe(swordId, CurrentComboState);

        float coolDown;
        switch (CurrentComboState)
        {
            case 1:
                if (AnimationDefined.SLOT2ATTACK1 == "Action_S15_01")
                {
                    StartCoroutine(MakeImmortal(1f));
                    FindBlinkPoints();
                }

                SetAnimation(AnimationDefined.SLOT2ATTACK1, false);
                if (_sword2Anim)
                {
                    if (swordId == 14)
                        _sword2Anim.SetTrigger(PrefData.CurrentCharacter == 0 ? "Action_S14_1" : "Action_S14_01");
                    else
                        _sword2Anim.SetTrigger(AnimationDefined.SLOT2ATTACK1);
                }

                coolDown = AnimationDefined.SLOT2ATTACK1 == "Action_S10_01" ? 2f : GetSwordCooldownTime();
                Utilities.Log(AnimationDefined.SLOT2ATTACK1 + "CoolDown time: " + coolDown);
                gameManager.ButtonController.StartButtonAttack2CoolDown(coolDown);
                _playAttackCoroutine = StartCoroutine(EndAttack(_animation.getCurrentAnimDuration()));
                break;

            case 2:
                SetAnimation(AnimationDefined.SLOT2ATTACK2, false);
                if (_sword2Anim)
                    _sword2Anim.SetTrigger(AnimationDefined.SLOT2ATTACK2);
                coolDown = GetSwordCooldownTime();
                Utilities.Log(AnimationDefined.SLOT2ATTACK2 + "CoolDown time: " + coolDown);
                gameManager.ButtonController.StartButtonAttack2CoolDown(coolDown);
                _playAttackCoroutine = StartCoroutine(EndAttack(_animation.getCurrentAnimDuration()));
                break;

            case 3:
                SetAnimation(AnimationDefined.SLOT2ATTACK3, false);
                if (_sword2Anim)
                    _sword2Anim.SetTrigger(AnimationDefined.SLOT2ATTACK3);
                coolDown = GetSwordCooldownTime();
                Utilities.Log(AnimationDefined.SLOT2ATTACK3 + "CoolDown time: " + coolDown);
                gameManager.ButtonController.StartButtonAttack2CoolDown(coolDown);
                _playAttackCoroutine = StartCoroutine(EndAttack(_animation.getCurrentAnimDuration()));
                break;
        }

        if (Pet != null && Pet.Active && !Pet.AllowAtk)
        {
            Pet.AllowAtk = true;
        }
    }

    /// <summary>
    /// Reads the animation that SetAnimation just applied. If SetAnimation skipped the change
    /// (death or "Action_Out_02"), this returns the length of whatever is still playing. S20 gets 8
    /// seconds, and S21_01 and S22_01 get 0.2.
    /// </summary>
    private float GetSwordCooldownTime()
    {
        var animName = _animation.AnimationName;
        if (animName == "Action_S20_02" || animName == "Action_S20_01")
            return 8f;
        if (animName == "Action_S21_01" || animName == "Action_S22_01")
            return 0.2f;
        return _animation.getCurrentAnimDuration();
    }

    /// <summary>
    /// Scans rows of downward rays in front of the player, nearest-to-farthest in reverse: offsets
    /// are 6.4, 5.12, 3.84 and 2.56 for counts 0 to 3. It stops at the first row that yields a
    /// point, so facing right at x = 10 the first try is at x = 16.4.
    /// </summary>
    private void FindBlinkPoints()
    {
        bestpoints.Clear();
        while (bestpoints.Count == 0 && _scanBlinkTimes <= 3)
        {
            var offset = (5f - _scanBlinkTimes) * 1.28f;
            var origin = new Vector3(
                transform.localScale.x > 0 ? transform.position.x + offset : transform.position.x - offset,
                transform.position.y + 1.2f + 3.1999998f, 0);
            hits = Physics2D.RaycastAll(origin, Vector2.down, 6.3999996f, gameManager._groundMask, -1f, 1f);
            foreach (var hit in hits)
            {
                Utilities.Log(hit.collider.bounds.center);
                // A hit within 0.1 of its collider's lower bound is skipped, so only points on
                // surfaces above a collider's bottom become landing candidates.
                var bottom = hit.collider.bounds.center.y - hit.collider.bounds.size.y / 2f;
                if (hit.point.y <= bottom + 0.1f)
                    continue;
                bestpoints.Add(hit.point);
            }

            _scanBlinkTimes++;
        }
    }


    public int MaxNumAttackLeft()
    {
        return _slot1MaxAttackNo;
    }

    public int MaxNumAttackRight()
    {
        return _slot2MaxAttackNo;
    }

    public int GetCurrentValue()
    {
        return this.currentCollectValue;
    }

    /// <summary>
    /// One labelled line per coin index, in the order 0 to 4.
    /// </summary>
    public string GetCoinInformation()
    {
        string txt = string.Empty;
        txt += "Bronze: " + ArrayCoinCount[0] + "\n";
        txt += "Silver: " + ArrayCoinCount[1] + "\n";
        txt += "Gold: " + ArrayCoinCount[2] + "\n";
        txt += "Platinum: " + ArrayCoinCount[3] + "\n";
        txt += "Crystal: " + ArrayCoinCount[4] + "\n";
        return txt;
    }

    public string GetCoinTotal()
    {
        // Sum of count times unit value per coin type: counts {2, 1, 0, 0, 0} give 2 ×
        // CoinValues[0] + CoinValues[1].
        return ArrayCoinCount.Select((t, i) => t * CoinGemSystem.CoinValues[i]).Sum().ToString();
    }

    public int GetIntCoinTotal()
    {
        return ArrayCoinCount.Select((t, i) => t * CoinGemSystem.CoinValues[i]).Sum();
    }

    public string GetMaterialInformation()
    {
        // One "Name: Count" line per material. An empty list gives an empty string.
        return collectedDropItems.Aggregate(string.Empty, (current, mat) => current + (mat.Name + ": " + mat.Count + "\n"));
    }

    IEnumerator EndAttack(float duration)
    {
        // On an inactive object the coroutine ends at once and does not clear _isAttacking.
        if (!this.gameObject.activeInHierarchy) yield break;
        yield return new WaitForSeconds(duration);
        this._isAttacking = false;
    }

    void RegisterTrackingEvents()
    {
        // Hooked on the skeleton that SetupCharacterSkin just created, so events from each new
        // skeleton reach this handler.
        _animation.state.Event += HandleAnimationEvent;
    }

    /// <summary>
    /// Routes Spine events by name. spr is true when facing right, from the sign of the x scale.
    /// Dash_Begin shows the push box only for "Action_S21_01" and gives immunity for the
    /// animation's full duration.
    /// </summary>
    private void HandleAnimationEvent(TrackEntry entry, Spine.Event e)
    {
        var spr = this.transform.localScale.x > 0;
        switch (e.Data.Name)
        {
            case "Action_Dame":
                HandleActionDamage();
                break;
            case "Action_Out":
                HandleActionOut();
                break;
            case "Sword_Ef_Out":
                HandleSwordOut(entry.animation.Name, spr);
                break;
            case "Box_Shot_Action":
                HandleBoxShotAction();
                break;
            case "Action_Blink":
                HandleActionBlink();
                break;
            case "Box_Shot_Out":
                HandleBoxShotOut();
                break;
            case "Jump_Action":
                HandleJumpAction();
                break;
            case "Jump_Out":
                HandleJumpOut();
                break;
            case "Jump_Max":
                HandleJumpMax();
                break;
            case "Dash_Begin":
                DoDash(entry.animation.Name.Equals("Action_S21_01"), entry.animation.Duration);
                break;
        }
    }

    /// <summary>
    /// The animation that sent the event picks the effect. Each spawned effect starts ahead of the
    /// player on the facing side: S13 2.6 units ahead and 1.45 up, S14 1.6 and 0.95, S16 0.6 and
    /// 0.65.
    /// </summary>
    private void HandleSwordOut(string animationName, bool right = true)
    {
        switch (animationName)
        {
            case "Action_S6_01":
                HandleActionBoomerangAttack();
                break;

            case "Action_S9_01":
                HandleActionS9Attack();
                break;

            case "Action_S13_01":
                Utilities.Log("ACTION_S13_OUT");
                var s13= GetSwordActionEffect(13);
                s13?.GetComponent<MoveEffect>().Init(right, transform.position + new Vector3(right ? 2.6f : -2.6f, 1.45f, 0), -1f);
                break;

            case "Action_S14_02":
                Utilities.Log("ACTION_S14_OUT");
                var s14 = GetSwordActionEffect(14);
                s14?.GetComponent<MoveEffect>().Init(right, transform.position + new Vector3(right ? 1.6f : -1.6f, 0.95f, 0), -1f);
                break;

            case "Action_S16_01":
                Utilities.Log("ACTION_S16_OUT");
                var s16 = GetSwordActionEffect(16);
                s16?.GetComponent<MoveEffect>().Init(right, transform.position + new Vector3(right ? 0.6f : -0.6f, 0.65f, 0), -1f);
                break;
        }
    }

    /// <summary>
    /// Spawns the S9 effect 4.4 units ahead and 0.45 up, facing the same way as the player.
    /// </summary>
    private void HandleActionS9Attack()
    {
        var s9 = GetSwordActionEffect(9);
        if (s9 == null)
        {
            return;
        }

        var spawnPos = new Vector3(transform.localScale.x > 0 ? transform.position.x + 4.4f : transform.position.x - 4.4f, transform.position.y + 0.45f, transform.position.z);
        s9.GetComponent<S9Effect>().Init(spawnPos, 2f, null, transform.localScale.x > 0, false);
        s9.SetActive(true);
    }

    /// <summary>
    /// Picks the candidate nearest the player, or the only one, and moves the player 1 unit above
    /// it. Vector3.zero means no point, so a candidate exactly at the origin is ignored. The scan
    /// counter and list are reset for the next blink.
    /// </summary>
    private void HandleActionBlink()
    {
        _scanBlinkTimes = 0;
        if (bestpoints.Count > 0)
        {
            bestpoint = bestpoints.Count == 1
                ? bestpoints[0]
                : bestpoints.OrderBy(p => Vector3.Distance(transform.position, p)).First();
        }

        if (bestpoint == Vector3.zero) return;
        transform.position = bestpoint + Vector3.up;
        bestpoint = Vector3.zero;
        bestpoints.Clear();
    }

    /// <summary>
    /// The boomerang shows the sprite of the sword and skin in the slot that attacked, starts 0.75
    /// up, and gets this transform to return to.
    /// </summary>
    private void HandleActionBoomerangAttack()
    {
        var s6 = GetSwordActionEffect(6);
        if (s6 == null)
        {
            Debug.LogError("S6 EF not found");
            return;
        }

        var swordId = _isUsingSwordSlot1 ? PrefData.CurrentSword1 : PrefData.CurrentSword2;
        var skinId = _isUsingSwordSlot1
            ? DataManager.instance.CurrentSword1.CurrentSkinId
            : DataManager.instance.CurrentSword2.CurrentSkinId;
        s6.GetComponent<Boomerang>()
            .Init(Global.Instance.SpriteCache.GetSwordSprite(swordId, skinId),
                transform.position + Vector3.up * 0.75f, transform, transform.localScale.x > 0);
    }

    /// <summary>
    /// Called when the boomerang comes back. The new EndAttack suspends at its wait before
    /// _isAttacking is set, so the flag stays true until that wait ends and is then cleared.
    /// </summary>
    public void BoomerangComback()
    {
        if (!this.gameObject.activeSelf) return;
        if (_playAttackCoroutine != null)
            StopCoroutine(_playAttackCoroutine);
        _playAttackCoroutine = StartCoroutine(EndAttack(0));
        _isAttacking = true;
    }

    /// <summary>
    /// S10 hides the hit box and launches its sweep. S2_03 switches to falling gravity and lifts
    /// any Y freeze. Every other attack opens the hit box.
    /// </summary>
    private void HandleActionDamage()
    {
        switch (_animation.AnimationName)
        {
            case "Action_S10_01":
                _isShowBox = false;
                SwordS10EffectSkill();
                break;
            case "Action_S2_03":
                PlayerRigidbody.gravityScale = JumpDownGravity;
                UnfreezeYPos();
                break;
            default:
                _isShowBox = true;
                break;
        }
    }

    private void HandleActionOut()
    {
        // Action_Out ends the attack at once, which can be earlier than the EndAttack timer.
        if (_isAttacking)
        {
            StartCoroutine(DelayActtackable());
        }

        this._isAttacking = false;
    }

    private static IEnumerator DelayActtackable()
    {
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// S7, S20 and S22 replace the hit box with a spawned effect. S21_02 spawns its effect and
    /// leaves the box flag unchanged. Other animations open the hit box.
    /// </summary>
    private void HandleBoxShotAction()
    {
        switch (_animation.AnimationName)
        {
            case "Action_S7_01":
                _isShowBox = false;
                SwordS7EffectSkill();
                break;
            case "Action_S20_01":
                _isShowBox = false;
                SwordS20EffectSkill();
                break;
            case "Action_S21_02":
                SwordS21EffectSkill();
                break;
            case "Action_S22_02":
                _isShowBox = false;
                SwordS22EffectSkill();
                break;
            default:
                _isShowBox = true;
                break;
        }
    }

    private void HandleBoxShotOut()
    {
        _isShowBox = false;
    }

    /// <summary>
    /// Attack-driven hops: 25 for S2_03 and 18 for S4_01. DoShortJump applies them only when
    /// grounded and not already jumping.
    /// </summary>
    private void HandleJumpAction()
    {
        if (_animation.AnimationName == "Action_S2_03")
            DoShortJump(25);
        else if (_animation.AnimationName == "Action_S4_01")
            DoShortJump(18);
    }

    private void HandleJumpOut()
    {
        PlayerRigidbody.gravityScale = JumpUpGravity;
    }

    /// <summary>
    /// After the peak, S2_03 uses JumpDownGravity and S4_01 a stronger scale of 15 to drop quickly.
    /// </summary>
    private void HandleJumpMax()
    {
        switch (_animation.AnimationName)
        {
            case "Action_S2_03":
                UnfreezeYPos();
                PlayerRigidbody.gravityScale = JumpDownGravity;
                break;
            case "Action_S4_01":
                UnfreezeYPos();
                PlayerRigidbody.gravityScale = 15;
                break;
        }
    }

    /// <summary>
    /// Installs a delegate, so max HP is recomputed from current character and weapon levels on
    /// every call. Base 100, sword 1 ExtraHP 20, no sword 2, bonus 5 and pet 10 give 135. Each call
    /// also writes the base HP into maxHP.
    /// </summary>
    private void OnSetRealMaxHP()
    {
        _playerInfo.GetMaxHP1 = () =>
        {
            var character = DataManager.instance.GetCharacter(PrefData.CurrentCharacter);
            var sw1 = DataManager.instance.GetWeapon(PrefData.CurrentSword1);
            var sw2 = DataManager.instance.GetWeapon(PrefData.CurrentSword2);

            var baseHP = character != null ? character.CurrentLevelInfor.HP : 0;
            var sw1HP = sw1 != null && sw1.GetCurrentLevelInfor() != null ? sw1.GetCurrentLevelInfor().ExtraHP : 0;
            var sw2HP = sw2 != null && sw2.GetCurrentLevelInfor() != null ? sw2.GetCurrentLevelInfor().ExtraHP : 0;
            
            _playerInfo.maxHP = baseHP;
            var hp = _playerInfo.GetMaxHPBonus() + baseHP + sw1HP + sw2HP + PrefData.HpExtraPet;

            return hp;
        };
    }

    public float GetHPPercent()
    {
        // Percentage on a 0–100 scale without clamping, unlike CurrentHpPercent: 45 of 150 gives
        // 30.
        return 100 * CurrentHP / _playerInfo.GetMaxHP1();
    }

    /// <summary>
    /// Amounts of zero or less are ignored. The heal text appears 0.5 left of and 3 above the
    /// player. The cap at max HP is applied in UpdateHPBar.
    /// </summary>
    public void DoHealHP(int amount)
    {
        if (amount <= 0) return;
        var pos1 = new Vector3(transform.position.x - 0.5f, transform.position.y + 3,
            transform.position.z);

        var ef = Global.Instance.PrefabCache.PlayerHealTextEffect.Spawn(gameManager.TextEffectAreaTran, pos1);
        ef.GetComponent<TextDamage>().init(amount, 0, new Vector3(1, 1, 1));
        ef.name = "Player damaged text";
        CurrentHP += amount;
        UpdateHPBar();
    }

    /// <summary>
    /// Caps HP at max before updating the bar, but returns first when there is no bar, so without
    /// one HP is not capped here.
    /// </summary>
    private void UpdateHPBar()
    {
        if (_hpBar == null) return;
        CurrentHP = Mathf.Min(CurrentHP, _playerInfo.GetMaxHP1());
        _hpBar.setCurrentHP(CurrentHP, _playerInfo.GetMaxHP1());
    }

    public void IncreaseMaxHP()
    {
        StartCoroutine(DoIncreaseMaxHP());
    }

    /// <summary>
    /// Plays S10 looped and locks control for one second, then records one more max-HP upgrade in
    /// PrefData and adds 10 HP, capped through UpdateHPBar.
    /// </summary>
    private IEnumerator DoIncreaseMaxHP()
    {
        SetAnimation("Action_S10_01", true);
        LockControl(1f);
        yield return new WaitForSeconds(1f);
        PrefData.PlayerMaxHPTimes++;
        CurrentHP += 10;
        UpdateHPBar();
    }

    /// <summary>
    /// Ignored while already taking damage or immune, for a missing enemy, for type E0 and for
    /// frozen enemies. A hit also allows an active pet to attack.
    /// </summary>
    public void TakeDamage(Enemy enemyInfo)
    {
        if (_isTakingDamage || !enemyInfo || enemyInfo.id == EnemyTypeID.E0 || enemyInfo.IsFreezed ||
            this.IsImortal) return;
        if (Pet != null && Pet.Active && !Pet.AllowAtk)
        {
            Pet.AllowAtk = true;
        }

        StartCoroutine(TakeDamageEffect(enemyInfo));
    }

    /// <summary>
    /// Traps use the same guards without the enemy checks.
    /// </summary>
    public void TakeDamage(DamageTrap trap)
    {
        if (_isTakingDamage || !trap || this.IsImortal) return;

        if (Pet != null && Pet.Active && !Pet.AllowAtk)
        {
            Pet.AllowAtk = true;
        }

        StartCoroutine(TakeDamageEffect(trap));
    }

    /// <summary>
    /// Raw damage value from bullets, weapons and trap contacts. The knockback direction comes from
    /// the player's facing because no source position is known.
    /// </summary>
    public void TakeDamage(int damage)
    {
        if (_isTakingDamage || this.IsImortal) return;
        if (Pet != null && Pet.Active && !Pet.AllowAtk)
        {
            Pet.AllowAtk = true;
        }

        StartCoroutine(TakeDamageEffect(damage));
    }

    /// <summary>
    /// Boss hits do not wake the pet.
    /// </summary>
    public void TakeDamage(Boss boss)
    {
        if (_isTakingDamage || !boss || this.IsImortal) return;
        StartCoroutine(TakeDamageEffect(boss));
    }

    /// <summary>
    /// Shared tail of all damage paths. At zero HP it starts GoDie. Otherwise it plays the hit
    /// sound and animation. Then the skeleton flickers six times over 0.6 seconds, and
    /// _isTakingDamage clears 0.5 seconds later, about 1.1 seconds after the hit.
    /// </summary>
    protected IEnumerator TakeDamageAfter()
    {
        if (CurrentHP <= 0)
        {
            CurrentHP = 0;
            UpdateHPBar();
            posDie = this.transform.position;
            StartCoroutine(GoDie());
            yield return null;
        }
        else
        {
            PlayHitSe();
            SetAnimation("Hit", false, 1);
            UpdateHPBar();
        }

        Color clearColor = new Color(1f, 1f, 1f, 0f);

        for (int i = 0; i < 6; i++)
        {
            _animation.skeleton.SetColor(clearColor);
            yield return new WaitForSeconds(0.05f);
            _animation.skeleton.SetColor(Color.white);
            yield return new WaitForSeconds(0.05f);
        }

        // Lethal hits are counted as well, because this runs after both branches.
        GameStats.instance.playerBeHitTimes++;
        yield return new WaitForSeconds(0.5f);
        _isTakingDamage = false;
    }

    protected IEnumerator TakeDamageEffect(Enemy enemyInfo)
    {
        var enemyDmg = enemyInfo.enemyInfo.CurrentMode.Damage;
        if (_isTakingDamage) yield return null;
        // This flag stays set until TakeDamageAfter finishes, which makes every TakeDamage call in
        // between return.
        _isTakingDamage = true;
        // Knocked away from the enemy horizontally and 10 upward, with walking disabled for 0.4
        // seconds.
        PlayerRigidbody.velocity = new Vector2(enemyInfo.transform.position.x > this.transform.position.x ? -rangeWhenTakeDamaged : rangeWhenTakeDamaged, 10);

        StartCoroutine(LimitMovement());

        // Enemy damage is reduced by BlockDmgEnemyPercent, while the floating text below shows the
        // unreduced value.
        CurrentHP -= enemyDmg * (1f - BlockDmgEnemyPercent / 100f);
        var pos1 = new Vector3(this.transform.position.x - 0.5f, this.transform.position.y + 3,
            this.transform.position.z);

        var ef = Global.Instance.PrefabCache.PlayerDamageTextEffect.Spawn(gameManager.TextEffectAreaTran, pos1);
        ef.GetComponent<TextDamage>().init(enemyDmg, 0, new Vector3(2, 2, 1));
        ef.name = "Player damaged text";
        yield return StartCoroutine(TakeDamageAfter());
    }

    protected IEnumerator TakeDamageEffect(int damage)
    {
        if (_isTakingDamage) yield return null;
        _isTakingDamage = true;
        // Pushes toward the back of the player: facing right gives -rangeWhenTakeDamaged.
        PlayerRigidbody.velocity =
            new Vector2(this.transform.localScale.x > 0 ? -rangeWhenTakeDamaged : rangeWhenTakeDamaged, 10);

        StartCoroutine(LimitMovement());

        CurrentHP -= damage;
        var pos1 = new Vector3(this.transform.position.x - 0.5f, this.transform.position.y + 3,
            this.transform.position.z);

        var ef = Global.Instance.PrefabCache.PlayerDamageTextEffect.Spawn(gameManager.TextEffectAreaTran, pos1);
        ef.GetComponent<TextDamage>().init(damage, 0, new Vector3(2, 2, 1));
        ef.name = "Player damaged text";
        yield return StartCoroutine(TakeDamageAfter());
    }

    /// <summary>
    /// Trap damage gives knockback but does not call LimitMovement, so walking resumes at once.
    /// </summary>
    protected IEnumerator TakeDamageEffect(DamageTrap trap)
    {
        if (_isTakingDamage || IsImortal) yield return null;
        _isTakingDamage = true;
        PlayerRigidbody.velocity = new Vector2(trap.transform.position.x > this.transform.position.x ? -rangeWhenTakeDamaged : rangeWhenTakeDamaged, 10);

        CurrentHP -= trap.Damage;
        var pos1 = new Vector3(this.transform.position.x - 0.5f, this.transform.position.y + 3,
            this.transform.position.z);

        var ef = Global.Instance.PrefabCache.PlayerDamageTextEffect.Spawn(gameManager.TextEffectAreaTran, pos1);
        ef.GetComponent<TextDamage>().init(trap.Damage, 0, new Vector3(2, 2, 1));
        ef.name = "Player damaged text";
        yield return StartCoroutine(TakeDamageAfter());
    }

    protected IEnumerator TakeDamageEffect(Boss boss)
    {
        if (_isTakingDamage) yield return null;
        _isTakingDamage = true;
        PlayerRigidbody.velocity = new Vector2(boss.transform.position.x > this.transform.position.x ? -rangeWhenTakeDamaged : rangeWhenTakeDamaged, 10);

        // Boss contact uses the boss's current-mode Damage, with no block reduction.
        CurrentHP -= boss.info.CurrentMode.Damage;
        var pos1 = new Vector3(this.transform.position.x - 0.5f, this.transform.position.y + 3,
            this.transform.position.z);

        var ef = Global.Instance.PrefabCache.PlayerDamageTextEffect.Spawn(gameManager.TextEffectAreaTran, pos1);
        ef.GetComponent<TextDamage>().init(boss.info.CurrentMode.Damage, 0, new Vector3(2, 2, 1));
        ef.name = "Player damaged text";
        yield return StartCoroutine(TakeDamageAfter());
    }

    /// <summary>
    /// Blocks DoMoveLeft and DoMoveRight for 0.4 seconds so the knockback velocity can act.
    /// </summary>
    private IEnumerator LimitMovement()
    {
        _canMove = false;
        yield return new WaitForSeconds(0.4f);
        _canMove = true;
    }

    /// <summary>
    /// Left input wins when both directions are held. Without input, the body coasts one frame in
    /// the last direction if a box cast finds nothing solid, then speed returns to zero and the
    /// idle animation plays when grounded and neither attacking nor jumping.
    /// </summary>
    private void UpdateMovement()
    {
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || _isMovingLeft)
        {
            DoMoveLeft();
            if (Pet != null)
            {
                if (!Pet.AllowAtk) Pet.AllowAtk = true;
                if (Pet.State != PetBase.StateAnim.MLeft) Pet.State = PetBase.StateAnim.MLeft;
            }
        }
        else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || _isMovingRight)
        {
            DoMoveRight();
            if (Pet != null)
            {
                if (!Pet.AllowAtk) Pet.AllowAtk = true;
                if (Pet.State != PetBase.StateAnim.MRight) Pet.State = PetBase.StateAnim.MRight;
            }
        }
        else
        {
            if (_currentSpeed > 0.1f)
            {
                _rayCastPosition = _colliderTranform.position;
                _rayCastPosition.y += _boundsize.y * 0.5f;
                _hit = Physics2D.BoxCast(_rayCastPosition, new Vector2(0.01f, _boundsize.y), 0f, Vector2.right,
                    _boundsize.x * 2f, gameManager._groundMask);
                if (_hit.collider == null || (_hit.collider != null && _hit.collider.isTrigger))
                {
                    _transform.localPosition += Vector3.right * Time.deltaTime * _currentSpeed;
                }
            }
            else if (_currentSpeed < -0.1f)
            {
                // Coasting left is allowed only while the player is right of the camera's left
                // edge (camera x minus camWidth) by at least one collider width. Otherwise speed
                // drops to zero.
                if (_transform.position.x >
                    gameManager.MainCamera.transform.position.x - gameManager.camWidth + _boundsize.x)
                {
                    _rayCastPosition = _colliderTranform.position;
                    _rayCastPosition.y += _boundsize.y * 0.5f;
                    _hit = Physics2D.BoxCast(_rayCastPosition, new Vector2(0.01f, _boundsize.y), 0f, Vector2.left,
                        _boundsize.x * 2f, gameManager._groundMask);
                    if (_hit.collider == null || (_hit.collider != null && _hit.collider.isTrigger))
                    {
                        _transform.localPosition += Vector3.right * Time.deltaTime * _currentSpeed;
                    }
                }
                else
                {
                    _currentSpeed = 0;
                }
            }
            else
            {
                _currentSpeed = 0;
            }

            if (_isGrounded && !_isAttacking)
            {
                _currentSpeed = 0;
                if (!_isJumping && !_isAttacking)
                    SetAnimation("Idle_01", true);
            }
            else
                _currentSpeed = 0;
        }

        // With min 0 and max 100, x is kept within [1, 99] and y is kept, while z is set to 0.
        if (_limitPosition)
        {
            if (transform.position.x < minXPos + 1f)
            {
                transform.position = new Vector3(minXPos + 1f, transform.position.y);
            }
            else if (transform.position.x > MaxXPos - 1f)
            {
                transform.position = new Vector3(MaxXPos - 1f, transform.position.y);
            }
        }

        // Running dust is hidden once the state is no longer RUNNING while grounded.
        if (playerState != PlayerActionState.RUNNING && runEffect.activeSelf && _isGrounded)
        {
            runEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Faces right, casts ahead by half the collider width plus this frame's step, and moves only
    /// if the cast hits nothing, a trigger, or ground while not facing a wall. findWall uses the
    /// facing from before the turn, so turning away from a wall behind is not blocked.
    /// </summary>
    public void DoMoveRight()
    {
        if (_isAttacking || GameManager.Instance.gameState != GameState.Playing || !_canMove) return;
        var findWall =  _isFaceWall && transform.localScale.x > 0;
        if (_transform.localScale.x < 0)
            _transform.localScale = new Vector3(1f, 1f, 1f);

        _rayCastPosition = _colliderTranform.position;
        _rayCastPosition.y += _boundsize.y * 0.5f;
        _hit = Physics2D.BoxCast(_rayCastPosition, new Vector2(0.01f, _boundsize.y), 0f, Vector2.right,
            _boundsize.x * 0.51f + _currentSpeed * Time.deltaTime, GameManager.Instance._groundMask);

        if (!_isJumping && !_isAttacking && playerState != PlayerActionState.JUMPINGDOWN)
        {
            playerState = PlayerActionState.RUNNING;
            SetAnimation("Run_01", true, 1.1f);
            if (!runEffect.activeSelf && _isGrounded)
            {
                runEffect.SetActive(true);
            }
        }
        
        if (_hit.collider == null || (_hit.collider != null && _hit.collider.isTrigger) ||
            (_hit.collider != null && GameManager.Instance._groundMask.Contains(_hit.collider.gameObject.layer) && !findWall))
        {
            // A positive z rotation reverses the sign of the speed.
            _currentSpeed = transform.localRotation.z > 0 ? -_playerInfo.moveSpeed : _playerInfo.moveSpeed;
            // Moving right also stops at MaxXPos - 1, whether or not the position limit is on.
            if (transform.position.x < MaxXPos - 1f)
                transform.localPosition += Vector3.right *
                                           Time.deltaTime * _currentSpeed;
        }

        PlayRunSe();
    }

    /// <summary>
    /// Mirror of DoMoveRight, with two extra limits: the player cannot pass the camera's left edge,
    /// and does not switch to running while the state is JUMPINGUP.
    /// </summary>
    public void DoMoveLeft()
    {
        if (_isAttacking || GameManager.Instance.gameState != GameState.Playing || !_canMove) return;
        var findWall = _isFaceWall && transform.localScale.x < 0;
        if (_transform.localScale.x > 0)
            _transform.localScale = new Vector3(-1f, 1f, 1f);

        _rayCastPosition = _colliderTranform.position;
        _rayCastPosition.y += _boundsize.y * 0.5f;
        _hit = Physics2D.BoxCast(_rayCastPosition, new Vector2(0.01f, _boundsize.y), 0f, Vector2.left,
            _boundsize.x * 0.51f - _currentSpeed * Time.deltaTime, GameManager.Instance._groundMask);

        if (playerState != PlayerActionState.JUMPINGUP && playerState != PlayerActionState.JUMPINGDOWN
                                                       && !_isJumping
                                                       && !_isAttacking)
        {
            playerState = PlayerActionState.RUNNING;
            SetAnimationFlipX(false);
            SetAnimation("Run_01", true, 1.10f);
            if (!runEffect.activeSelf && _isGrounded)
            {
                runEffect.SetActive(true);
            }
        }
        if (_hit.collider == null || (_hit.collider != null && _hit.collider.isTrigger) ||
            (_hit.collider != null && GameManager.Instance._groundMask.Contains(_hit.collider.gameObject.layer) && !findWall))
        {
            if (_colliderTranform.position.x > GameManager.Instance.MainCamera.transform.position.x -
                GameManager.Instance.camWidth + _boundsize.x)
            {
                _currentSpeed = transform.localRotation.z > 0 ? _playerInfo.moveSpeed : -_playerInfo.moveSpeed;
                if (transform.position.x > minXPos + 1f)
                    _transform.localPosition +=
                        Vector3.right * Time.deltaTime * _currentSpeed; // Limit player move to left;
            }
        }

        PlayRunSe();
    }

    /// <summary>
    /// A grounded jump is free. Otherwise only the single air jump is allowed, and never during an
    /// attack. Vertical speed is set to jumpHeight while horizontal speed is kept. An air jump
    /// counts in both playerAirJumpTimes and playerJumpTimes.
    /// </summary>
    public void DoJump()
    {
        if (GameManager.Instance.gameState != GameState.Playing) return;
        if (!_isGrounded || this._isAttacking ||
            this.playerState == PlayerActionState.JUMPINGDOWN || this._isJumping)
        {
            if (!_canJumpOnAir || this._isAttacking)
                return;
            // The air jump is spent here and the jump below runs once. An attack in progress
            // blocks it.
            _canJumpOnAir = false;
            GameStats.instance.playerAirJumpTimes++;
        }

        playerState = PlayerActionState.JUMPINGUP;
        _isJumping = true;
        EventDispatcher.Dispatch(EventID.PlayerStartJump);
        PlayerRigidbody.gravityScale = JumpUpGravity;
        _isGrounded = false;
        if (!_isAttacking && playerState != PlayerActionState.JUMPINGDOWN)
        {
            showJumpUpEffect();
            SetAnimation("Jump_01", false);
        }

        GameStats.instance.playerJumpTimes++;
        PlayerRigidbody.velocity = new Vector2(PlayerRigidbody.velocity.x, _playerInfo.jumpHeight);
        _audioSource.PlaySE(SoundManager.instance.p_Jump);
    }

    /// <summary>
    /// Only from the ground and outside a normal jump. The vertical speed is replaced, not added
    /// to.
    /// </summary>
    public void DoShortJump(float yVelocity)
    {
        
        if (!_isJumping && _isGrounded)
        {
            PlayerRigidbody.velocity = new Vector2(PlayerRigidbody.velocity.x, yVelocity);
        }
    }

    private void PlayerJumpDown()
    {
        playerState = PlayerActionState.JUMPINGDOWN;
    }

    /// <summary>
    /// Only on the ground. Pushes 15 units per second in the facing direction and grants immunity
    /// for the given seconds. S21 shows the push box, and MakeImmortal hides it again after 0.5
    /// seconds. Other dashes spawn the S22 trail.
    /// </summary>
    private void DoDash(bool showPushBox = false, float imortalDuration = 1)
    {
        if (_isJumping || !_isGrounded) return;
        
        if (showPushBox)
        {
            if(PushEnemyCollider)
                PushEnemyCollider.SetActive(true);
        }
        else
        {
            SwordS22DashEffect();
        }

        PlayerRigidbody.velocity = new Vector2(transform.localScale.x > 0 ? 15 : -15, PlayerRigidbody.velocity.y);
        StartCoroutine(MakeImmortal(imortalDuration));
    }

    /// <summary>
    /// Sets the landing state and plays "Jump_11". CheckPlayerLanding calls it when a solid surface
    /// is found below.
    /// </summary>
    private void PlayerLanding()
    {
        playerState = PlayerActionState.LANDING;
        SetAnimation("Jump_11", false);
        Utilities.Log("Player landing!");
    }

    void showJumpUpEffect()
    {
        var pos1 = new Vector3(_transform.position.x, _transform.position.y + 0.3f,
            _transform.position.z);

        var ef = JumpUpEffect.Spawn(pos1);
    }

    void showJumpDownEffect()
    {
        var pos1 = new Vector3(_transform.position.x, _transform.position.y + 0.1f,
            _transform.position.z);

        var ef = JumpDownEffect.Spawn(pos1);
    }

    /// <summary>
    /// Turning immunity off falls back to PrefData.ImmortalMode instead of false, so that setting
    /// keeps the player immune.
    /// </summary>
    public void SetImmortal(bool immortal)
    {
        if (immortal)
        {
            IsImortal = true;
            if (PushEnemyCollider && PushEnemyCollider.activeSelf)
                PushEnemyCollider.SetActive(false);
        }
        else
        {
            IsImortal = PrefData.ImmortalMode;
        }
    }

    public void SetImmortal(float second)
    {
        StartCoroutine(MakeImmortal(second));
    }

    /// <summary>
    /// The player is shown at 70% alpha and immune for the given seconds, and the push box is
    /// hidden after the first 0.5. Each call runs on its own, so the first one to finish clears
    /// IsImortal even if a later one is still running.
    /// </summary>
    IEnumerator MakeImmortal(float second)
    {
        var clearColor = new Color(Color.white.r, Color.white.g, Color.white.b, 0.7f);
        _animation.skeleton.SetColor(clearColor);
        IsImortal = true;
        yield return new WaitForSeconds(0.5f);
        if (PushEnemyCollider && PushEnemyCollider.activeSelf)
            PushEnemyCollider.SetActive(false);
        yield return new WaitForSeconds(second - 0.5f);
        IsImortal = false;
        _animation.skeleton.SetColor(Color.white);
    }

    /// <summary>
    /// Flickers floor(second / 0.2) times, 0.2 seconds each: one second gives five flickers.
    /// </summary>
    IEnumerator MakeImmortalEffect(float second)
    {
        var clearColor = new Color(Color.white.r, Color.white.g, Color.white.b, 0.5f);
        for (int i = 0; i < (int) (second / 0.2); i++)
        {
            _animation.skeleton.SetColor(clearColor);
            yield return new WaitForSeconds(0.1f);
            _animation.skeleton.SetColor(Color.white);
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void SetAnimation(string aniName, bool loop = true, float timeScale = 1)
    {
        // Reads as "Action_Out_02 playing, or dead and not asking for Dead_01", so once dead only
        // the death animation can be set.
        if (_animation.AnimationName == "Action_Out_02" || _isDead && aniName != "Dead_01") return;
        _animation.timeScale = timeScale;
        _animation.loop = loop;
        _animation.AnimationName = aniName;
    }

    private void SetAnimationFlipX(bool flip)
    {
        if (_animation.skeleton.flipX != flip)
            _animation.skeleton.flipX = flip;
    }

    /// <summary>
    /// Volume is refreshed only while sound effects are enabled.
    /// </summary>
    private void UpdateSeVolume()
    {
        if (!SoundManager.instance.SoundEffectEnable) return;

        _audioSource.volume = SoundManager.instance.SoundEffectVolume;
    }

    void PlayDeadSe()
    {
        _audioSource.PlaySE(SoundManager.instance.p_Dead);
    }

    void PlayHitSe()
    {
        _audioSource.PlaySE(SoundManager.instance.p_Hit);
    }

    void PlayJumpSe()
    {
        _audioSource.PlaySE(SoundManager.instance.p_Jump);
    }

    void PlayPickItemSe()
    {
        SoundManager.instance.PlayCollectItemSE();
    }

    void PlayPickCoinSe()
    {
        SoundManager.instance.PlayCollectCoinSE();
    }

    /// <summary>
    /// Starts the looping run clip only when the source is idle, so a one-shot effect still playing
    /// delays the run loop until it ends.
    /// </summary>
    void PlayRunSe()
    {
        if (!SoundManager.instance.SoundEffectEnable || _audioSource.isPlaying) return;

        UpdateSeVolume();
        _audioSource.Stop();
        _audioSource.loop = true;
        _audioSource.clip = SoundManager.instance.p_Run.Clip;
        _audioSource.volume = SoundManager.instance.SoundEffectVolume * SoundManager.instance.p_Run.Volume;
        _audioSource.Play();
    }

    /// <summary>
    /// Picks the sound by sword id and combo step. Sword 1 picks randomly from S1, and ids with no
    /// case, such as 19 to 22, keep S1[0].
    /// </summary>
    void PlaySwordSe(int id, int comboState)
    {
        if (!SoundManager.instance.SoundEffectEnable) return;
        UpdateSeVolume();
        var se = SoundManager.instance.S1[0];

        switch (id)
        {
            case 1:
                se = SoundManager.instance.S1[UnityEngine.Random.Range(0, SoundManager.instance.S1.Length)];
                break;

            case 2:
                if (comboState == 1) se = SoundManager.instance.S2_01;
                else if (comboState == 2) se = SoundManager.instance.S2_02;
                else se = SoundManager.instance.S2_03;
                break;

            case 3:
                se = SoundManager.instance.S3_01;
                break;

            case 4:
                se = SoundManager.instance.S4_01;
                break;

            case 5:
                se = SoundManager.instance.S5_01;
                break;

            case 6:
                se = comboState == 1 ? SoundManager.instance.S6_01 : SoundManager.instance.S6_02;
                break;

            case 7:
                se = SoundManager.instance.S7_01;
                break;

            case 8:
                se = SoundManager.instance.S8_01;
                break;

            case 9:
                se = SoundManager.instance.S9_01;
                break;

            case 10:
                se = SoundManager.instance.S10_01;
                break;

            case 11:
                if (comboState == 1) se = SoundManager.instance.S11_01;
                else if (comboState == 2) se = SoundManager.instance.S11_02;
                else se = SoundManager.instance.S11_03;
                break;

            case 12:
                se = comboState == 1 ? SoundManager.instance.S12_01 : SoundManager.instance.S12_02;
                break;

            case 13:
                se = SoundManager.instance.S13_01;
                break;

            case 14:
                se = SoundManager.instance.S14_01;
                break;

            case 15:
                se = SoundManager.instance.S15_01;
                break;

            case 16:
                se = SoundManager.instance.S16_01;
                break;

            case 17:
                se = comboState == 1 ? SoundManager.instance.S17_01 : SoundManager.instance.S17_02;
                break;

            case 18:
                se = SoundManager.instance.S18_01;
                break;
        }

        _audioSource.PlaySE(se);
    }

    /// <summary>
    /// Set up charactor skin
    /// </summary>
    private void SetupCharacterSkin()
    {
        // The old skeleton is destroyed immediately, not at frame end, before the new one is
        // spawned under this transform.
        if (_animation)
            DestroyImmediate(_animation.gameObject);

        var characterId = DataManager.instance.GetCharacter(PrefData.CurrentCharacter).CurrentSkinId;
        var chara = Global.Instance.PrefabCache.GetCharacterIngame(PrefData.CurrentCharacter, characterId).Spawn(this.transform);
        chara.transform.localScale = Vector3.one;
        // Named "C{character}_{skin}", so character 0 with skin 3 becomes "C0_3".
        chara.name = string.Format("C{0}_{1}", PrefData.CurrentCharacter, characterId);
        _animation = chara.GetComponent<SkeletonAnimation>();
        _skinMaterial = _animation.GetComponent<MeshRenderer>().material;
        _weaponController = _animation.GetComponent<WeaponAttachmentController>();
        // The new skeleton must have children "R_Hand_Sword_Box" and "Push_Box". Otherwise Find
        // returns null and reading gameObject throws.
        rightSwordBox = chara.transform.Find("R_Hand_Sword_Box").gameObject;
        PushEnemyCollider = chara.transform.Find("Push_Box").gameObject;
    }

    /// <summary>
    /// Writes static AnimationDefined fields that the attack code reads. Names a case does not set
    /// keep the previous sword's values, which is harmless only because the combo never goes past
    /// _slot1MaxAttackNo or _slot2MaxAttackNo. Ids without a case leave both untouched.
    /// </summary>
    private void SetAnimationNameFollowSkin(int sword1, int sword2)
    {
        switch (sword1)
        {
            case 1:
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S1_1";
                AnimationDefined.SLOT1ATTACK2 = "Action_S1_2";
                break;

            case 2:
                _slot1MaxAttackNo = 3;
                AnimationDefined.SLOT1ATTACK1 = "Action_S2_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S2_02";
                AnimationDefined.SLOT1ATTACK3 = "Action_S2_03";
                break;

            case 3:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S3_02";
                AnimationDefined.SLOT1ATTACK1CRIT = "Action_S3_02";
                break;

            case 4:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S4_01";
                break;

            case 5:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S5_01";
                // Slot 1 sword 5 and slot 2 sword 1 both write ATTACK1_PARTICLE. The slot 2
                // assignment runs later and wins.
                ParticleDefined.ATTACK1_PARTICLE = "Action_S5_01";
                break;

            case 6:
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S6_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S6_02";
                break;

            case 7:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S7_01";
                break;

            case 8:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S8_01";
                break;

            case 9:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S9_01";
                break;

            case 10:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S10_01";
                break;

            case 11:
                _slot1MaxAttackNo = 3;
                AnimationDefined.SLOT1ATTACK1 = "Action_S11_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S11_02";
                AnimationDefined.SLOT1ATTACK3 = "Action_S11_03";
                break;

            case 12:
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S12_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S12_02";
                break;

            case 13:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S13_01";
                break;

            case 14:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S14_02";
                break;

            case 15:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S15_01";
                break;

            case 16:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_S16_01";
                break;

            case 17:
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S17_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S17_02";
                break;

            case 18:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_HL1_02";
                AnimationDefined.SLOT1ATTACK2 = "Action_HL1_02";
                break;

            case 19:
                _slot1MaxAttackNo = 1;
                AnimationDefined.SLOT1ATTACK1 = "Action_HL2_01";
                break;

            case 20:
                // Sword 20 has two combo steps in slot 1 but one in slot 2.
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S20_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S20_02";
                break;

            case 21:
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S21_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S21_02";
                break;

            case 22:
                _slot1MaxAttackNo = 2;
                AnimationDefined.SLOT1ATTACK1 = "Action_S22_01";
                AnimationDefined.SLOT1ATTACK2 = "Action_S22_02";
                break;
        }

        switch (sword2)
        {
            case 1:
                _slot2MaxAttackNo = 2;
                AnimationDefined.SLOT2ATTACK1 = "Action_S1_1";
                AnimationDefined.SLOT2ATTACK2 = "Action_S1_2";
                ParticleDefined.ATTACK1_PARTICLE = "Action_S1_01";
                break;

            case 2:
                _slot2MaxAttackNo = 3;
                AnimationDefined.SLOT2ATTACK1 = "Action_S2_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S2_02";
                AnimationDefined.SLOT2ATTACK3 = "Action_S2_03";
                break;

            case 3:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S3_02";
                AnimationDefined.SLOT2ATTACK1CRIT = "Action_S3_02";
                break;

            case 4:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S4_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S4_02";
                break;

            case 5:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S5_01";
                break;

            case 6:
                _slot2MaxAttackNo = 2;
                AnimationDefined.SLOT2ATTACK1 = "Action_S6_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S6_02";
                break;

            case 7:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S7_01";
                break;

            case 8:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S8_01";
                break;

            case 9:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S9_01";
                break;

            case 10:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S10_01";
                break;

            case 11:
                _slot2MaxAttackNo = 3;
                AnimationDefined.SLOT2ATTACK1 = "Action_S11_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S11_02";
                AnimationDefined.SLOT2ATTACK3 = "Action_S11_03";
                break;

            case 12:
                _slot2MaxAttackNo = 2;
                AnimationDefined.SLOT2ATTACK1 = "Action_S12_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S12_02";
                break;

            case 13:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S13_01";
                break;

            case 14:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S14_02";
                break;

            case 15:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S15_01";
                break;

            case 16:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S16_01";
                break;

            case 17:
                _slot2MaxAttackNo = 2;
                AnimationDefined.SLOT2ATTACK1 = "Action_S17_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S17_02";
                break;


            case 18:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_HL1_02";
                AnimationDefined.SLOT2ATTACK2 = "Action_HL1_02";
                break;

            case 19:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_HL2_01";
                break;

            case 20:
                _slot2MaxAttackNo = 1;
                AnimationDefined.SLOT2ATTACK1 = "Action_S20_01";
                break;

            case 21:
                _slot2MaxAttackNo = 2;
                AnimationDefined.SLOT2ATTACK1 = "Action_S21_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S21_02";
                break;

            case 22:
                _slot2MaxAttackNo = 2;
                AnimationDefined.SLOT2ATTACK1 = "Action_S22_01";
                AnimationDefined.SLOT2ATTACK2 = "Action_S22_02";
                break;
        }
    }

    public void GetSwordData()
    {
        // Weapon data for slots 1 and 2, which the S21 and S22 damage colliders and
        // GetCharacterSword use.
        var sword1 = DataManager.instance.GetWeaponData(1);
        var sword2 = DataManager.instance.GetWeaponData(2);
        this.sword1Data = sword1;
        this.sword2Data = sword2;
    }

    /// <summary>
    /// Animation names are set either way. With a WeaponAttachmentController the weapons are
    /// attached to both slots. Without one, ChangeSkin gets the skin name for the slot 1 sword.
    /// </summary>
    public void UpdateSwordSkin()
    {
        var sword1 = PrefData.CurrentSword1;
        var sword2 = PrefData.CurrentSword2;
        var sword3 = PrefData.CurrentSword1;

        if (_weaponController)
        {
            SetAnimationNameFollowSkin(sword1, sword2);
            _weaponController.SetUpWeapon(sword1, sword2);
        }
        else
        {
            SetAnimationNameFollowSkin(sword1, sword2);
            ChangeSkin(Utilities.GetSwordSkin(sword3));
        }
    }

    private void ChangeSkin(string skinName)
    {
    }

    /// <summary>
    /// Previous animator effects are returned to the pool, then new ones are spawned for each
    /// equipped sword that has a prefab. In tutorial mode only slot 1 gets one.
    /// </summary>
    void SetupSwordAnimatorEF()
    {
        if (_sword1Anim != null)
            _sword1Anim.gameObject.Recycle();
        if (_sword2Anim != null)
            _sword2Anim.gameObject.Recycle();

        var swordEffect1 = GetSwordAnimator(PrefData.CurrentSword1);
        if (swordEffect1 != null)
        {
            var sword1 = swordEffect1.Spawn(this.transform, Vector3.zero);
            sword1.transform.localScale = Vector3.one;
            _sword1Anim = sword1.GetComponent<Animator>();
        }

        if (Global.Instance.GameMode == GameMode.Tutorial) return;

        var swordEffect2 = GetSwordAnimator(PrefData.CurrentSword2);
        if (swordEffect2 != null)
        {
            var sword2 = swordEffect2.Spawn(this.transform, Vector3.zero);
            sword2.transform.localScale = Vector3.one;
            _sword2Anim = sword2.GetComponent<Animator>();
        }
    }

    GameObject GetSwordAnimator(int swordID)
    {
        // Returns null when no prefab is named "S{id}".
        return Array.Find(SwordAnimator, i => i.name.Equals(string.Format("S{0}", swordID)));
    }

    private GameObject GetSwordActionEffect(int swordID, string bonus = "")
    {
        // Returns a fresh spawned instance each call. Callers position it and return early on
        // null.
        var ef = Array.Find(SwordActionEF, i => i.name.Equals(string.Format("EF_S{0}{1}", swordID, bonus)));
        if (ef != null)
        {
            return ef.Spawn();
        }

        Debug.LogError(string.Format("S{0} EF not found", swordID));
        return null;
    }

    void SwordS7EffectSkill()
    {
        var s7 = GetSwordActionEffect(7);
        if (s7 == null)
        {
            return;
        }

        s7.transform.position = skillSpawnPoint.position;
        s7.GetComponent<SwordEFBase>().GoRight = _transform.localScale.x > 0;
    }

    /// <summary>
    /// Centred on the camera horizontally at the player's height, mirrored like the player, and
    /// stored so a second sweep is not spawned while one exists.
    /// </summary>
    void SwordS10EffectSkill()
    {
        if (RunningSwordEf != null)
        {
            return;
        }

        var s10 = GetSwordActionEffect(10);
        if (s10 == null)
        {
            return;
        }

        s10.transform.position = new Vector3(gameManager.MainCamera.transform.position.x,
            Instance.transform.position.y, 0);
        s10.transform.localScale = this.transform.localScale;
        RunningSwordEf = s10;
    }

    void SwordS20EffectSkill()
    {
        // Created once and parented at the skeleton's origin, so it follows the player. Later
        // casts only call Show.
        if (s20GuardEffect == null)
        {
            var s20 = GetSwordActionEffect(20);
            if (s20 == null)
            {
                return;
            }

            s20.transform.SetParent(this._animation.transform);
            s20.transform.localPosition = Vector3.zero;
            s20GuardEffect = s20.GetComponent<SwordGuardEffect>();
        }

        s20GuardEffect.Show();
    }

    void SwordS21EffectSkill()
    {
        // Placed 4 units ahead on the facing side and given the sword data of the slot that
        // attacked.
        var distance = transform.localScale.x > 0 ? 4f : -4f;
        var s21 = GetSwordActionEffect(21);
        if (s21 == null)
        {
            return;
        }

        s21.transform.position = new Vector3(transform.position.x + distance, transform.position.y, 0);
        s21.transform.localScale = this.transform.localScale;
        var dmgCollider = s21.GetComponent<DamageInfo>();
        if (dmgCollider)
        {
            dmgCollider.SetInfo(_isUsingSwordSlot1 ? sword1Data : sword2Data);
        }
    }

    void SwordS22EffectSkill()
    {
        var s22 = GetSwordActionEffect(22);
        if (s22 == null)
        {
            return;
        }

        // Placed at the player, mirrored like the player, and given the sword data of the slot
        // that attacked.
        s22.transform.position = transform.position;
        s22.transform.localScale = this.transform.localScale;
        var dmgCollider = s22.GetComponent<DamageInfo>();
        if (dmgCollider)
        {
            dmgCollider.SetInfo(_isUsingSwordSlot1 ? sword1Data : sword2Data);
        }
    }

    void SwordS22DashEffect()
    {
        var s22b = GetSwordActionEffect(22, "b");
        if (s22b == null)
        {
            return;
        }

        // Parented to the player 1 unit behind the pivot and 0.37 up, so the trail moves and turns
        // with the dash.
        s22b.transform.SetParent(transform);
        s22b.transform.localPosition = new Vector3(-1f, 0.37f, 0);
        s22b.transform.localScale = Vector3.one;
    }

    public bool IsAttacking()
    {
        return _isAttacking;
    }

    public WeaponInfor GetCharacterSword()
    {
        return _isUsingSwordSlot1 ? sword1Data : sword2Data;
    }

    public bool HasBuffDebuff()
    {
        // True while the S20 guard or S22 second attack animation is playing.
        return _animation.AnimationName == "Action_S20_01" || _animation.AnimationName == "Action_S22_02";
    }
    
    /// <summary>
    /// Records the current target and hands it to an active pet.
    /// </summary>
    public void OnAttacking(Enemy enemy)
    {
        currentEnemyBeAttacked = enemy;
        if(Pet != null && Pet.Active)
            Pet.EBeAttacked = currentEnemyBeAttacked;
    }
    
    /// <summary>
    /// Clears the target only when the event concerns the same enemy, so a different enemy's end
    /// event leaves the current target in place.
    /// </summary>
    public void OnEndAttacking(Enemy enemy)
    {
        if (enemy == currentEnemyBeAttacked)
        {
            currentEnemyBeAttacked = null;
            if (Pet != null)
                Pet.EBeAttacked = null;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (gameManager.gameState != GameState.Playing) return;
        if (_isDead) return;
        if (!_animation) return;

        // Trap contact deals a fixed 20. Enemy weapon contact uses the E17Bullet owner's
        // current-mode damage.
        if (coll.gameObject.CompareTag("Trap") || coll.gameObject.CompareLayer("Trap"))
        {
            TakeDamage(20);
        }
        else if (coll.gameObject.CompareTag("EnemyWeapon"))
        {
            var weapon = coll.gameObject.GetComponent<E17Bullet>();
            if (weapon != null)
            {
                TakeDamage(weapon.Owner.enemyInfo.CurrentMode.Damage);
            }
            else
            {
                Utilities.Log("E17Bullet null");
            }
        }
    }
    
    /// <summary>
    /// Repeats trap damage while contact lasts, each time _isTakingDamage clears, about every 1.1
    /// seconds. Only the tag is checked here, not the layer.
    /// </summary>
    private void OnCollisionStay2D(Collision2D coll)
    {
        if (gameManager.gameState != GameState.Playing) return;
        if (_isDead) return;
        if (!_animation) return;
        if (_isTakingDamage) return;
        if (coll.gameObject.CompareTag("Trap"))
        {
            TakeDamage(20);
        }
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        // Leaving a moving platform while grounded detaches the player from it.
        if (coll.gameObject.CompareTag("MovingGround") && _isGrounded)
        {
            this.transform.parent = null;
        }
    }

    /// <summary>
    /// Finish hides the gate, runs the finish flow and stops the pet attacking. ChangeArea moves to
    /// the linked gate's transform, and AutoTranferArea moves to its position if one is set. Any
    /// other type throws ArgumentOutOfRangeException.
    /// </summary>
    public void GoGate(LevelGate gate)
    {
        if (!gate )
        {
            return;
        }

        switch (gate.Type)
        {
            case GateType.Finish:
                gate.gameObject.SetActive(false);
                ComeInFinishGate();
                if (Pet != null && Instance != null)
                {
                    Pet.AllowAtk = false;
                }
                break;

            case GateType.ChangeArea:
                EnteredDoor = true;
                GoTo(gate.transform, gate._nextGate.transform);
                break;
            case GateType.AutoTranferArea:
                EnteredDoor = true;
                if (gate._nextGate)
                {
                    GoTo(gate._nextGate.transform.position);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The SetInResult latch, shared with GoDie, lets only the first of finishing and dying show a
    /// result.
    /// </summary>
    private void ComeInFinishGate()
    {
        if (GameManager.Instance.GetInResult()) return;
        GameManager.Instance.SetInResult(true);
        if (GameManager.Instance.gameMode == GameMode.Tutorial)
        {
            FinishGateTutorial();
        }
        else if (GameManager.Instance.gameMode == GameMode.MiniMode)
        {
            FinishGateMiniMode();
        }
        else
        {
            FinishGateStoryMode();
        }
    }

    private void FinishGateMiniMode()
    {
        MiniModeType mode = Menu.Instance.MinimodePanel.currentMode;
        // BOSS_RUSH adds to TARGET1_AMOUNT, MATRIX to TARGET2_AMOUNT, and every other mode to
        // TARGET3_AMOUNT.
        var propName = mode == MiniModeType.BOSS_RUSH ? "TARGET1_AMOUNT" :
            mode == MiniModeType.MATRIX ? "TARGET2_AMOUNT" : "TARGET3_AMOUNT";

        PrefData.AddCurrentSeasonAmount(propName, currentCollectValue);
        PrefData.MiniModeClearTimes += 1;
        StartCoroutine(DoEndMiniGame());
    }

    /// <summary>
    /// Order matters: the no-collect check runs before items are cleared, rewards are shown before
    /// the list is cleared, and coins are committed before the counts are zeroed.
    /// </summary>
    private void FinishGateStoryMode()
    {
        gameManager.UpdateMissionData();
        MenuEndGame.Instance.GameWinPanel.UpdateMissions();
        if (collectedDropItems.Count == 0)
        {
            if (ArrayCoinCount.All(i => i <= 0))
            {
                PrefData.StoryNoCollectClearTimes += 1;
            }
        }

        DataManager.instance.OwnedMaterials.AddItems(collectedDropItems, SMScene.Ingame);
        MenuEndGame.Instance.GameWinPanel.UpdateRewards(collectedDropItems, GetIntCoinTotal());
        collectedDropItems.Clear();
        CoinGemSystem.CollectCoins(ArrayCoinCount, gameManager.GetCurrentLevelName());
        ArrayCoinCount = new int[] {0, 0, 0, 0, 0};
        PrefData.StoryClearTimes += 1;
        if (GameStats.instance.playerBeHitTimes <= 0)
        {
            PrefData.StoryNoTakingDamageClearTimes += 1;
        }
        if (GameStats.instance.GetEnemyStat().Count == 0)
        {
            PrefData.StoryNoKillingClearTimes += 1;
        }
        
        StartCoroutine(DoEndGame());
    }

    private void FinishGateTutorial()
    {
        // Leaves the tutorial by going home and moving the tutorial to the mailbox step.
        Global.Instance.SetGameMode(GameMode.Tutorial);
        GameManager.Instance.GoHome(false);
        TutorialControlUI.Instance.UpdateStep(TutorialStep.DirectMailBox);
    }
    public void FinshStoryMap()
    {
        ComeInFinishGate();
    }
    

    /// <summary>
    /// Stats are saved, then the win panel appears after 0.1 seconds.
    /// </summary>
    private IEnumerator DoEndGame()
    {
        GameStats.instance.SaveStats();
        yield return new WaitForSeconds(0.1f);
        MenuEndGame.Instance.ShowGameWinPanel();
    }

    private IEnumerator DoEndMiniGame()
    {
        GameStats.instance.SaveStats();
        yield return new WaitForSeconds(0.1f);
        MenuEndGame.Instance.ShowMiniResultPanel(MiniResultPanel.ShowType.Complete);
    }

    /// <summary>
    /// Returns if the game is over, the player is already dead, or a result is already showing.
    /// Otherwise it claims the result latch, stops the camera following, plays the death animation
    /// and shows game over after 0.8 seconds.
    /// </summary>
    public IEnumerator GoDie()
    {
        if (gameManager.gameState == GameState.GameOver || _isDead) yield break;
        if (gameManager.GetInResult()) yield break;
        gameManager.SetInResult(true);
        _isDead = true;
        Global.Instance.SetGameState(GameState.GameOver);
        PlayDeadSe();
        ProCamera2D.Instance.FollowHorizontal = false;
        ProCamera2D.Instance.FollowVertical = false;
        SetAnimation("Dead_01", false);
        yield return new WaitForSeconds(0.8f);
        gameManager.ShowGameOver();
    }

    /// <summary>
    /// Commits collected materials and coins to the saved data and clears them, so a later commit
    /// does not count them twice.
    /// </summary>
    public void SaveItemsAndCoins()
    {
        if (this.collectedDropItems.Count > 0)
        {
            DataManager.instance.OwnedMaterials.AddItems(this.collectedDropItems, SMScene.Ingame);
            this.collectedDropItems.Clear();
        }
        CoinGemSystem.CollectCoins(ArrayCoinCount, gameManager.GetCurrentLevelName());
        this.ArrayCoinCount = new int[] {0, 0, 0, 0, 0};
    }

    /// <summary>
    /// A chain of tweens linked by OnComplete: 0.3 seconds, then an instant move to 0.3 below the
    /// target, a camera reset, 0.5 seconds more, then the entry transition. The body stays fully
    /// frozen and the UI marked busy until the last step.
    /// </summary>
    void GoTo(Vector3 pos)
    {
        gameManager.IsUIBusy = true;
        _limitPosition = false;
        ProCamera2DTransitionsFX.Instance.TransitionExit();
        Freeze(true);
        transform.DOMoveZ(0, 0.3f, true).OnComplete(() =>
        {
            transform.DOMove(new Vector3(pos.x, pos.y - 0.3f, pos.z), 0f, true).OnComplete(() =>
            {
                ProCamera2D.Instance.Reset(true, false, true);
                transform.DOScaleZ(1f, 0.5f).OnComplete(() =>
                {
                    ProCamera2DTransitionsFX.Instance.TransitionEnter();
                    gameManager.IsUIBusy = false;
                    Freeze(false);
                });
            });
        });
    }

    void GoTo(Transform fromDes, Transform arrivalDes)
    {
        gameManager.IsUIBusy = true;
        _limitPosition = false;
        ProCamera2DTransitionsFX.Instance.TransitionExit();
        Freeze(true);
        transform.DOMoveZ(0, 0.3f, true).OnComplete(() =>
        {
            transform.DOMove(new Vector3(arrivalDes.position.x, arrivalDes.position.y - 0.3f, arrivalDes.position.z),
                0f, true).OnComplete(() =>
            {
                // In the MATRIX mini mode, the grandparent of the arrival point is shown and that
                // of the departure point is hidden.
                if (gameManager.gameMode == GameMode.MiniMode && Menu.Instance.MinimodePanel.currentMode == MiniModeType.MATRIX)
                {
                    arrivalDes.parent.parent.gameObject.SetActive(true);
                    fromDes.parent.parent.gameObject.SetActive(false);
                }
                
                ProCamera2D.Instance.Reset(true, false, true);
                transform.DOScaleZ(1f, 0.5f).OnComplete(() =>
                {
                    ProCamera2DTransitionsFX.Instance.TransitionEnter();
                    gameManager.IsUIBusy = false;
                    Freeze(false);
                });
                // The pet is teleported as soon as the player arrives, before the final 0.5-second
                // step.
                if (Pet != null && Instance != null)
                {
                    Pet.DoTeleport();
                }
            });
        });
    }

    private void DoCollectDropItem(DropItem item)
    {
        // isCollected is set first so repeated trigger-stay calls for the same item do nothing.
        if (item == null || item.isCollected) return;
        item.isCollected = true;
        switch (item.Type)
        {
            case DropItemType.MATERIAL:
                var infor = item._info;
                // Ids are compared as strings. The first pickup of a kind stores the dropped
                // item's own info with Count 1, and later ones increment that entry.
                var material = this.collectedDropItems.Find(d => d.Id.ToString() == infor.Id);
                if (material != null)
                {
                    material.Count++;
                }
                else
                {
                    infor.Count = 1;
                    this.collectedDropItems.Add(infor);
                    if (ItemCollector.instance != null)
                        ItemCollector.instance.AddDropItem(infor);
                }

                PlayPickItemSe();
                break;

            case DropItemType.COIN:
                var coin = item.gameObject.GetComponent<CoinItem>();
                switch (coin.CoinType)
                {
                    case CoinType.BRONZE:
                    case CoinType.SILVER:
                    case CoinType.GOLD:
                        EventDispatcher.Dispatch(EventID.UpdateItem,
                            new object[] {coin.CoinType, 1});
                        break;
                }

                if (coin)
                {
                    ArrayCoinCount[(int) coin.CoinType]++;
                    MenuEndGame.Instance.IngamePanel.CollectUI.SetValue(GetIntCoinTotal());
                }

                PlayPickCoinSe();
                break;
            case DropItemType.HP:

                break;

            case DropItemType.MINIMODE_ITEM:
                currentCollectValue++;
                MenuEndGame.Instance.IngamePanel.CollectUI.SetValue(currentCollectValue);
                PlayPickItemSe();
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        // The item is collected after a 0.2-second tween.
        item.transform.DOScaleZ(1, 0.2f).OnComplete(item.collectMe);
    }

    /// <summary>
    /// Character 7 builds a following bone hierarchy and attaches a fire effect to its "Fire"
    /// child.
    /// </summary>
    void SetupCharacter(int id, GameObject obj = null)
    {
        switch (id)
        {
            case 7:
                obj.AddComponent<SkeletonUtility>().SpawnHierarchy(SkeletonUtilityBone.Mode.Follow);
                var point = obj.transform.Find("Fire").transform;
                Global.Instance.PrefabCache.EffectFire.Spawn(point);
                break;
        }
    }
    
    /// <summary>
    /// Box cast 0.1 down, 0.5 narrower than the collider. The first solid hit decides the result.
    /// Runs before UpdateMovement, so each grounded frame sets IDLING and a held direction sets
    /// RUNNING again in the same Update.
    /// </summary>
    bool CheckPlayerOnGround()
    {
        _hits = Physics2D.BoxCastAll((Vector2) _colliderTranform.position,
            new Vector2(_thisCollider.bounds.size.x - 0.5f, 0.02f), 0f, Vector2.down, 0.1f,
            gameManager._groundMask);
        foreach (var hit in _hits)
        {
            if (hit.collider != null)
            {
                if (hit.collider.isTrigger)
                    continue;
                // Standing on a collider tagged "MovingGround" parents the player to it so the
                // platform carries it. Any other ground detaches it.
                if (hit.collider.tag == "MovingGround")
                {
                    if (this.transform.parent != hit.collider.gameObject)
                    {
                        this.transform.parent = hit.collider.gameObject.transform;
                    }
                }
                else if (this.transform.parent != null)
                {
                    this.transform.parent = null;
                }

                // The jump-down effect appears when the ground is reached from any state other
                // than running or idling.
                if (this.playerState != PlayerActionState.RUNNING &&
                    this.playerState != PlayerActionState.IDLING)
                {
                    showJumpDownEffect();
                }

                playerState = PlayerActionState.IDLING;
                PlayerRigidbody.gravityScale = JumpUpGravity;
                _canJumpOnAir = true;
                return true;
            }
        }

        // No solid ground means the player is detached from any platform.
        this.transform.parent = null;
        return false;
    }

    /// <summary>
    /// A 0.8-unit ray from 0.3 above the pivot in the facing direction. Any non-trigger ground hit
    /// counts as a wall. Without a GameManager it reports a wall.
    /// </summary>
    bool CheckPlayerFaceWall()
    {
        if (!gameManager)
        {
            return true;
        }
        _hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y + 0.3f), transform.localScale.x > 0 ? Vector2.right : Vector2.left, 0.8f,
            gameManager._groundMask);
        return _hits.Any(hit => !hit.collider.isTrigger);
    }

    bool CheckPlayerLanding()
    {
        _hits = Physics2D.BoxCastAll((Vector2) _colliderTranform.position, new Vector2(_boundsize.x - 0.2f, 0.1f), 0f,
            Vector2.down, 0.1f, gameManager._groundMask);
        // When there are no hits, or every hit is a trigger, All is true and the result is false.
        if (_hits.Where(t => t.collider != null).All(t => t.collider.isTrigger))
        {
            return false;
        }

        PlayerLanding();
        return true;
    }

    /// <summary>
    /// A box cast with zero direction over 0.01 acts as an overlap test around the collider, raised
    /// 1 unit and 0.5 shorter. Only the first hit is handled. It returns true only for weapon and
    /// bullet hits, false for enemy and boss contact even when damage was applied.
    /// </summary>
    private bool CheckDamageFromEnemy()
    {
        if (IsImortal || gameManager.gameState != GameState.Playing || _isTakingDamage) return false;
        _hit = Physics2D.BoxCast(
            new Vector3(_colliderTranform.position.x, _colliderTranform.position.y + 1f, _colliderTranform.position.z),
            new Vector3(_thisCollider.bounds.size.x, _thisCollider.bounds.size.y - 0.5f, 1), 0f, new Vector2(0, 0),
            0.01f, gameManager._enemyDamageMask);
        if (_hit.collider == null) return false;
        if (!_hit.collider.isTrigger)
        {
            // Solid colliders are classified by their parent's tag.
            switch (_hit.collider.transform.parent.tag)
            {
                case "Enemy":
                    var current = _hit.collider.transform.parent.gameObject.GetComponent<Enemy>();
                    if (current.OpenColliderDamage && !current.IsDead())
                    {
                        TakeDamage(current);
                    }

                    break;
                case "Boss":
                    var currentBoss = _hit.collider.transform.parent.gameObject.GetComponent<Boss>();
                    if (currentBoss)
                    {
                        if (currentBoss.State != BossState.DEAD)
                        {
                            TakeDamage(currentBoss);
                        }
                    }
                    else
                    {
                        var crutch = _hit.collider.transform.parent.gameObject.GetComponent<Boss>();
                        TakeDamage(crutch);
                    }

                    break;
                case "EnemyWeapon":
                    var enemyWeapon = _hit.collider.GetComponent<EnemyWeaponDamage>();
                    if (enemyWeapon != null)
                    {
                        TakeDamage(enemyWeapon.Damage);
                    }
                    else
                    {
                        Utilities.Log("EnemyWeaponDamage null");
                    }

                    return true;
                case "EnemyBullet":
                    var bullet = _hit.collider.GetComponent<Bullet>();
                    if (bullet != null)
                    {
                        if (bullet.ownerBoss != null)
                        {
                            TakeDamage(bullet.ownerBoss.info.CurrentMode.BossDamage);
                        }
                        else if (bullet.ownerEnemy != null)
                        {
                            TakeDamage(bullet.ownerEnemy.enemyInfo.CurrentMode.Damage);
                        }
                    }
                    else
                    {
                        var e15_x = _hit.collider.transform.parent.GetComponent<E1XBall>();
                        if (!e15_x) return false;
                        TakeDamage(e15_x.Boss.enemyInfo.CurrentMode.Damage);
                    }

                    return true;
            }
        }
        else
        {
            // Trigger colliders on the EnemyBullet layer deal their damage and notify the bullet
            // of the impact. Other triggers are classified by their own tag.
            if (_hit.collider.transform.gameObject.layer == LayerMask.NameToLayer("EnemyBullet"))
            {
                if (_hit.collider.transform.gameObject.tag == "E15" ||
                    _hit.collider.transform.gameObject.tag == "EnemyWeapon")
                {
                    var enemyWeapon = _hit.collider.transform.GetComponent<EnemyWeaponDamage>();
                    TakeDamage(enemyWeapon.Damage);
                }
                else
                {
                    // The Bullet component is looked for on the parent first, then on the
                    // collider's own object.
                    var bullet = _hit.collider.transform.parent.GetComponent<Bullet>();
                    if (bullet == null)
                    {
                        bullet = _hit.collider.transform.GetComponent<Bullet>();
                    }
                    if (bullet.ownerEnemy != null)
                    {
                        TakeDamage(bullet.ownerEnemy);
                    }
                    else
                    {
                        TakeDamage(bullet.ownerBoss);
                    }

                    bullet.InpactOnPlayer();
                }
            }
            else
            {
                switch (_hit.collider.transform.gameObject.tag)
                {
                    case "Enemy":
                        var current = _hit.collider.GetComponent<BoundingBoxInfo>();
                        if (current != null && current.rootParent != null)
                        {
                            if (current.rootParent.OpenColliderDamage && !current.rootParent.IsDead())
                            {
                                TakeDamage(current.rootParent);
                            }

                            Utilities.Log("info " + current.name + "", gameObject);
                        }

                        break;
                    case "Boss":
                        var currentBoss = _hit.collider.GetComponent<BoundingBoxInfo>();
                        if (currentBoss != null && currentBoss.bossInfo != null)
                        {
                            if (currentBoss.bossInfo && !currentBoss.bossInfo.IsDead)
                            {
                                TakeDamage(currentBoss.bossInfo);
                            }

                            Utilities.Log("info " + currentBoss.name + "", gameObject);
                        }

                        break;
                    case "EnemyWeapon":
                        var enemyWeapon = _hit.collider.GetComponent<EnemyWeaponDamage>();
                        if (enemyWeapon != null)
                        {
                            TakeDamage(enemyWeapon.Damage);
                        }
                        else
                        {
                            Utilities.Log("EnemyWeaponDamage null");
                        }

                        return true;
                }
            }
        }

        return false;
    }

    public virtual void OnTriggerEnter2D(Collider2D coll)
    {
        // Nothing here runs while taking damage, including story checkpoints, gates and pickups.
        if (gameManager.gameState != GameState.Playing || _isDead) return;
        
        if (!_animation) return;
        if (_isTakingDamage) return;
        
        OnTriggerEnterCheckStory(coll.transform);
        if (coll.gameObject.CompareLayer("Gate"))
        {
            LevelGate portal = coll.gameObject.GetComponent<LevelGate>();
            if (portal == null)
            {
                return;
            }

            // Only Finish and AutoTranferArea gates fire on contact. ChangeArea gates go through
            // GoGate from elsewhere.
            if (portal.Type == GateType.Finish || portal.Type == GateType.AutoTranferArea)
            {
                GoGate(portal);
            }
        }
        else
        {
            // While immune, HP items and every damage source in this branch are ignored.
            if (IsImortal) return;
            if (coll.gameObject.CompareLayer("EnemyWeapon"))
            {
                var weapon = coll.gameObject.GetComponent<EnemyWeaponDamage>();
                if (weapon != null)
                {
                    TakeDamage(weapon.Damage);
                }
                else
                {
                    Utilities.Log("EnemyWeaponDamage null");
                }
            }
            else
            {
                switch (coll.gameObject.tag)
                {
                    case "HPItem":
                        var hp = coll.gameObject.GetComponent<HPItem>();
                        if (hp)
                        {
                            DoHealHP(hp.HP);   
                        }
                        hp.collectMe();
                        break;
                    case "MAX_HP_ITEM":
                        coll.gameObject.GetComponent<HPItem>().collectMe();
                        break;
                    case "Boss":
                        Boss boss = coll.transform.parent.GetComponent<Boss>();
                        if (boss && boss.State != BossState.DEAD)
                        {
                            TakeDamage(boss);
                        }

                        break;
                    case "BossWeapon":
                        BossCrutch crutch = coll.transform.parent.gameObject.GetComponent<BossCrutch>();
                        if (crutch.owner.State != BossState.DEAD)
                        {
                            TakeDamage(crutch.owner);
                        }

                        break;
                    case "BossAreaSkill":
                        BoundingBoxInfo info = coll.GetComponent<BoundingBoxInfo>();
                        if (info)
                        {
                            TakeDamage(info.bossInfo);
                        }

                        break;
                    case "EnemyWeapon":
                        var enemyWeapon = coll.gameObject.GetComponent<E17Bullet>();
                        if (enemyWeapon != null)
                        {
                            TakeDamage(enemyWeapon.Owner.enemyInfo.CurrentMode.Damage);
                        }
                        else
                        {
                            Utilities.Log("E17Bullet null");
                        }

                        break;
                }
            }
        }
    }
    
    public virtual void OnTriggerExit2D(Collider2D coll)
    {
       OnTriggerExitCheckStory(coll.transform);
    }

    /// <summary>
    /// Pickups happen on stay rather than enter, so an item that lands inside the trigger is taken
    /// once it stops falling.
    /// </summary>
    public virtual void OnTriggerStay2D(Collider2D coll)
    {
        if (gameManager.gameState != GameState.Playing) return;
        if (_isDead) return;
        if (!_animation) return;
        if (coll.gameObject.CompareLayer("DropItem"))
        {
            if (coll.gameObject.CompareTag("MaterialItem") ||
                coll.gameObject.CompareTag("Coin"))
            {
                var currentITem = coll.GetComponent<DropItem>();
                if (currentITem != null && !currentITem.isCollected && !currentITem.isFalling)
                {
                    DoCollectDropItem(currentITem);
                }
            }
            else if (coll.gameObject.CompareTag("BanhItem"))
            {
                var currentITem = coll.GetComponent<DropItem>();
                if (currentITem != null && !currentITem.isCollected && !currentITem.isFalling)
                {
                    DoCollectDropItem(currentITem);
                }
            }
        }
        else if (coll.gameObject.CompareLayer("Trap") || coll.gameObject.CompareTag("Trap"))
        {
            // Trap-layer or trap-tagged objects hurt only when they are also tagged "DamageTrap"
            // and carry a DamageTrap component.
            if (!coll.gameObject.CompareTag("DamageTrap")) return;
            if (_isTakingDamage) return;
            var dmgTrap = coll.gameObject.GetComponent<DamageTrap>();
            if (dmgTrap == null) return;
            TakeDamage(dmgTrap);
        }
    }

    /// <summary>
    /// Each tap advances one '#' segment, then the next talk. With talks ["a#b", "c"], taps show
    /// "b" and then "c", one tap ends the last talk without new text, and one more hides the panel.
    /// The map finishes only after the map's last dialog.
    /// </summary>
    private void CheckTabSCreenWhenInConversation()
    {
        if (!isInConversation || !Input.GetMouseButtonDown(0) || talks == null) return;

        indexLine++;
        var talkCount = talks.Talks.Count;
        if (indexTalk == talkCount)
        {
            bossAppear.Hide();
            if (indexDialog == DataManager.instance.ConversationStory.Conversations[indexMap].Contents.Count - 1)
            {
                Time.timeScale = 1;
                SetImmortal(false);
                FinshStoryMap();
            }

            talks = null;
            return;
        }

        if (indexLine == talks.Talks[indexTalk].Split('#').Length)
        {
            indexTalk++;
            // Time scale and immunity return after each talk, so later talks in the same dialog
            // play while the game is running.
            Time.timeScale = 1;
            SetImmortal(false);
            indexLine = 0;
            if (indexTalk > talks.Talks.Count - 1) return;
        }

        NextDialog(indexDialog, indexTalk, indexLine, imgCharacter, imgBoss, isCharFirstTalk);
    }
    
    /// <summary>
    /// The checkpoint's name is its 1-based dialog number: "3" opens dialog index 2, and a
    /// non-numeric name throws FormatException. The map index is the clicked zone minus 1. The game
    /// is paused and the player made immune until the talk ends.
    /// </summary>
    void OnTriggerEnterCheckStory(Transform other)
    {
        if (other.CompareTag("CheckPointStory") && other.name != pastConverLabel)
        {
            isInConversation = true;
            SetImmortal(true);
            Time.timeScale = 0;
            indexMap = (int)Global.Instance.zoneClicked - 1;
            indexDialog = int.Parse(other.name) - 1;
            indexTalk = 0;
            indexLine = 0;
            imgCharacter = DataManager.instance.CharacterData.GetCharacter(PrefData.CurrentCharacter).ListSkin[0]
                .ImageName;
            var charac = DataManager.instance.ConversationStory.Conversations[indexMap];
            // The other speaker is whichever of Character1 and Character2 is not "Character".
            imgBoss = charac.Character1 == "Character" ? charac.Character2 : charac.Character1;
            isCharFirstTalk = charac.Character1 == "Character";
            
            NextDialog(indexDialog, indexTalk, indexLine, imgCharacter, imgBoss, isCharFirstTalk);
            // The renamed checkpoint no longer matches, so the dialog cannot start twice.
            other.name = pastConverLabel;
        }
    }
    
    void OnTriggerExitCheckStory(Transform other)
    {
        if (other.CompareTag("CheckPointStory"))
        {
            isInConversation = true;
        }
    }

    /// <summary>
    /// Loads the dialog and shows one line. A dialog with a single talk shows no boss image. The
    /// last argument is true for talks 0, 2 and so on when the character speaks first, and for
    /// talks 1, 3 and so on otherwise.
    /// </summary>
    private void NextDialog(int indexDialog, int indexTalk, int indexLine, string imgCharacter, string imgBoss, bool isCharFirstTalk)
    {
        Debug.Log("Is Char first talk " + isCharFirstTalk);
        Debug.LogFormat("ImgCharacter {0} ImgBoss {1}", imgCharacter, imgBoss);
        talks = DataManager.instance.ConversationStory.Conversations[indexMap].Contents[indexDialog];
        imgBoss = talks.Talks.Count == 1 ? string.Empty : imgBoss;
        if (bossAppear == null)
        {
            bossAppear = GameManager.Instance.SpawnBossCanvas();
        }

        bossAppear.isBoss = false;
        var lines = talks.Talks[indexTalk].Split('#');
        bossAppear.SetUpDialog(imgCharacter, imgBoss, lines[indexLine], (indexTalk + (isCharFirstTalk ? 1 : 0)) % 2 == 1);
    }

    public class RiseUpCount
    {
        public int count;
    }
}
