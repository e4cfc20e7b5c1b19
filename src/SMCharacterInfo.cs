/*
 * Describes characters with a per-level damage table, plus a serializable array wrapper that finds
 * a character by predicate or by Id.
 */
using System;
using UnityEngine;

[Serializable]
public class ListSMCharacterData
{
	public SMCharacterInfo[] Characters;

	public ListSMCharacterData(SMCharacterInfo[] characters)
	{
		Characters = characters;
	}

	public SMCharacterInfo GetCharacter(Predicate<SMCharacterInfo> match)
	{
		return Array.Find<SMCharacterInfo>(Characters, match);
	}

	public SMCharacterInfo GetCharacter(int id)
	{
		return GetCharacter((SMCharacterInfo s) => s.Id == id);
	}
}

[Serializable]
public class SMCharacterInfo : SkinBaseInfo
{
	public bool IsShow;

	public bool IsHideInfo;

	public SMEventType EventType;

	public int Cost;

	public SMCurreny currency;

	public bool IsDefaultCharacter;

    public int currentLevel;

    public CharacterLevelInfo[] levelInfo;

	public int GetDamage()
	{
		// The guard accepts currentLevel from 0 to levelInfo.Length. Because levels are numbered
		// from 1, level 0 finds no entry, logs an error and returns 0.
		if (currentLevel < 0 || currentLevel > levelInfo.Length)
		{
			return 0;
		}
        // Example: with three entries numbered 1 to 3, currentLevel 3 matches the third entry's
        // damage.
        CharacterLevelInfo mlevel = Array.Find(levelInfo, (CharacterLevelInfo i) => i.level == currentLevel);

        if (mlevel == null)
		{
			Debug.LogError("Null currentLevel : " + currentLevel);
			return 0;
		}
		return mlevel.damage;
	}

	public void Clone(SMCharacterInfo character)
	{
		// Only the ownership flag is copied from the other character.
		IsOwn = character.IsOwn;
	}

	void OnValidate()
	{
		// Renumbers the entries 1 to n in array order, which is what GetDamage matches on.
		for (int i = 0; i < levelInfo.Length; i++)
		{
			levelInfo[i].level = (i + 1);
		}
	}
}

[Obsolete]
[Serializable]
public class CharacterLevelInfo
{
    public int level;

    public int damage;
}
