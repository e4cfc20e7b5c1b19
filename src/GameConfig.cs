/*
 * Holds game tuning values: compile-time constants for the boss level, the resume countdown and
 * revive timing and gem costs, static limits for tickets and special purchases, and per-asset
 * toggles for sale and limited packs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameConfig", menuName = "GameData/GameConfig")]
public class GameConfig : ScriptableObject
{
    public const int StoryMapLevelBoss = 10;

    public static int SpecialGiveTicket = 1;

    public static int SpecialPurchaseTimesMax = 2;

    public bool SalePackEnable;

    public bool LimitedPackEnable;

    public const int ResumeCountTime = 3;

    public const float ReviveExpiredTime = 5f;

    public const int ReviveGemCost1 = 5;

    public const int ReviveGemCost2 = 15;
}
