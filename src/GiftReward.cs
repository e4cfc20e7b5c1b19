using System;

/// <summary>
/// A reward handed out by mail, gift code or pack: materials, heroes and currencies.
/// </summary>
[Serializable]
public class GiftReward
{
    public MaterialSimpleInfo[] Materials;
    public CharacterSimpleInfo[] Characters;
    public GiftCurrencyInfo[] Currencies;
}

[Serializable]
public class MaterialSimpleInfo
{
    public string Id;
    public int Amount;

    public MaterialSimpleInfo(string id, int amount)
    {
        Id = id;
        Amount = amount;
    }
}

[Serializable]
public class CharacterSimpleInfo
{
    public int Id;

    public CharacterSimpleInfo(int characterId)
    {
        Id = characterId;
    }
}

[Serializable]
public class GiftCurrencyInfo
{
    public SMCurreny Currency;
    public int Amount;

    public GiftCurrencyInfo(SMCurreny currency, int amount)
    {
        Currency = currency;
        Amount = amount;
    }
}

[Serializable]
public class WeaponSimpleInfo
{
    public int ID;
}

/// <summary>
/// The gift-code server's answer: Status -1 already used, 1 reward in Data, 2 developer.
/// </summary>
[Serializable]
public class GiftCodeRewardData
{
    public int Status;
    public GiftReward Data;
}
