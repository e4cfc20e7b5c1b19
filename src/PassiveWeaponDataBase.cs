using System;
using System.Collections.Generic;

/// <summary>
/// Base data of a passive item: its id, image, texts, kind and value at each level.
/// </summary>
[Serializable]
public class PassiveWeaponDataBase
{
    public int InitialId;
    public string ImgName;
    public string Name;
    public string Description;
    public WeaponPassiveType Type;
    public List<float> PassiveLevel;
    public bool IsExceptBoss;

    public PassiveWeaponDataBase(int initialId, string imgName, string name, string description, WeaponPassiveType type, List<float> passiveLevel, bool isExceptBoss)
    {
        InitialId = initialId;
        ImgName = imgName;
        Name = name;
        Description = description;
        Type = type;
        PassiveLevel = passiveLevel;
        IsExceptBoss = isExceptBoss;
    }
}
