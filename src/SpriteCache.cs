/*
 * Keeps editor-assigned sprite arrays grouped by use and returns a sprite by exact name or by
 * index. Names are built from IDs, such as "c3_1" for characters, "S2_1" for swords and
 * "avatar_<id>" for enemies. Each getter logs an error and returns null when its array is null or
 * empty; name lookups also return null when nothing matches. CommonSprite holds sprite-name
 * constants.
 */
using System;
using Sydelio;
using Sydelio.Common;
using UnityEngine;

[CreateAssetMenu(fileName = "SpriteCache", menuName = "GameCache/SpriteCache")]
public class SpriteCache : ScriptableObject
{
	public class CommonSprite
	{
		public const string Coin = "icon_coin";

		public const string Gem = "icon_gem";

		public const string WSpells = "spell_sword";

		public const string CSpells = "spell_hero";

		public const string PSpells = "spell_pet";

		public const string StarActive = "star_active";

		public const string StarInActive = "star_inactive";
	}

	[Header("Swords Pack")]
	[SerializeField]
	private Sprite[] swordSprites;

	[SerializeField]
	private Sprite[] passiveWeaponUISprites;

	[SerializeField]
	[Header("Character UI Pack")]
	private Sprite[] characterIconSprites;

	[SerializeField]
	private Sprite[] passiveCharacterUISprites;

	[SerializeField]
	private Sprite[] passiveCharacterInGameSprites;

	[Header("Pet UI Pack")]
	[SerializeField]
	private Sprite[] petUISprites;

	[Header("Boss")]
	[SerializeField]
	private Sprite[] bossSprites;

	[SerializeField]
	[Header("Shop UI Pack")]
	private Sprite[] shopUISprites;

	[Header("Icons Pack")]
	[SerializeField]
	private Sprite[] achievementIcons;

	[SerializeField]
	private Sprite[] cacheEnemyIcons;

	[SerializeField]
	private Sprite[] cacheDropItemIcons;

	[Header("Common UI Pack")]
	[SerializeField]
	private Sprite[] commonUISprites;

	[SerializeField]
	[Header("Stage EnemyMode")]
	private Sprite[] enemyModeStageSprites;

	/// <summary>
	/// With the default skin, GetCharacterIconSprite(3) searches for "c3_1".
	/// </summary>
	public Sprite GetCharacterIconSprite(int cid, int sid = 1)
	{
		return GetCharacterIconSprite($"c{cid}_{sid}");
	}

	private Sprite GetCharacterIconSprite(string spriteName)
	{
		if (characterIconSprites == null || characterIconSprites.Length == 0)
		{
			Logs.LogError("CharacterIconSprites is null or empty!");
			return null;
		}
		return Array.Find(characterIconSprites, (Sprite s) => s.name.Equals(spriteName));
	}

	public Sprite GetPassiveCharacterUISprite(string spriteName)
	{
		if (passiveCharacterUISprites == null || passiveCharacterUISprites.Length == 0)
		{
			Logs.LogError("PassiveCharacterUISprites is null or empty!");
			return null;
		}
		return Array.Find(passiveCharacterUISprites, (Sprite s) => s.name.Equals(spriteName));
	}

	public Sprite GetPassiveCharacterInGameSprite(string spriteName)
	{
		if (passiveCharacterInGameSprites == null || passiveCharacterInGameSprites.Length == 0)
		{
			Logs.LogError("PassiveCharacterUISprites is null or empty!");
			return null;
		}
		// In-game sprites use the given name plus an "ig" suffix, so a name "p1" looks for "p1ig".
		return Array.Find(passiveCharacterInGameSprites, (Sprite s) => s.name.Equals(spriteName + "ig"));
	}

	/// <summary>
	/// With the default skin, GetSwordSprite(2) searches for "S2_1", with a capital S.
	/// </summary>
	public Sprite GetSwordSprite(int swordId, int swordSkinID = 1)
	{
		return GetSwordSprite($"S{swordId}_{swordSkinID}");
	}

