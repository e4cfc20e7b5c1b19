using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy's stats in each difficulty; SID equals its EnemyTypeID name.
/// </summary>
[Serializable]
public class EnemyInfor
{
    public string SID;
    public string Name;
    // Indexed by EnemyMode: Ease, Hard, Hell.
    public List<EnemyInforMode> Modes = new List<EnemyInforMode>();

    /// <summary>
    /// The stats for the difficulty being played (Global.EnemyMode).
    /// </summary>
    public EnemyInforMode CurrentMode
    {
        get { return GetMode(Global.Instance.EnemyMode); }
    }

    public EnemyInforMode GetMode(EnemyMode mode)
    {
        return Modes[(int)mode];
    }
}

[Serializable]
public class EnemyInforMode
{
    public float Hp;
    // Hp when the enemy appears as a mini boss.
    public float BossHP;
    public int CoinValue;
    public int Damage;
    public int BossDamage;
}

/// <summary>
/// An enemy as the monster book shows it.
/// </summary>
[Serializable]
public class EnemyInfor3Level
{
    public string Name;
    public string SID;
    public KindZone KindZone;
    public Sprite Avatar;
    public EnemyBaseInfor EasyMode;
    public EnemyBaseInfor HardMode;
    public EnemyBaseInfor HellMode;
}

[Serializable]
public class EnemyBaseInfor
{
    public float Hp;
    public int Damage;
    public int CoinValue;
    public float MoveSpeed;
}
