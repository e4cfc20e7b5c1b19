/*
 * Mission progress kept as a tree: the asset holds SMMissionData entries, each holds
 * SMLevelMission entries, and each of those holds SMMission objects. Stars are counted from the
 * bottom up. A mission gives a star for a mode when its current amount reaches its target, or 1
 * for Discovery missions. A level's stars are its count of completed missions, and the totals add
 * these up. Per-mode targets and progress are arrays indexed by the EnemyMode integer value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SMMapMissionData", menuName = "GameData/MapMissionData", order = 2)]
public class SMMapMissionData : ScriptableObject
{
	public List<SMMissionData> ListMissionData = new List<SMMissionData>();

	public bool ShowUI = true;

	public SMMapMissionData()
	{
		// The constructor seeds seven entries; FromJson can later replace the list with whatever
		// the JSON holds.
		ListMissionData.Add(new SMMissionData());
		ListMissionData.Add(new SMMissionData());
		ListMissionData.Add(new SMMissionData());
		ListMissionData.Add(new SMMissionData());
		ListMissionData.Add(new SMMissionData());
		ListMissionData.Add(new SMMissionData());
		ListMissionData.Add(new SMMissionData());
	}

	public void FromJson(string json)
	{
		// Overwrites fields on this instance rather than creating a new asset.
		JsonUtility.FromJsonOverwrite(json, this);
	}

	public int GetTotalStars(EnemyMode mode)
	{
		return ListMissionData.Sum((data) => data.GetTotalStars(mode));
	}
}

[Serializable]
public class SMMissionData
{
	public List<SMLevelMission> ListLevelMission = new List<SMLevelMission>();

	public bool ShowUI = true;

	public SMMissionData()
	{
		ListLevelMission.Add(new SMLevelMission());
	}

	public void CloneMisson(SMMissionData data)
	{
	}

	public int GetTotalStars(EnemyMode mode)
	{
		return ListLevelMission.Sum((mission) => mission.GetStars(mode));
	}

	public int GetStarsCurrentEMode()
	{
		// Each level is counted in its own CurrentEnemyMode, not in one shared mode.
		return ListLevelMission.Sum((mission) => mission.GetStars(mission.CurrentEnemyMode));
	}
}

[Serializable]
public class SMLevelMission
{
	public int level;
	public int zone;
	public List<SMMission> ListMission;

	public EnemyMode CurrentEnemyMode;

	public SMLevelMission()
	{
		SMMission mission1 = new SMMission();
		// Starts with one mission, while IsCompletedMode reads three, so the list must hold at
		// least three before that call.
		ListMission = new List<SMMission>() { mission1 };
	}

	public EnemyMode GetModeMaxAchievement()
	{
		var stars_ease = GetStars(EnemyMode.Ease);
		var stars_hard = GetStars(EnemyMode.Hard);
		var stars_hell = GetStars(EnemyMode.Hell);

		// Hell wins only with exactly 3 stars. Example: hell 2 and hard 3 gives Hard; a level with
		// no stars still reports Ease.
		if(stars_hell == 3)
		{
			return EnemyMode.Hell;
		}
		else if(stars_hard == 3)
		{
			return EnemyMode.Hard;
		}
		return EnemyMode.Ease;
	}

	public int GetStars(EnemyMode mode)
	{
		return ListMission.Count((mission) => mission.IsCompletedMission(mode));
	}

	public int GetStarsCurrentEMode()
	{
		return ListMission.Count((mission) => mission.IsCompletedMission(CurrentEnemyMode));
	}

	public bool IsCompletedMode(EnemyMode mode)
	{
		// Unlike IsCompletedMission, this compares every mission against its target, Discovery
		// included.
		return (ListMission[0].GetCurrentAmount(mode) >= ListMission[0].GetTargetAmount(mode)
			&& ListMission[1].GetCurrentAmount(mode) >= ListMission[1].GetTargetAmount(mode)
			&& ListMission[2].GetCurrentAmount(mode) >= ListMission[2].GetTargetAmount(mode));
	}
}

[Serializable]
public class SMMission
{
	public int Id;
	public int Zone;
	public int Level;
	public string Name;
	public string Description;
	public SMMissionType Type;

	public int CompletedCount;
	/// <summary>
	/// One slot per EnemyMode, indexed by (int)mode; three slots by default.
	/// </summary>
	[SerializeField] int[] TargetAmounts;
	[SerializeField] int[] CurrentAmounts;

	public string TargetId;
	public int SelectedTarget;

	public SMMission()
	{
		Id = 0;
		Level = 0;
		Zone = 1;
		Type = SMMissionType.Discovery;
		// No constructor creates CurrentAmounts; in this code only Reset builds it.
		ResetTargets();
		TargetId = "E1";
		SelectedTarget = 0;
		CompletedCount = 0;
	}

	public SMMission(int level)
	{
		Id = 0;
		Zone = 1;
		Level = level;
		Name = "Name";
		Description = "Description";
		Type = SMMissionType.Discovery;
		ResetTargets();
		TargetId = "E1";
		SelectedTarget = 0;
	}

	public SMMission(int level, int id)
	{
		Id = id;
		Zone = 1;
		Level = level;
		Name = "Name";
		Description = "Description";
		Type = SMMissionType.Discovery;
		ResetTargets();
		TargetId = "E1";
		SelectedTarget = 0;
	}

	void ResetTargets()
	{
		// A missing or empty array becomes three zeros; an existing array keeps its length and is
		// zeroed.
		if (TargetAmounts == null || TargetAmounts.Length == 0)
		{
			TargetAmounts = Enumerable.Repeat(0, 3).ToArray();
		}
		else
		{
			for (int i = 0; i < TargetAmounts.Length; i++)
			{
				TargetAmounts[i] = 0;
			}
		}
	}

	void ResetCurrents()
	{
		if (CurrentAmounts == null || CurrentAmounts.Length == 0)
		{
			CurrentAmounts = Enumerable.Repeat(0, 3).ToArray();
		}
		else
		{
			for (int i = 0; i < CurrentAmounts.Length; i++)
				CurrentAmounts[i] = 0;
		}
	}

	public int GetTargetAmount(EnemyMode mode)
	{
		// There is no bounds check, so the mode's integer value must be below the array length.
		return TargetAmounts[(int)mode];
	}

	public void SetTargetAmount(EnemyMode mode, int amount)
	{
		TargetAmounts[(int)mode] = amount;
	}

	public int GetCurrentAmount(EnemyMode mode)
	{
		return CurrentAmounts[(int)mode];
	}

	public void SetCurrentAmount(EnemyMode mode, int amount)
	{
		CurrentAmounts[(int)mode] = amount;
	}

	public void CloneTheSameTypeData(SMMission mission)
	{
		Zone = mission.Zone;
		Level = mission.Level;
		if (mission.CurrentAmounts != null && mission.CurrentAmounts.Length > 0)
		{
			// The copy length comes from this object's array, so it must already exist and the
			// source must be at least as long.
			int len = CurrentAmounts.Length;
			CurrentAmounts = new int[len];
			Array.Copy(mission.CurrentAmounts, CurrentAmounts, len);
		}
	}

	public void Reset()
	{
		ResetCurrents();
	}

	public bool IsCompletedMission(EnemyMode mode, int tempAddCount = 0)
	{
		// Discovery needs just 1 whatever the target. tempAddCount tests a pending amount without
		// storing it. Example: target 5, current 4, tempAddCount 1 gives true.
		if (Type == SMMissionType.Discovery)
		{
			return (CurrentAmounts[(int)mode] + tempAddCount >= 1);
		}
		else
		{
			return (CurrentAmounts[(int)mode] + tempAddCount >= TargetAmounts[(int)mode]);
		}
	}

	public string GetDescription(EnemyMode mode)
	{
		// Kill reads "Defeat", Discovery reads "Discover" and any other type reads "Collect"; the
		// word is wrapped in orange rich-text when completed, white otherwise.
		var description = Type == SMMissionType.Kill ? "Defeat" : (Type == SMMissionType.Discovery ? "Discover" : "Collect");

		description = (IsCompletedMission(mode) ? "<color=\"orange\">" : "<color=\"white\">") + description + "</color>";
		return description;
	}

	public string GetQuantity(EnemyMode mode, bool progress = true)
	{
		// Example: current 2 of target 5 gives "2/5"; with progress false it gives just "5".
		string quantity = TargetAmounts[(int)mode].ToString();
		if(progress)
		{
			quantity = CurrentAmounts[(int)mode].ToString() + "/" + quantity;
		}
		quantity = (IsCompletedMission(mode) ? "<color=\"orange\">" : "<color=\"white\">") + quantity + "</color>";
		return quantity;
	}

	public Sprite GetTargetIcon()
	{
		// Kill missions use the enemy icon, and every other type uses the drop-item icon.
		return Type == SMMissionType.Kill ? Global.Instance.SpriteCache.GetEnemyIcon(TargetId) : Global.Instance.SpriteCache.GetDropItemIcon(TargetId);
	}

	public Sprite GetStar(EnemyMode mode)
	{
		return (IsCompletedMission(mode) ? Global.Instance.SpriteCache.GetCommonSprite("star_active") : Global.Instance.SpriteCache.GetCommonSprite("star_inactive"));
	}
}

[Serializable]
public class EnemyTarget
{
	public string enemyId;
	public int enemyAmount;
	public int optionalAmount;
}
