/*
 * Holds the player's owned weapons as SMWeapon entries found by n_Id and saves them as JSON in
 * PrefData. InitWithId appends entries without checking for duplicates and without saving.
 * AddNewWeapon ignores ids that are already owned. UpdateWeapon can raise a level but never lowers
 * it, then records the skin; both AddNewWeapon and UpdateWeapon save and dispatch the
 * weapon-upgrade and achievement events.
 */
using Sydelio.Common;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OwnedWeaponData
{
	public List<SMWeapon> Weapons;

	public OwnedWeaponData()
	{
		Weapons = new List<SMWeapon>();
	}

	public void InitWithId(int id1, int level1, int id2, int level2)
	{
		SMWeapon weapon1 = new SMWeapon(id1, level1);
		Weapons.Add(weapon1);
		SMWeapon weapon2 = new SMWeapon(id2, level2);
		Weapons.Add(weapon2);
	}

	public void InitWithId(int id1, int level1)
	{
		SMWeapon weapon1 = new SMWeapon(id1, level1);
		Weapons.Add(weapon1);
	}

	public void SaveData()
	{
		PrefData.OwnedWeaponData = JsonUtility.ToJson(this);
	}

	public void AddNewWeapon(int id, int skinID = 1)
	{
		if (GetWeapon(id) != null)
		{
			return;
		}
		// New weapons start at level 0 with the given skin unlocked.
		SMWeapon weapon = new SMWeapon(id, 0, skinID);
		Weapons.Add(weapon);
		SaveData();
		EventDispatcher.Dispatch(EventKey.OnUpgradeWeapon);
		EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
	}

	public void UpdateWeapon(int id, int level, int skinID = 1)
	{
		SMWeapon weapon = Weapons.Find((SMWeapon w) => w.n_Id == id);
		if (weapon == null)
		{
			Utilities.Log("Cannot find weapon " + id);
			return;
		}
		// Example: at level 3, an update to level 2 keeps 3, but the skin is still recorded and
		// both events still fire.
		if (weapon.currentLevel < level)
		{
			weapon.currentLevel = level;
			Tracking.LogWeapon(weapon.n_Id.ToString(), level);
		}
		weapon.SaveSkin(skinID);
		EventDispatcher.Dispatch(EventKey.OnUpgradeWeapon);
		EventDispatcher.Dispatch(EventKey.OnUpdateAchievement);
		SaveData();
	}

	public SMWeapon GetWeapon(int id)
	{
		return Weapons.Find((SMWeapon x) => x.n_Id == id);
	}
}
