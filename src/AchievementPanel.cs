using System.Collections.Generic;
using Sydelio.Common;
using UnityEngine;

/// <summary>
/// The achievement screen opened from the menu: one row per achievement.
/// </summary>
public class AchievementPanel : MonoFrame
{
    [SerializeField]
    private RectTransform listContent;

    [SerializeField]
    private AchievementItem itemPrefab;

    private List<AchievementItem> items = new List<AchievementItem>();

    /// <summary>
    /// The rows are made on the first show; every show redraws them from the current progress.
    /// </summary>
    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
        var achievements = DataManager.instance.AchievementData.lsAchievementInfor;
        for (int i = 0; i < achievements.Count; i++)
        {
            if (i == items.Count)
            {
                items.Add(Instantiate(itemPrefab, listContent));
            }
            items[i].Init(achievements[i]);
        }
    }
}
