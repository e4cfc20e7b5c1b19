/*
 * Three serializable passive-weapon data classes, each passing its constructor arguments unchanged
 * to PassiveWeaponDataBase; only AmazingBoardData keeps an extra value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChristmasGiftData : PassiveWeaponDataBase
{
    public ChristmasGiftData(int initialId, string imgName, string name, string description, WeaponPassiveType type, List<float> passiveLevel, bool isExceptBoss)
            : base(initialId, imgName, name, description, type, passiveLevel, isExceptBoss)
    {
    }
}

[Serializable]
public class BigHammerData : PassiveWeaponDataBase
{
    public BigHammerData(int initialId, string imgName, string name, string description, WeaponPassiveType type, List<float> passiveLevel, bool isExceptBoss)
            : base(initialId, imgName, name, description, type, passiveLevel, isExceptBoss)
    {
    }
}

[Serializable]
public class AmazingBoardData : PassiveWeaponDataBase
{
    /// <summary>
    /// Set once from the constructor argument as given, with no range check.
    /// </summary>
    public int Chance;

    /// <summary>
    /// The chance argument sits between passiveLevel and isExceptBoss, unlike the other
    /// constructors, so positional callers must place it there.
    /// </summary>
    public AmazingBoardData(int initialId, string imgName, string name, string description, WeaponPassiveType type, List<float> passiveLevel, int chance, bool isExceptBoss)
            : base(initialId, imgName, name, description, type, passiveLevel, isExceptBoss)
    {
        this.Chance = chance;
    }
}
