/*
 * Turns each game event into one Debug.Log line of the form "[Tracking] name: key=value ...".
 * Every public method formats its own parameters and passes them to Log. Progress and session
 * events read the zone, level and total play time from PrefData at call time, not from their
 * arguments.
 */
using UnityEngine;

/// <summary>
/// Analytics. No analytics SDK is named in the game's code, so this plain stand-in only writes
/// each event to the log.
/// </summary>
public static class Tracking
{
    public enum AdsType
    {
        BonusIngame,
        OpenChestIShop,
        Revive,
        x2RewardIngame,
        SkipCraft,
    }

    public enum UserProperties
    {
        user_id,
    }

    static void Log(string name, string parameters)
    {
        Debug.Log(string.Format("[Tracking] {0}: {1}", name, parameters));
    }

    public static void LogRewardAds(AdsType type, bool success)
    {
        Log("reward_ads", string.Format("type={0} success={1}", type, success));
    }

    public static void LogCharacter(string id, int level)
    {
        Log("character", string.Format("id={0} level={1}", id, level));
    }

    public static void LogWeapon(string id, int level)
    {
        Log("weapon", string.Format("id={0} level={1}", id, level));
    }

    public static void LogProgress(EnemyMode mode, bool win, bool firstWin = false)
    {
        // Enum values print by name and bools as True or False, so a first win logs win=True
        // first_win=True.
        Log("progress", string.Format("zone={0} level={1} mode={2} win={3} first_win={4}", PrefData.CurrentZone, PrefData.CurrentLevel, mode, win, firstWin));
    }

    public static void TrackingUserProperty(UserProperties property, string value)
    {
        Log("user_property", string.Format("{0}={1}", property, value));
    }

    public static void TrackingSession()
    {
        Log("session", string.Format("play_time={0}", PrefData.TrackingPlayTotalTime));
    }

    public static void LogMaterial(string id, int amount, SMScene scene)
    {
        Log("material", string.Format("id={0} amount={1} scene={2}", id, amount, scene));
    }

    public static void LogTutorial(TutorialStep step)
    {
        // Only the step's name is logged, with no key=value pair.
        Log("tutorial", step.ToString());
    }
}
