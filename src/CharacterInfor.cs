using System;
using System.Collections.Generic;

/// <summary>
/// One hero, as held in Data/CharacterData and saved whole in the owned list.
/// LevelInfors[n] describes level n: its stats and the price of reaching it.
/// </summary>
[Serializable]
public class CharacterInfor
{
    public int ID;
    public string Name;
    public bool IsHideInfo;
    public bool IsShow = true;
    // -1 = not owned.
    public int currentLevel = -1;
    public int CurrentSkinId = 1;
    public List<CharacterLevelInfor> LevelInfors = new List<CharacterLevelInfor>();
    public List<CharacterSkin> ListSkin = new List<CharacterSkin>();

    public bool IsOwn
    {
        get { return currentLevel >= 0; }
    }

    public CharacterLevelInfor CurrentLevelInfor
    {
        get { return currentLevel >= 0 && currentLevel < LevelInfors.Count ? LevelInfors[currentLevel] : null; }
    }

    /// <summary>
    /// The level an unlock or upgrade buys; null at the last level.
    /// </summary>
    public CharacterLevelInfor NextLevelInfor
    {
        get { return currentLevel + 1 < LevelInfors.Count ? LevelInfors[currentLevel + 1] : null; }
    }

    /// <summary>
    /// The equipped skin, or the first one when the id is unknown.
    /// </summary>
    public CharacterSkin CurrentSkin
    {
        get
        {
            var skin = ListSkin.Find(s => s.Id == CurrentSkinId);
            return skin != null || ListSkin.Count == 0 ? skin : ListSkin[0];
        }
    }

    /// <summary>
    /// Marks the skin as owned.
    /// </summary>
    public void SaveSkin(int skinId)
    {
        var skin = ListSkin.Find(s => s.Id == skinId);
        if (skin != null)
        {
            skin.IsOwn = true;
        }
    }
}

[Serializable]
public class CharacterLevelInfor
{
    public int Dmg;
    public int HP;
    // One entry per currency the level can be bought with.
    public CharacterPrice[] Price = new CharacterPrice[0];

    /// <summary>
    /// The price in the given currency, or null when the level can't be bought with it.
    /// </summary>
    public CharacterPrice GetPrice(SMCurreny currency)
    {
        return Array.Find(Price, p => p.Currency == currency);
    }
}

[Serializable]
public class CharacterPrice
{
    public SMCurreny Currency;
    public int Cost;
}

[Serializable]
public class CharacterSkin : SkinBaseInfo
{
    public int Cost;
    public string ImageName;
}

/// <summary>
/// The hero list: the catalogue's and the player's owned copy (saved as JSON).
/// </summary>
[Serializable]
public class GListCharacterData
{
    public List<CharacterInfor> Datas = new List<CharacterInfor>();

    public CharacterInfor GetCharacter(int id)
    {
        return Datas.Find(c => c.ID == id);
    }
}
