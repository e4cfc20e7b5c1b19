/*
 * Keeps editor-assigned prefab and material references in one ScriptableObject asset and resolves
 * character and pet prefabs by object names built from an ID and a skin number. When no name
 * matches, the getters log an error and fall back to the first element of their array. The Update
 * helpers clear a container before spawning into it, while the Spawn helpers add beside existing
 * children. InitPoolPrefab sets up pools for the UI character and pet prefabs, and SplashScene
 * calls it during loading.
 */
using System;
using DG.Tweening;
using Sydelio;
using Sydelio.Common;
using UnityEngine;

[CreateAssetMenu(fileName = "PrefabCache", menuName = "GameCache/PrefabCache")]
public class PrefabCache : ScriptableObject
{
	[Header("================= UI Menu ================")]
	[Header("UI Canvas/Panel Prefabs")]
	public GameObject GiftCodeRewardPopup;

	public GameObject OpenChestPopup;

	public GameObject CanvasIntro;

	public GameObject DebugLogPanel;

	[Header("UI Popup Prefabs")]
	public GameObject NotificationText;

	public GameObject NewsPopup;

	public GameObject ChestInfoPopup;

	public GameObject AddingMaterialPopup;

	[Header("Character Skin Prefabs")]
	[Space(10f)]
	[Header("================= Ingame ================")]
	public GameObject Character;

	public GameObject[] CharacterUI;

	public GameObject[] CharacterIngame;

	public GameObject[] CharacterSkinsEF;

	[Header("Pet Skin Prefabs")]
	public GameObject[] PetInGame;

	public GameObject[] PetUI;

	[Header("Player Effect Prefabs")]
	public GameObject PlayerMaxHP;

	public GameObject EffectFire;

	public GameObject PlayerDamageTextEffect;

	public GameObject PlayerHealTextEffect;

	public GameObject PlayerJumpDownEffect;

	public GameObject PlayerJumpUpEffect;

	public GameObject PlayerRunEffect;

	[Header("Enemies Prefabs")]
	public GameObject EnemySpawner;

	public GameObject EnemySeed;

	public GameObject[] Enemies;

	public GameObject[] Bosses;

	[Header("Enemy Weapon Prefabs")]
	public GameObject EnemyBullet;

	public GameObject Enemy32Bullet;

	[Header("Enemy Effect Prefabs")]
	public GameObject S18EnemyEffect;

	public GameObject EnemyDamageTextEffect;

	public GameObject EnemyDamageCritTextEffect;

	public GameObject EnemyDamagePassiveTextEffect;

	[Header("Item InGame")]
	public GameObject[] Backgrounds;

	[Header("Chest Prefabs")]
	public GameObject WoodChest;

	public GameObject IronChest;

	public GameObject GoldChest;

	public GameObject Grass;

	public GameObject GrassPlaform;

	public GameObject AutoHideCloudPlaform;

	public GameObject MoveableCloudPlaform;

	public GameObject[] Golds;

	public GameObject[] Chests;

	public GameObject[] Barrels;

	public GameObject[] Gates;

	public GameObject ItemFinishGate;

	public GameObject ChangeAreaGate;

	[Header("Material")]
	public Material FontClashRegularBlueType;

	public Material FontClashRegularBlueTypeOff;

	[Space(10f)]
	[Header("================= Mode Prefabs ================")]
	[Header("Minimode Prefabs")]
	public GameObject HowToPlayPopupMiniModeCuisine;

	public GameObject HowToPlayPopupMiniModeFrosty;

	public GameObject HowToPlayPopupMiniModeSky;

	public GameObject MinimodeTarget1;

	public GameObject MinimodeTarget2;

	public GameObject MinimodeTarget3;

	[Header("Buff-Debuff Prefabs")]
	public GameObject IceDebuff;

	public GameObject BurnDebuff;

	public GameObject BleedingDebuff;

	[Header("Effect")]
	public GameObject CraftParticle;

	[Header("Material")]
	public Material GrayMaterial;

	/// <summary>
	/// Calls CreatePool(4) on each CharacterUI prefab and CreatePool(1) on each PetUI prefab. A
	/// null slot in either array throws here.
	/// </summary>
	public void InitPoolPrefab()
	{
		for (int i = 0; i < CharacterUI.Length; i++)
		{
			CharacterUI[i].CreatePool(4);
		}
		for (int j = 0; j < PetUI.Length; j++)
		{
			PetUI[j].CreatePool(1);
		}
	}

	/// <summary>
	/// Matches on the exact, case-sensitive GameObject name and returns the first hit, or null when
	/// none matches. A null element in the list throws when its name is read.
	/// </summary>
	public GameObject GetPrefab(GameObject[] list, string id)
	{
		return Array.Find(list, (GameObject i) => i.name.Equals(id));
	}

