using System;
using System.Collections.Generic;

/// <summary>
/// One pet of the catalogue (Data/PetData), with the player's level merged in.
/// LevelInfors[n] describes level n: its stats and what reaching it costs.
/// </summary>
[Serializable]
public class PetInfor
{
    public int ID;
    public string Name;
    // -1 = not owned.
    public int currentLevel = -1;
    // 1 = charges at enemies, 2 = fires bullets.
    public int KindAttack = 1;
    public List<PetLevelInfor> LevelInfors = new List<PetLevelInfor>();
    public List<PetSkin> ListSkin = new List<PetSkin>();

    public int GetKindAttack
    {
        get { return KindAttack; }
    }

    public PetLevelInfor CurrentLevelInfor
    {
        get { return currentLevel >= 0 && currentLevel < LevelInfors.Count ? LevelInfors[currentLevel] : null; }
    }

    /// <summary>
    /// Null at the last level.
    /// </summary>
    public PetLevelInfor NextLevelInfor
    {
        get { return currentLevel + 1 < LevelInfors.Count ? LevelInfors[currentLevel + 1] : null; }
    }

    /// <summary>
    /// The last skin whose level the pet has reached (the first skin below that).
    /// </summary>
    public PetSkin MaxSkinReach
    {
        get
        {
            PetSkin reached = ListSkin.Count > 0 ? ListSkin[0] : null;
            foreach (var skin in ListSkin)
            {
                if (skin.Level <= currentLevel)
                {
                    reached = skin;
                }
            }
            return reached;
        }
    }

    /// <summary>
    /// Materials the next level takes.
    /// </summary>
    public MaterialCraftInfo MaterialNeedNext
    {
        get { return NextLevelInfor != null ? NextLevelInfor.MaterialNeed : new MaterialCraftInfo(); }
    }

    /// <summary>
    /// Materials the current level took.
    /// </summary>
    public MaterialCraftInfo MaterialNeedCurrent
    {
        get { return CurrentLevelInfor != null ? CurrentLevelInfor.MaterialNeed : new MaterialCraftInfo(); }
    }
}

[Serializable]
public class PetLevelInfor
{
    public int Dmg;
    public int HP;
    public int CritPercent;
    public int DmgCrit;
    public int ExtraCharDmg;
    public float AttackRange;
    public float AttackRate;
    // Pet spells that reaching this level costs.
    public int Cost;
    public MaterialCraftInfo MaterialNeed = new MaterialCraftInfo();
}

[Serializable]
public class PetSkin
{
    public int ID;
    public string ImageName;
    // The pet level from which this skin shows.
    public int Level;
}

[Serializable]
public class GListPetData
{
    public List<PetInfor> Datas = new List<PetInfor>();
}
