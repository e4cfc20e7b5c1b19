/*
 * Asset of limited and holiday packs whose schedule fields can be refreshed from server settings.
 * UpdateFromServer first looks for a limited pack with the setting's PackID, then for an xmas
 * pack, and skips ids found in neither. Both kinds share BasePackInfo, which copies only the ID,
 * open and end times and save percent. Name, price, type and currency stay as set in the asset.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(fileName = "SMShopPackData", menuName = "GameData/SMShopPackData")]
public class SMShopPackData : ScriptableObject
{
	public LimitedPackInfo[] limitedPacks;

	public XmasPackInfo[] xmasPacks;

	public void UpdateFromServer(ServerSetting.PackSetting[] setting)
	{
		if (setting == null || setting.Length == 0)
		{
			return;
		}
		for (int i = 0; i < setting.Length; i++)
		{
			var s = setting[i];
			// A PackID found in both arrays updates only the limited pack.
			LimitedPackInfo pack = GetLimitedPack(s.PackID);
			if (pack != null)
			{
				pack.UpdateFromServer(s);
			}
			else
			{
                XmasPackInfo xPack = GetXmasPack(s.PackID);
				if (xPack != null)
				{
					xPack.UpdateFromServer(s);
				}
			}
		}
	}

	public LimitedPackInfo GetLimitedPack(string id)
	{
        // limitedPacks must be assigned; when nothing matches, the result is null.
        return Array.Find(limitedPacks, (i) => i.packID == id);
	}

	public XmasPackInfo GetXmasPack(string id)
	{
        return Array.Find(xmasPacks, (i) => i.packID == id);
    }
}

[Serializable]
public class BasePackInfo
{
    public string packID;

    public string name;

    public ProductType packType;

	public string openTime;

	public string endTime;

    public float price;

    public int savePercent;

	public SMCurreny currency = SMCurreny.IAP;

	public void UpdateFromServer(ServerSetting.PackSetting setting)
	{
		if (setting == null)
		{
			return;
		}
		// packID is reassigned from a setting that was matched by this same id.
		packID = setting.PackID;
		openTime = setting.OpenTime;
		endTime = setting.EndTime;
		savePercent = setting.SavePercent;
	}
}

[Serializable]
public class LimitedPackInfo : BasePackInfo
{
    public Sprite mainIcon;

    public Vector2 anchorPos;

    public float scale;

    public MaterialResource material;

    public int materialValue;

    public bool hasBonusChest;

    public int characterID = -1;

    public SMChestType bonusChest = SMChestType.Normal;
}

[Serializable]
public class XmasPackInfo : BasePackInfo
{
    public int[] swordID;

    public int gemBonus;

    public Sprite mainIcon;

	public int skinID = -1;
}