	public Sprite GetSwordSprite(string swordId)
	{
		if (swordSprites == null || swordSprites.Length == 0)
		{
			Logs.LogError("SwordSprites is null or empty!");
			return null;
		}
		return Array.Find(swordSprites, (Sprite s) => s.name.Equals(swordId));
	}

	public Sprite GetPassiveSwordUISprite(string spriteName)
	{
		if (passiveWeaponUISprites == null || passiveWeaponUISprites.Length == 0)
		{
			Logs.LogError("PassiveWeaponUISprites is null or empty!");
			return null;
		}
		return Array.Find(passiveWeaponUISprites, (Sprite s) => s.name.Equals(spriteName));
	}

	public Sprite GetPetSprite(string imgPet)
	{
		if (petUISprites == null || petUISprites.Length == 0)
		{
			Logs.LogError("SwordSprites is null or empty!");
			return null;
		}
		return Array.Find(petUISprites, (Sprite s) => s.name.Equals(imgPet));
	}

	public Sprite GetBossUISprite(string spriteName)
	{
		if (bossSprites == null || bossSprites.Length == 0)
		{
			Logs.LogError("CharacterUISprites is null or empty!");
			return null;
		}
		return Array.Find(bossSprites, (Sprite s) => s.name.Equals(spriteName));
	}

	/// <summary>
	/// Picks a sprite by zero-based position rather than by name; the null check also covers an
	/// empty slot at that index.
	/// </summary>
	public Sprite GetBossUISprite(int index)
	{
		if (bossSprites == null || bossSprites.Length == 0 || bossSprites[index] == null)
		{
			Logs.LogError("CharacterUISprites is null or empty!");
			return null;
		}
		return bossSprites[index];
	}

	public Sprite GetEnemyIcon(string id)
	{
		if (cacheEnemyIcons == null || cacheEnemyIcons.Length == 0)
		{
			Logs.LogError("_cacheEnemyIcons is null or empty!");
			return null;
		}
		// The id is lower-cased and prefixed, so "Slime" matches a sprite named "avatar_slime";
		// sprite names must therefore be lowercase.
		return Array.Find(cacheEnemyIcons, (Sprite s) => s.name.Equals(string.Format("avatar_{0}", id.ToLower())));
	}

	public Sprite GetDropItemIcon(string id)
	{
		if (cacheDropItemIcons == null || cacheDropItemIcons.Length == 0)
		{
			Logs.LogError("_cacheDropItemIcons is null or empty!");
			return null;
		}
		// Only the id is lower-cased, so drop-item sprite names must be lowercase to match.
		return Array.Find(cacheDropItemIcons, (Sprite s) => s.name.Equals(id.ToLower()));
	}

	public Sprite GetAchievementIcon(int id)
	{
		if (achievementIcons == null || achievementIcons.Length == 0)
		{
			Logs.LogError("achievementIcons is null or empty!");
			return null;
		}
		// Achievement IDs are one-based and clamped into 1..Length: with 10 icons, id 0 returns
		// the first icon and id 15 the tenth.
		if (id < 1)
		{
			id = 1;
		}
		else if (id > achievementIcons.Length)
		{
			id = achievementIcons.Length;
		}
		return achievementIcons[id - 1];
	}

	public Sprite GetShopUISprite(string spriteName)
	{
		if (shopUISprites == null || shopUISprites.Length == 0)
		{
			Logs.LogError("ShopUISprites is null or empty!");
			return null;
		}
		return Array.Find(shopUISprites, (Sprite s) => s.name.Equals(spriteName));
	}

	public Sprite GetCommonSprite(string spriteName)
	{
		if (commonUISprites == null || commonUISprites.Length == 0)
		{
			Logs.LogError("commonUISprites is null or empty!");
			return null;
		}
		return Array.Find(commonUISprites, (Sprite s) => s.name.Equals(spriteName));
	}

	public Sprite GetEnemyModeStage(EnemyMode eMode)
	{
		if (enemyModeStageSprites == null || enemyModeStageSprites.Length == 0)
		{
			Logs.LogError("enemyModeStageSprites is null or empty!");
			return null;
		}
		// The enum's integer value is used as the array index, so the array order must follow
		// EnemyMode's values.
		return enemyModeStageSprites[(int)eMode];
	}
}
