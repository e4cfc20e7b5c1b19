using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sydelio.SwordMan.UI
{
    /// <summary>
    /// Which of the player's counts an achievement follows.
    /// </summary>
    public enum AchievementType
    {
        Materials,
        Swords,
        SwordLevel,
        HeroLevel
    }

    /// <summary>
    /// The achievements, loaded from Resources "Data/AchievementData".
    /// </summary>
    public class AchievementData : ScriptableObject
    {
        public List<AchievementInfor> lsAchievementInfor = new List<AchievementInfor>();

        /// <summary>
        /// Reads the saved progress and claimed tier counts ("id:value" pairs) back into the tiers.
        /// </summary>
        public void Load()
        {
            var progress = Read(PrefData.Achievements);
            var passed = Read(PrefData.PassedAchievements);
            foreach (var a in lsAchievementInfor)
            {
                progress.TryGetValue(a.id, out a.progress);
                int claimed;
                passed.TryGetValue(a.id, out claimed);
                for (int i = 0; i < a.lsState.Count; i++)
                {
                    a.lsState[i].IsDone = a.progress >= a.lsState[i].target;
                    a.lsState[i].IsClaimed = i < claimed;
                }
            }
        }

        /// <summary>
        /// On EventKey.OnUpdateAchievement: each achievement keeps the highest count the player has
        /// reached, and a tier is done once that reaches its target.
        /// </summary>
        public void UpdateProgress()
        {
            foreach (var a in lsAchievementInfor)
            {
                a.progress = Math.Max(a.progress, GetCount(a.type));
                a.lsState.ForEach(s => s.IsDone = a.progress >= s.target);
            }
            Save();
        }

        public void Save()
        {
            PrefData.Achievements = string.Join(",", lsAchievementInfor.Select(a => a.id + ":" + a.progress));
            PrefData.PassedAchievements = string.Join(",", lsAchievementInfor.Select(a => a.id + ":" + a.lsState.Count(s => s.IsClaimed)));
        }

        static int GetCount(AchievementType type)
        {
            var data = DataManager.instance;
            switch (type)
            {
                case AchievementType.Materials:
                    return data.OwnedMaterials.items.Sum(m => m.Count);
                case AchievementType.Swords:
                    return data.GetTotalWeaponOwned();
                case AchievementType.SwordLevel:
                    return data.OwnedWeapons.Weapons.Max(w => w.currentLevel);
                default:
                    return data.OwnedCharacterData.Datas.Max(c => c.currentLevel);
            }
        }

        static Dictionary<int, int> Read(string saved)
        {
            var values = new Dictionary<int, int>();
            foreach (var pair in saved.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = pair.Split(':');
                values[int.Parse(p[0])] = int.Parse(p[1]);
            }
            return values;
        }
    }

    /// <summary>
    /// One achievement with its tiers.
    /// </summary>
    [Serializable]
    public class AchievementInfor
    {
        public int id;
        public string name;
        public AchievementType type;
        public List<AchievementState> lsState = new List<AchievementState>();

        /// <summary>
        /// The highest count reached (saved, not part of the data asset).
        /// </summary>
        [NonSerialized]
        public int progress;

        /// <summary>
        /// True when a tier is done and its reward not yet claimed.
        /// </summary>
        public bool CanClaim()
        {
            return lsState.Exists(s => s.IsDone && !s.IsClaimed);
        }

        /// <summary>
        /// The first tier not yet claimed, or the last one when all are claimed.
        /// </summary>
        public AchievementState CurrentState
        {
            get { return lsState.Find(s => !s.IsClaimed) ?? lsState[lsState.Count - 1]; }
        }
    }

    [Serializable]
    public class AchievementState
    {
        public int target;
        public RewardType rewardType;
        public int reward;
        public bool IsDone;
        public bool IsClaimed;
    }
}
