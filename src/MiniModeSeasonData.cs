/*
 * Serializable configuration for one mini-mode season: identity, a date range kept as strings,
 * three target numbers, a duration and a section list for each of the defend, matrix and jump
 * modes, and a reward given by type and id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MiniModeSeason
{
    public int SeasonId;
    public string SeasonName;
    public string FromDate;
    public string ToDate;
    public int Target1No;
    public int Target2No;
    public int Target3No;
    public float DefendDuration;
    public float MatrixDuration;
    public float JumpDuration;
    public List<MiniModeSection> DefendSections = new List<MiniModeSection>();
    public List<MiniModeSection> MatrixSections = new List<MiniModeSection>();
    public List<MiniModeSection> JumpSections = new List<MiniModeSection>();
    public SeasonReward Reward = new SeasonReward();
}

[System.Serializable]
public class SeasonReward
{
    public RewardType Type;
    public int RewardId;
}

[System.Serializable]
public class MiniModeSection
{
    [Range(0, 50)]
    public int MinAmount;
    [Range(0, 50)]
    public int MaxAmount;
}