	/// <summary>
	/// Skin IDs below 1, including the default -1, become 1, so GetCharacterUI(3) looks for
	/// "CharacterUI3_1". A miss logs an error and returns CharacterUI[0], so the array must not be
	/// empty.
	/// </summary>
	public GameObject GetCharacterUI(int cid, int sid = -1)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject prefab = GetPrefab(CharacterUI, $"CharacterUI{cid}_{sid}");
		if (prefab != null)
		{
			return prefab;
		}
		Logs.LogError($"Cannot find CharacterUI{cid}_{sid}. Return Default");
		return CharacterUI[0];
	}

	/// <summary>
	/// Uses the same skin clamp and fallback as GetCharacterUI, with "CharacterIngame{cid}_{sid}"
	/// names and CharacterIngame[0] as the default.
	/// </summary>
	public GameObject GetCharacterIngame(int cid, int sid = -1)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject prefab = GetPrefab(CharacterIngame, $"CharacterIngame{cid}_{sid}");
		if (prefab != null)
		{
			return prefab;
		}
		Logs.LogError($"Cannot find CharacterIngame{cid}_{sid}. Return Default");
		return CharacterIngame[0];
	}

	/// <summary>
	/// Replaces the container's children with one new character UI instance. It then resets local
	/// scale to one and local position to zero so the prefab's own transform values do not carry
	/// over.
	/// </summary>
	public void UpdateCharacterUI(Transform container, int cid, int sid = -1, string name = null)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject characterUI = GetCharacterUI(cid, sid);
		container.ClearChilds();
		GameObject gameObject = characterUI.Spawn(container, Vector3.zero);
		if (name != string.Empty)
		{
			gameObject.name = name;
		}
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Same as UpdateCharacterUI but keeps existing children, so repeated calls stack instances.
	/// Returns the spawned object to the caller.
	/// </summary>
	public GameObject SpawnCharacterUI(Transform container, int cid, int sid = -1, string name = null)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject characterUI = GetCharacterUI(cid, sid);
		GameObject gameObject = characterUI.Spawn(container, Vector3.zero);
		if (name != string.Empty)
		{
			gameObject.name = name;
		}
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		return gameObject;
	}

	/// <summary>
	/// Pet counterpart of SpawnCharacterUI; it resolves the prefab through GetPetUI and keeps
	/// existing children.
	/// </summary>
	public GameObject SpawnPetUI(Transform container, int pid, int sid = -1, string name = null)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject petUI = GetPetUI(pid, sid);
		GameObject gameObject = petUI.Spawn(container, Vector3.zero);
		if (name != string.Empty)
		{
			gameObject.name = name;
		}
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		return gameObject;
	}

	/// <summary>
	/// Clears the container and spawns the in-game character without renaming it.
	/// </summary>
	public void UpdateCharacterIngame(Transform container, int cid, int sid = -1)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject characterIngame = GetCharacterIngame(cid, sid);
		container.ClearChilds();
		GameObject gameObject = characterIngame.Spawn(container, Vector3.zero);
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The searched name is "PetIngame" with a lowercase g, so prefab names must use that spelling
	/// even though the array field is PetInGame.
	/// </summary>
	public GameObject GetPetIngame(int pid, int sid)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject prefab = GetPrefab(PetInGame, $"PetIngame{pid}_{sid}");
		if (prefab != null)
		{
			return prefab;
		}
		Logs.LogError($"Cannot find PetIngame{pid}_{sid}. Return Default");
		return PetInGame[0];
	}

	/// <summary>
	/// Clears the container, then spawns the resolved in-game pet at zero local position and unit
	/// scale.
	/// </summary>
	public void UpdatePetIngame(Transform container, int pid, int sid)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject petIngame = GetPetIngame(pid, sid);
		container.ClearChilds();
		GameObject gameObject = petIngame.Spawn(container, Vector3.zero);
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Looks up "PetUI{pid}_{sid}" and falls back to PetUI[0] after logging.
	/// </summary>
	public GameObject GetPetUI(int pid, int sid)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject prefab = GetPrefab(PetUI, $"PetUI{pid}_{sid}");
		if (prefab != null)
		{
			return prefab;
		}
		Logs.LogError($"Cannot find PetUI{pid}_{sid}. Return Default");
		return PetUI[0];
	}

	/// <summary>
	/// Like UpdateCharacterUI, but returns the spawned pet instance.
	/// </summary>
	public GameObject UpdatePetUI(Transform container, int pid, int sid)
	{
		if (sid < 1)
		{
			sid = 1;
		}
		GameObject petUI = GetPetUI(pid, sid);
		container.ClearChilds();
		GameObject gameObject = petUI.Spawn(container, Vector3.zero);
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		return gameObject;
	}

	/// <summary>
	/// Clamps value into 0..1, so 1.5 becomes 1 and -0.2 becomes 0. Each call instantiates a new
	/// copy of GrayMaterial and sets "_EffectAmount" on that copy, leaving the shared asset
	/// unchanged.
	/// </summary>
	public Material GetMaterialColor(float value)
	{
		value = Mathf.Clamp(value, 0f, 1f);
		Material material = UnityEngine.Object.Instantiate(GrayMaterial);
		material.SetFloat("_EffectAmount", value);
		return material;
	}
}
