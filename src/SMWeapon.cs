/*
 * Owned weapon record holding its level, the selected skin and the list of unlocked skins.
 */
using System.Collections.Generic;

[System.Serializable]
public class SMWeapon
{
	public int n_Id;

	public int currentLevel;

	public int currentSkin;

	public List<int> skins;

	public SMWeapon(int id, int level, int skinID = 1)
	{
		n_Id = id;
		currentLevel = level;
		currentSkin = skinID;
		SaveSkin(skinID);
	}

	public bool SaveCurrentSkin(int currentSkin)
	{
		// Switches only to a skin that is already unlocked and returns false otherwise.
		if (skins.Contains(currentSkin))
		{
			this.currentSkin = currentSkin;
			return true;
		}
		return false;
	}

	public bool SaveSkin(int skinID)
	{
		// The skin list is created on first use; the result is true only when the skin is newly
		// added.
		if (skins == null)
		{
			skins = new List<int>();
		}
		if (!skins.Contains(skinID))
		{
			skins.Add(skinID);
			return true;
		}
		return false;
	}
}
