/*
 * A serializable holder for player stats. The constructor sets movement to 7 and jump to 18, and
 * maxHP stays 0 until something assigns it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
    public float maxHP;
    public float moveSpeed;
    public float jumpHeight;

    public const int MaxHPBonus = 10;

    public Func<float> GetMaxHP1;

    public PlayerInfo()
    {
        moveSpeed = 7f;
        jumpHeight = 18f;
    }

    public float GetMaxHPBonus()
    {
        // The bonus grows in steps of 10. For example, a PlayerMaxHPTimes of 3 gives 30.
        return MaxHPBonus * PrefData.PlayerMaxHPTimes;
    }
}
