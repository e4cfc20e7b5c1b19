using System;

/// <summary>
/// One material: its base data and, in the owned list, how many the player has.
/// </summary>
[Serializable]
public class MaterialInfor
{
    public string Id;
    public string Name;
    // Grade text ("S", "A", "B", "P" or "1".."4").
    public string Type;
    public MaterialType MatType;
    public int Price;
    // 1-based zone the material drops in.
    public int Zone;
    public bool IsBossMaterial;
    public string EnemyID;
    public float DropRate;
    public float DropRateMax;
    public int Count;

    public MaterialInfor CloneWithCount(int count)
    {
        var clone = (MaterialInfor)MemberwiseClone();
        clone.Count = count;
        return clone;
    }
}

/// <summary>
/// Up to three materials with their amounts; an empty id means that slot needs nothing.
/// </summary>
[Serializable]
public class MaterialCraftInfo
{
    public string FirstMatId = string.Empty;
    public int FirstMatQuantity;
    public string SecondMatId = string.Empty;
    public int SecondMatQuantity;
    public string ThirdMatId = string.Empty;
    public int ThirdMatQuantity;
}
