/*
 * A pet that follows the player, attacks nearby enemies once its level reaches 4, and plays its
 * Spine animations through the State property. OnEnable loads the selected pet's data and creates
 * its skin prefab as a child. Update calls ProgressAttack, which picks a target and calls DoAttack
 * while canAtk is set. Kind 1 runs a dash-and-return coroutine. Kind 2 enters the attack state and
 * fires a bullet when the Spine "Attack" event arrives. canAtk is set back to true after an
 * AttackRate delay.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using DG.Tweening;

[RequireComponent(typeof(SmoothFollow))]
public class PetBase : MonoBehaviour
{
	Transform mytrans;
	SmoothFollow smoothFollow;
	SkeletonAnimation petAnim;
	[SerializeField]
	protected PetInfor petInfor;

	const string Idle_01 = "Idle_01";
	const string Move_01 = "Move_01";
	const string Attack_01 = "Attack_01";
	const string Jump_01 = "Jump_01";
	const string Attack_Event = "Attack";

	//Allow atk
	public bool AllowAtk = false;
	public bool Active {
		get {
			return gameObject.activeInHierarchy;
		}
	}

	public enum StateAnim
	{
		MLeft,
		MRight,
		Idle,
		Jump,
		AttackGen2,
		AttackGen3
	}

	[Header("Target")]
	public Transform Player;

	[Header("Move")]
	Vector2 diffFollow;

	float moveGen2Time = 0.867f;

	[SerializeField]
	[Header("Attack2")]
	GameObject bulletPet2;

	[SerializeField]
	GameObject bulletPet;

	[SerializeField]
	ParticleSystem ExploseBullet2;

	[SerializeField]
	ParticleSystem ExploseBullet;

	[SerializeField]
	bool atkAnimation1;

	[SerializeField]
	bool atkAnimation2;

	[SerializeField]
	bool canAtk;

	[SerializeField]
	Transform eBeFound;

	public Enemy EBeAttacked;

	/// <summary>
	/// While either attack flag is set, every assignment is ignored. Attack states set their own
	/// flag, so code that ends an attack must clear the flag before assigning Idle.
	/// </summary>
	public PetBase.StateAnim State {
		get {
			return state;
		}
		set {
			if (!(atkAnimation1 || atkAnimation2)) {
				if (value == PetBase.StateAnim.AttackGen2) {
					atkAnimation1 = true;
					state = value;
					OnAttackAnimation ();
				} else if (value == PetBase.StateAnim.AttackGen3) {
					atkAnimation2 = true;
					state = value;
					OnAttackAnimation ();
				} else {
					state = value;
					if (state == PetBase.StateAnim.MRight) {
						DoFlipRight (false);
					} else if (state == PetBase.StateAnim.MLeft) {
						DoFlipLeft (false);
					} else if (state == PetBase.StateAnim.Idle) {
						OnIdleAnimation ();
					} else if (state == PetBase.StateAnim.Jump) {
						OnJumpAnimation ();
					}
				}
			}
		}
	}
	//Pet 3 attack
	Transform firepos;
	[SerializeField]
	PetBase.StateAnim state = PetBase.StateAnim.Jump;
	Transform targetAttack2;

	/// <summary>
	/// Starts the pet at the player's position. When SmoothFollow reports that following has
	/// finished, the pet returns to Idle.
	/// </summary>
	void Awake ()
	{
		mytrans = transform;
		mytrans.position = PlayerController.Instance.transform.position;
		smoothFollow = GetComponent<SmoothFollow> ();
		smoothFollow.Target = Player;
		smoothFollow.OnFinishFollow = () => {
			if(State != StateAnim.Idle)
			{
				State = StateAnim.Idle;
			}
		};
	}

	void OnEnable ()
	{
		UpdateData ();
	}

	void InitVariable ()
	{
		AllowAtk = false;
		canAtk = true;
		atkAnimation1 = false;
		atkAnimation2 = false;
		diffFollow = new Vector2 (0, 3f);
	}

	/// <summary>
	/// Pet ID 0 destroys this object. A missing prefab only deactivates it. firepos, the spawn
	/// point used by AttackBullet, is the first grandchild under the first child, if one exists.
	/// </summary>
	void UpdateData ()
	{
		if (PrefData.CurrentPetID == 0) {
			Destroy (gameObject);
			return;
		}
		InitVariable ();
		mytrans.ClearChilds ();
		int petIDSelected = PrefData.CurrentPetID;
		//show pet 
		petInfor = DataManager.instance.GetPetInfor (petIDSelected);
		int skinID = petInfor.MaxSkinReach.ID;
		GameObject petPrefab = Global.Instance.PrefabCache.GetPetIngame (petIDSelected, skinID);
		if (petPrefab == null) {
			gameObject.SetActive (false);
			return;
		}
		petAnim = (Instantiate (petPrefab, transform) as GameObject).GetComponent<SkeletonAnimation> ();
		petAnim.gameObject.layer = 10;
		petAnim.GetComponent<MeshRenderer> ().sortingLayerName = "Character";
		petAnim.GetComponent<MeshRenderer> ().sortingOrder = 2;
		petAnim.SetAnimation (Idle_01, 1f, true);
		petAnim.transform.localPosition = new Vector2 (0, -0.5f);
		petAnim.transform.localScale = Vector2.one;

		//init spot
		if (mytrans.GetChild (0).childCount > 0) {
			firepos = mytrans.GetChild (0).GetChild (0);
		}
			
		petAnim.state.Event += HandlePetGen3Event;
	}

	/// <summary>
	/// Only "Attack" events fire a shot, and only for pets whose attack kind is 2.
	/// </summary>
	void HandlePetGen3Event (TrackEntry entry, Spine.Event e)
	{
		switch (e.Data.Name) {
		case Attack_Event:
			if (petInfor != null && petInfor.GetKindAttack == 2) {
				AttackPetGen3 ();
			}
			break;
		}
	}

	/// <summary>
	/// With no target, the attack ends and attacking is enabled again. Pet 3 plays its PowEf
	/// particles, then after 1 s (ignoring time scale) faces the target again and fires. Other pets
	/// fire at once.
	/// </summary>
	void AttackPetGen3 ()
	{
		if(targetAttack2 == null)
		{
			SetStateEndAttack ();
			canAtk = true;
			return;
		}
		bool isRight = targetAttack2.transform.position.x > mytrans.position.x;
		if (isRight) {
			DoFlipRight (true);
		} else {
			DoFlipLeft (true);
		}
		if (petInfor.ID == 3) {
			ParticleSystem powEf = mytrans.GetChild (0).Find ("PowEf").GetComponent<ParticleSystem> ();
			if (powEf == null) {
				return;
			}
			powEf.Play (true);
			DOVirtual.DelayedCall (1f, () => {
				if(targetAttack2 != null)
				{
					isRight = targetAttack2.transform.position.x > mytrans.position.x;
					if (isRight) {
						DoFlipRight (true);
					} else {
						DoFlipLeft (true);
					}
					AttackBullet (targetAttack2, SetStateEndAttack);
				}
				else
				{
					canAtk = true;
					SetStateEndAttack ();
				}
			}, true);
			} else {
				AttackBullet (targetAttack2, SetStateEndAttack);
			}
	}

	/// <summary>
	/// atkAnimation2 must be cleared first, or the State setter would ignore the Idle assignment.
	/// </summary>
	void SetStateEndAttack ()
	{
		atkAnimation2 = false;
		targetAttack2 = null;
		eBeFound = null;
		State = StateAnim.Idle;
	}

	protected virtual void Update ()
	{
		ProgressAttack ();
	}

	void OnMoveAnimation ()
	{
		if (petAnim.AnimationName != Move_01) {
			petAnim.SetAnimation (Move_01, 1f, true);
		}
	}

	void OnIdleAnimation ()
	{
		if (petAnim.AnimationName != Idle_01) {
			petAnim.SetAnimation (Idle_01, 1f, true);
		}
	}

	void OnAttackAnimation ()
	{
		if (petAnim.AnimationName != Attack_01) {
			petAnim.SetAnimation (Attack_01, 1f, false);
		}
	}

	void OnJumpAnimation ()
	{
		if (petAnim.AnimationName != Jump_01) {
			petAnim.SetAnimation (Jump_01, 1f, false);
		}
	}

	/// <summary>
	/// Flips by the sign of localScale.x and keeps its size. Passing true leaves the current
	/// animation playing.
	/// </summary>
	void DoFlipRight (bool ignoreAni)
	{
		if (!ignoreAni) {
			OnMoveAnimation ();
		}
		mytrans.localScale = new Vector3 (Mathf.Abs (mytrans.localScale.x), mytrans.localScale.y, mytrans.localScale.z);
	}

	void DoFlipLeft (bool ignoreAni)
	{
		if (!ignoreAni) {
			OnMoveAnimation ();
		}
		mytrans.localScale = new Vector3 (-Mathf.Abs (mytrans.localScale.x), mytrans.localScale.y, mytrans.localScale.z);
	}

	/// <summary>
	/// Returns the index of the nearest collider at or below the pet, or -1 if all are above.
	/// Caller must pass a non-empty array; only entries at or below the pet set the minimum.
	/// </summary>
	int FindENearest (Collider2D[] enemies)
	{
		int count = -1;
		float minDis = float.MaxValue;
		for (int i = 0; i < enemies.Length; i++) {
			Transform trans = enemies [i].transform;
			float dis = (trans.position - mytrans.position).magnitude;
			// Because the test is <=, a tie in distance goes to the later index.
			if (dis <= minDis) {
				if (trans.position.y - mytrans.position.y <= 0) {
					minDis = dis;
					count = i;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Does nothing until attacking is allowed, the player is active, and the pet is level 4 or
	/// higher.
	/// </summary>
	void ProgressAttack ()
	{
		if (!AllowAtk) {
			return;
		}
		if (Player == null) {
			return;
		}
		if (!Player.gameObject.activeInHierarchy) {
			return;
		}
		if (petInfor == null) {
			return;
		}
		if (petInfor.currentLevel < 4) {
			return;
		}
		if (canAtk) {
				if (EBeAttacked != null) {
					// A preset target is used only if it is at or below the pet's height.
					// Otherwise it is dropped and an overlap scan of the Enemy and Boss layers
					// within AttackRange picks the nearest collider.
					if (EBeAttacked.transform.position.y - mytrans.position.y <= 0) {
						canAtk = false;
						DoAttack (EBeAttacked.transform);
					} else {
						EBeAttacked = null;
						Collider2D[] enemies = Physics2D.OverlapCircleAll (mytrans.position, petInfor.CurrentLevelInfor.AttackRange,
							                       (1 << LayerMask.NameToLayer ("Enemy") | 1 << LayerMask.NameToLayer ("Boss")));
						if (enemies.Length == 0) {
							return;
						}
						int index = FindENearest (enemies);
						if (index != -1) {
							eBeFound = enemies [index].transform;
							canAtk = false;
							DoAttack (eBeFound);
						}
					}
				} else {
					EBeAttacked = null;
					Collider2D[] enemies = Physics2D.OverlapCircleAll (mytrans.position, petInfor.CurrentLevelInfor.AttackRange,
						                       (1 << LayerMask.NameToLayer ("Enemy") | 1 << LayerMask.NameToLayer ("Boss")));
					if (enemies.Length == 0) {
						return;
					}
					int index = FindENearest (enemies);
					if (index != -1) {
						eBeFound = enemies [index].transform;
						canAtk = false;
						DoAttack (eBeFound);
					}
				}
		} 
		// This runs every frame that gets past the guards, even while an attack is in progress.
		ClearTargetIfOutRange ();
	}

	void DoAttack (Transform eBeAttack)
	{
		if (eBeAttack == null) {
			return;
		}
		// The two checks are independent, so a keypad press can start both attack kinds in the
		// same call.
		if ((petInfor.GetKindAttack == 1 && !atkAnimation1) || Input.GetKeyDown (KeyCode.Keypad1)) {
			Attack1 (Player, eBeAttack);
		}
		if (petInfor.GetKindAttack == 2 || Input.GetKeyDown (KeyCode.Keypad2)) {
			Attack2 (eBeAttack);
		}
	}

	void ClearTargetIfOutRange ()
	{
		if (eBeFound != null) {
			if (Vector2.Distance (mytrans.position, eBeFound.position) > petInfor.CurrentLevelInfor.AttackRange) {
				eBeFound = null;
			}
		}
		if (EBeAttacked != null) {
			if (Vector2.Distance (mytrans.position, EBeAttacked.transform.position) > petInfor.CurrentLevelInfor.AttackRange) {
				EBeAttacked = null;
			}
		}
	}

	protected void MoveToTarget (Transform target, bool isFollow, float dur, Action onComplete)
	{
		StartCoroutine (moveToTarget (target, isFollow, dur, onComplete));
	}

	/// <summary>
	/// Moves from the cached start position toward the target over dur seconds. The destination is
	/// recomputed every frame so the pet tracks a moving target: in follow mode it is the target
	/// plus diffFollow (0, 3), otherwise the target plus (-0.5, 1). If the target is destroyed, the
	/// coroutine stops and onComplete never runs.
	/// </summary>
	IEnumerator moveToTarget (Transform target, bool isFollow, float dur, Action onComplete)
	{
		bool isRight = target.transform.position.x > mytrans.position.x;
		if (isRight) {
			DoFlipRight (true);
		} else {
			DoFlipLeft (true);
		}
		Vector2 posCached = (Vector2)transform.position;
		float timeRun = 0;
		//while
		while (timeRun <= dur) {
			if (target == null) {
				yield break;
			}		
			Vector2 vec = (isFollow ? (Vector2)target.position + diffFollow : new Vector2 (target.position.x - 0.5f, target.position.y + 1f));
			transform.position = Vector2.Lerp (posCached, vec, timeRun / dur);
			timeRun += Time.deltaTime;
			yield return null;
		}
		if (target != null && isFollow) {
			transform.position = (Vector2)target.position + diffFollow;
		}
		if (onComplete != null) {
			onComplete.Invoke ();
		}
	}
		
	protected void Attack1 (Transform targetFollow, Transform target)
	{
		StopCoroutine (attack1 (targetFollow, target));
		StartCoroutine (attack1 (targetFollow, target));
	}

	/// <summary>
	/// Timeline: a 0.767 s dash that deals damage on arrival, return to the player starting at
	/// 0.867 s, then facing the player's direction at 1.734 s, then an AttackRate wait before
	/// canAtk is set again.
	/// </summary>
	IEnumerator attack1 (Transform targetFollow, Transform target)
	{
		State = StateAnim.AttackGen2;
		MoveToTarget (target, false, moveGen2Time - 0.1f, () => {
			// The flag is cleared so the Idle assignment is accepted, then set again to block
			// state changes until the coroutine clears it.
			atkAnimation1 = false;
			State = StateAnim.Idle;
			atkAnimation1 = true;
			TakeDamage (target);
		});
		yield return Yielder.Get (moveGen2Time);
		atkAnimation1 = false;
		eBeFound = null;
		State = StateAnim.Idle;
		MoveToTarget (targetFollow, true, moveGen2Time, () => {
		});
		yield return Yielder.Get (moveGen2Time);
		// Only an exact scale of 1 or -1 changes the pet's facing. Any other value leaves it as it
		// is.
		if (Player.localScale.x == 1) {
			DoFlipRight (true);
		} else if (Player.localScale.x == -1) {
			DoFlipLeft (true);
		}
		yield return Yielder.Get (petInfor.CurrentLevelInfor.AttackRate);
		canAtk = true;
	}

	/// <summary>
	/// Firing is deferred: the Attack_01 animation's "Attack" event calls AttackPetGen3 with this
	/// stored target.
	/// </summary>
	protected void Attack2 (Transform target)
	{
		targetAttack2 = target;
		State = StateAnim.AttackGen3;
	}

	/// <summary>
	/// Flight time is 0.05 s per unit of distance, so 10 units gives 0.5 s. onFinish runs right
	/// after spawning, not on impact. canAtk returns after AttackRate plus a third of Attack_01's
	/// length, e.g. 1 + 0.9/3 = 1.3 s.
	/// </summary>
	void AttackBullet (Transform target, Action onFinish)
	{
		var bulletObj = (petInfor.ID == 2 ? bulletPet2.Spawn (null, firepos.position) : bulletPet.Spawn (null, firepos.position));
		var bullet = bulletObj.GetComponent<Bullet2Pet> ();
		float time = Vector2.Distance (mytrans.position, target.position) * 0.05f;
		bullet.SetupData (target.transform, true, time, () => {
			TakeDamage (target);
			Transform explose = (petInfor.ID == 2 ? ExploseBullet2.Spawn (target.position) : ExploseBullet.Spawn (target.position)).transform;
			explose.localScale = Vector3.one * 0.8f;
			DOVirtual.DelayedCall(0.5f,()=>{
				explose.Recycle ();
			},true);
		});
		if (onFinish != null) {
			onFinish.Invoke ();
		}
		DOVirtual.DelayedCall (time, () => {
			if (Player.localScale.x == 1) {
				DoFlipRight (true);
			} else if (Player.localScale.x == -1) {
				DoFlipLeft (true);
			}
		}, true);
		float durAni = petAnim.skeleton.Data.Animations.Find (x => {
			return x.name == Attack_01;
		}).duration;
		DOVirtual.DelayedCall (petInfor.CurrentLevelInfor.AttackRate + durAni / 3, () => {
			canAtk = true;
		}, true);
	}
	
	public void DoTeleport ()
	{
		mytrans.position = (Vector2)Player.position + diffFollow;
	}

	/// <summary>
	/// Damages an Enemy found on the target or its parents, or else a Boss. It stops tracking
	/// eBeFound once that one's HP percent reaches 0 or below.
	/// </summary>
	void TakeDamage (Transform target)
	{
		if (target == null) {
			return;
		}
		Enemy enemy = target.GetComponentInParent<Enemy> ();
		if (enemy != null) {
			enemy.TakeDamage (petInfor.CurrentLevelInfor.Dmg);
			if (enemy.GetHPPercent () <= 0) {
				eBeFound = null;
			}
		} else {
			Boss boss = target.GetComponentInParent<Boss> ();
			if (boss != null) {
				boss.TakeDamage (petInfor.CurrentLevelInfor.Dmg);
				if (boss.GetHPPercent <= 0) {
					eBeFound = null;
				}
			}
		}
	}
}
