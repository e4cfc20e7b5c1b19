/*
 * Builds and refreshes the daily reward list. On show it reads the stored checked day and check-in
 * date. The first time, it spawns one DailyRewardItem per configured reward; on later calls it
 * re-initialises the cached items in place. The item that reports itself as the current day
 * receives the shared selection border. GetRewardSprite maps a reward type and its extra number to
 * one of the serialized sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using Sydelio;
using Sydelio.Common;

/// <summary>
/// Daily reward panel.
/// </summary>
public class DailyRewardPanel : MonoFrame
{
    /// <summary>
    /// The checked day.
    /// </summary>
    public int CheckedDay;

    [Header("Reward Data")]

    [SerializeField]
    DailyRewardData rewardData;

    [Header("Reward UIs")]
    /// <summary>
    /// The list content.
    /// </summary>
    [SerializeField]
    RectTransform listContent;
    /// <summary>
    /// The selected border.
    /// </summary>
    [SerializeField]
    Transform selectedBorder;

    [Header("Reward Prefab")]
    [SerializeField]
    GameObject rewardPrefab;

    [Header("Reward Sprites")]
    [SerializeField]
    Sprite coinSprite;
    [SerializeField]
    Sprite gemSprite;
    [SerializeField]
    Sprite oakChestSprite;
    [SerializeField]
    Sprite ironChestSprite;
    [SerializeField]
    Sprite mapleChestSprite;
    [SerializeField]
    Sprite specialChestSprite;

    DailyRewardItem[] rewardItems;

    /// <summary>
    /// Show the specified arrayData and animate.
    /// </summary>
    /// <param name="arrayData">Array data.</param>
    /// <param name="animate">If set to <c>true</c> animate.</param>
    #region implemented abstract members of MonoFrame
    public override void Show(object arrayData = null, bool animate = true)
    {
        base.Show(arrayData, animate);
        UpdateData();
    }
    #endregion

    /// <summary>
    /// Returns null for EGG, MATERIAL, SWORD, MULTI_DROP_RATE_S and any unlisted type, so callers
    /// must cope with no sprite. For CHEST, additionInfo picks the art: 2 gives maple, 3 iron and 4
    /// special, and any other value, such as 0 or 1, falls back to oak. COIN and MULTI_COIN share
    /// the coin sprite.
    /// </summary>
    public Sprite GetRewardSprite(RewardType type, int additionInfo)
    {
        switch (type)
        {
            case RewardType.CHEST:
                switch (additionInfo)
                {
                    case 2:
                        return mapleChestSprite;

                    case 3:
                        return ironChestSprite;

                    case 4:
                        return specialChestSprite;

                    default:
                        return oakChestSprite;
                }

            case RewardType.EGG:
                break;

            case RewardType.MATERIAL:
                break;

            case RewardType.COIN:
                return coinSprite;
            case RewardType.GEM:
                return gemSprite;

            case RewardType.SWORD:
                break;

            case RewardType.MULTI_COIN:
                return coinSprite;
            case RewardType.MULTI_DROP_RATE_S:
                break;
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Updates the data.
    /// </summary>
    public void UpdateData()
    {
        var checkedDay = PrefData.DailyRewardChecked;
        var checkedDate = PrefData.DailyRewardCheckinDate;

        // The list is built only while no items are cached. After that, the else branch re-inits
        // by index, which relies on rewardItems and lsDailyReward keeping the same order and
        // count.
        if (rewardItems == null || rewardItems.Length == 0)
        {
            // Clear list content
            listContent.ClearChilds();

            // Show data from configuration
            for (int i = 0; i < rewardData.lsDailyReward.Count; i++)
            {
                var obj = rewardPrefab.Spawn(listContent);

                obj.transform.localScale = Vector3.one;

                var item = obj.GetComponent<DailyRewardItem>();
                // Each item gets checkedDay + 1 along with the stored day and date; for example, a
                // stored day of 3 passes 4, 3 and the date.
                item.Init(rewardData.lsDailyReward[i], checkedDay + 1, checkedDay, checkedDate);
                // Select current day
                if (item.IsCurrentDay)
                {
                    selectedBorder.gameObject.SetActive(true);
                    selectedBorder.SetParent(item.transform);
                    // Moving the border to the first sibling makes the UI draw it before, and so
                    // behind, the item's other children.
                    selectedBorder.SetAsFirstSibling();
                    selectedBorder.transform.localScale = Vector3.one;
                    selectedBorder.localPosition = Vector3.zero;
                }
            }

            // Caches the spawned items so later calls take the re-init path instead of respawning.
            rewardItems = listContent.GetComponentsInChildren<DailyRewardItem>();
        }
        else
        {
            // Update data in UIs
            for (int i = 0; i < rewardItems.Length; i++)
            {
                rewardItems[i].Init(rewardData.lsDailyReward[i], checkedDay + 1, checkedDay, checkedDate);
            }
        }
    }
}
