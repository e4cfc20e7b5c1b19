using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One weapon of the catalogue (Data/WeaponData), merged with what the player owns.
/// LevelInfors[n] describes level n: its stats and what reaching it costs.
/// </summary>
[Serializable]
public class WeaponInfor
{
    public int n_Id;
    public string Id;
    public string Name;
    // -1 = not owned.
    public int currentLevel = -1;
    public int CurrentSkinId = 1;
    // False for weapons not shown in the equip list.
    public bool Opened = true;
    // Seconds a craft takes; 0 crafts at once.
    public float CraftDuration;
    public WeaponUnlockType UnlockType;
    // Materials the craft (level 0) takes.
    public MaterialCraftInfo UnlockMaterial = new MaterialCraftInfo();
    public BuffDebuffInfor BuffInfor;
    public List<WeaponLevelInfor> LevelInfors = new List<WeaponLevelInfor>();
    public List<WeaponSkin> ListWeaponSkin = new List<WeaponSkin>();

    public WeaponLevelInfor GetCurrentLevelInfor()
    {
        return currentLevel >= 0 && currentLevel < LevelInfors.Count ? LevelInfors[currentLevel] : null;
    }

    /// <summary>
    /// Null at the last level.
    /// </summary>
    public WeaponLevelInfor GetNextLevelInfor()
    {
        int next = currentLevel + 1;
        return next < LevelInfors.Count ? LevelInfors[next] : null;
    }

    // A weapon not yet crafted (the tutorial's second sword) fights with its level-0 stats.
    WeaponLevelInfor FightLevelInfor(int level)
    {
        return LevelInfors[Mathf.Clamp(level, 0, LevelInfors.Count - 1)];
    }

    /// <summary>
    /// A roll between DmgMin and DmgMax; a critical hit adds DmgCrit.
    /// </summary>
    public float GetDamage(bool crit)
    {
        var info = FightLevelInfor(currentLevel);
        float damage = UnityEngine.Random.Range(info.DmgMin, info.DmgMax + 1);
        return crit ? damage + info.DmgCrit : damage;
    }

    public int GetDamageMax()
    {
        return FightLevelInfor(currentLevel).DmgMax;
    }

    /// <summary>
    /// How many tiles a hit knocks an enemy into the air.
    /// </summary>
    public int GetTile()
    {
        return FightLevelInfor(currentLevel).Tile;
    }

    public Dictionary<CoinType, int> GetBonusCoin()
    {
        return GetBonusCoin(currentLevel);
    }

    /// <summary>
    /// The extra coins a kill drops at the given level: one coin type and its count.
    /// </summary>
    public Dictionary<CoinType, int> GetBonusCoin(int level)
    {
        var info = FightLevelInfor(level);
        return new Dictionary<CoinType, int> { { info.BonusCoinType, info.BonusCoin } };
    }

    /// <summary>
    /// Materials that reaching the given level takes: level 0 is the craft.
    /// </summary>
    public MaterialCraftInfo GetMaterialNeed(int level)
    {
        if (level <= 0)
        {
            return UnlockMaterial ?? new MaterialCraftInfo();
        }
        if (level < LevelInfors.Count && LevelInfors[level].MaterialNeed != null)
        {
            return LevelInfors[level].MaterialNeed;
        }
        return new MaterialCraftInfo();
    }

    public MaterialCraftInfo GetNextLevelMaterialNeed(int level)
    {
        return GetMaterialNeed(level + 1);
    }

    /// <summary>
    /// Materials the next step takes: the craft while not owned, else the next upgrade.
    /// </summary>
    public MaterialCraftInfo GetCurrentMaterialNeed()
    {
        return GetMaterialNeed(currentLevel + 1);
    }

    /// <summary>
    /// Not owned, not coming soon, not being crafted, and the owned materials cover the craft.
    /// The spells cost is checked by the caller.
    /// </summary>
    public bool CheckCraftable()
    {
        if (currentLevel >= 0 || UnlockType == WeaponUnlockType.ComingSoon || PrefData.HasWeaponCrafting(n_Id))
        {
            return false;
        }
        return HasMaterials(GetMaterialNeed(0));
    }

    /// <summary>
    /// Owned, below the last level, and the spells and materials for the next level are owned.
    /// </summary>
    public bool CheckUpgradable()
    {
        if (currentLevel < 0 || currentLevel >= LevelInfors.Count - 1)
        {
            return false;
        }
        if (PrefData.CurrentSpellsSword < LevelInfors[currentLevel + 1].Cost)
        {
            return false;
        }
        return HasMaterials(GetCurrentMaterialNeed());
    }

    static bool HasMaterials(MaterialCraftInfo mat)
    {
        return HasAmount(mat.FirstMatId, mat.FirstMatQuantity)
            && HasAmount(mat.SecondMatId, mat.SecondMatQuantity)
            && HasAmount(mat.ThirdMatId, mat.ThirdMatQuantity);
    }

    static bool HasAmount(string id, int quantity)
    {
        return string.IsNullOrEmpty(id) || DataManager.instance.GetOwnedMaterialCount(id) >= quantity;
    }

    /// <summary>
    /// Seconds since the craft started (PrefData.SetWeaponCrafting); float.MaxValue when the
    /// weapon is not being crafted, so it never counts as still crafting.
    /// </summary>
    public float GetTimeFromCraftingToNow()
    {
        if (!PrefData.HasWeaponCrafting(n_Id))
        {
            return float.MaxValue;
        }
        return Utilities.GetCurrentUnixTime() - PrefData.GetWeaponCraftingTime(n_Id);
    }

    /// <summary>
    /// One gem for each started minute of craft time left.
    /// </summary>
    public int GetGemRemainToSkip()
    {
        float remain = CraftDuration - GetTimeFromCraftingToNow();
        return remain > 0 ? Mathf.CeilToInt(remain / 60f) : 0;
    }

    /// <summary>
    /// Moves the craft's start back by the given seconds and counts one more reduction.
    /// </summary>
    public void DecreaseCraftingTime(int seconds, int reduceTimes)
    {
        if (!PrefData.HasWeaponCrafting(n_Id))
        {
            return;
        }
        PrefData.SetWeaponCrafting(n_Id, PrefData.GetWeaponCraftingTime(n_Id) - seconds, reduceTimes + 1);
    }
}

[Serializable]
public class WeaponLevelInfor
{
    public int DmgMin;
    public int DmgMax;
    public int CritPercent;
    public int DmgCrit;
    public int ExtraHP;
    // Sword spells that reaching this level costs.
    public int Cost;
    public int Tile;
    public CoinType BonusCoinType;
    public int BonusCoin;
    // Materials that reaching this level takes (level 0 uses WeaponInfor.UnlockMaterial).
    public MaterialCraftInfo MaterialNeed = new MaterialCraftInfo();
}

[Serializable]
public class WeaponSkin : SkinBaseInfo
{
    public string Name;
    public int Cost;
    public SMCurreny currency;

    // Skin 1 comes with the weapon.
    public bool IsDefaultSkin
    {
        get { return Id == 1; }
    }
}
