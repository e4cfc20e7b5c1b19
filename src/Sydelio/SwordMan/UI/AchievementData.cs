using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sydelio.SwordMan.UI
{
    /// <summary>
    /// The achievements, loaded from Resources "Data/AchievementData".
    /// </summary>
    public class AchievementData : ScriptableObject
    {
        public List<AchievementInfor> lsAchievementInfor = new List<AchievementInfor>();
    }

    /// <summary>
    /// One achievement with its tiers.
    /// </summary>
    [Serializable]
    public class AchievementInfor
    {
        public List<AchievementState> lsState = new List<AchievementState>();

        /// <summary>
        /// True when a tier is done and its reward not yet claimed.
        /// </summary>
        public bool CanClaim()
        {
            return lsState.Exists(s => s.IsDone && !s.IsClaimed);
        }
    }

    [Serializable]
    public class AchievementState
    {
        public bool IsDone;
        public bool IsClaimed;
    }
}
