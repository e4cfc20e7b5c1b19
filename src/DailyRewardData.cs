/*
 * Asset data for daily rewards: progress fields (currentDay, playedDay, and lastCheckin kept as a
 * string) plus a per-day list of reward entries, each a value with a RewardType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (fileName = "DailyRewardData", menuName = "GameData/DailyRewardData")]
public class DailyRewardData : ScriptableObject
{
    public int currentDay;
    public int playedDay;
    public string lastCheckin;

    public List<DailyRewardInfor> lsDailyReward;
}

[Serializable]
public class DailyRewardInfor
{
	public int day;
	public List<DailyRewardReward> lsReward = new List<DailyRewardReward>();
}

[Serializable]
public class DailyRewardReward
{
	public int value;
	public RewardType type;
}
