/*
 * Defines the fixed name strings other code refers to by identifier, grouped as idle and movement,
 * jumps, death, hit, numbered actions and two parallel sets of slot attacks. The class holds no
 * state or methods beyond these values.
 */
using UnityEngine;

public class AnimationDefined
{
    /// <summary>
    /// Because these are const, their values are copied into calling code at compile time, so a
    /// changed string only takes effect once the callers are rebuilt.
    /// </summary>
    public const string IDLE = "Idle_01";
    public const string RUN = "Run_01";
    public const string WALK = "Walk";

    public const string JUMP1 = "Jump_01";
    public const string JUMP11 = "Jump_11";

    public const string JUMP2 = "Jump_02";
	public const string JUMP12 = "Jump_12";

    public const string Dead01 = "Dead_01";

    public const string HIT = "Hit";

    /// <summary>
    /// Identifiers and values don't always share a pattern (S1 values use "_1" while S2 values use
    /// "_01"), so lookups depend on the string value, not on the identifier.
    /// </summary>
    public const string ACTION_S1_01 = "Action_S1_1";
    public const string ACTION_S1_02 = "Action_S1_2";
    public const string ACTION_S2_01 = "Action_S2_01";
    public const string ACTION_S2_02 = "Action_S2_02";
    public const string ACTION_S2_03 = "Action_S2_03";
    public const string ACTION_S3_01 = "Action_S3_02";
    public const string ACTION_S3_02 = "Action_S3_02";
    public const string ACTION_S4_01 = "Action_S4_01";
    public const string ACTION_S4_02 = "Action_S4_02";
    public const string ACTION_S5_01 = "Action_S5_01";
    public const string ACTION_S6_01 = "Action_S6_01";
    public const string ACTION_S6_02 = "Action_S6_02";
    public const string ACTION_S7_01 = "Action_S7_01";
    public const string ACTION_S9_01 = "Action_S9_01";
    public const string ACTION_S10_01 = "Action_S10_01";
	public const string ACTION_S14_01 = "Action_S14_02";

    public const string ACTION_S18_01 = "Action_S18_01";

    public const string ACTION_S20_01 = "Action_S20_01";
    public const string ACTION_S20_02 = "Action_S20_02";

    public const string ACTION_S21_01 = "Action_S21_01";
    public const string ACTION_S21_02 = "Action_S21_02";

    public const string ACTION_S22_01 = "Action_S22_01";
    public const string ACTION_S22_02 = "Action_S22_02";

    public const string ACTION11 = "Action_11";
    public const string ACTION12 = "Action_12";
    public const string ACTION13 = "Action_13";
    public const string ACTION05_01 = "Action_05_01";
    public const string ACTION06_01 = "Action_06_01";
    public const string GO_GATE = "Action_Out_02";

    /// <summary>
    /// Unlike the constants above, these are ordinary static fields, so any code can reassign them
    /// at runtime and every later reader sees the new value; they also cannot serve as switch case
    /// labels.
    /// </summary>
    public static string SLOT2ATTACK1 = "Action_Slot2_1";
    public static string SLOT2ATTACK1CRIT = "Action_Slot2_1Crit";
    public static string SLOT2ATTACK2 = "Action_Slot2_2";
    public static string SLOT2ATTACK3 = "Action_Slot2_3";
    public static string SLOT2ATTACK3BONUS = "Action_Slot2_3Bonus";
    public static string SLOT2ATTACK4 = "Action_Slot2_4";

    /// <summary>
    /// Mirrors the Slot2 set with the same suffixes, differing only in the slot number.
    /// </summary>
    public static string SLOT1ATTACK1 = "Action_Slot1_1";
    public static string SLOT1ATTACK1CRIT = "Action_Slot1_1Crit";
    public static string SLOT1ATTACK2 = "Action_Slot1_2";
    public static string SLOT1ATTACK3 = "Action_Slot1_3";
    public static string SLOT1ATTACK3BONUS = "Action_Slot1_3Bonus";
    public static string SLOT1ATTACK4 = "Action_Slot1_4";

}
