/*
 * Shows one day's reward card and pays it out. Init fills the text and icon, marks every day up to
 * the last claimed one, and shows the claim button only on the current day. Claim adds the coins
 * or gems and saves the day and date it ran, so the next Init on the same calendar day leaves the
 * button disabled.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the daily reward list. The current day can be claimed once per calendar day.
/// </summary>
public class DailyRewardItem : MonoBehaviour
{
    [SerializeField] private TMP_Text txtDay;
    [SerializeField] private TMP_Text txtValue;
    [SerializeField] private Image imgReward;
    [SerializeField] private GameObject claimedMark;
    [SerializeField] private ButtonBase btnClaim;

    private DailyRewardInfor info;

    public bool IsCurrentDay { get; private set; }

    private void Awake()
    {
        btnClaim.onClick.AddListener(Claim);
    }

    public void Init(DailyRewardInfor info, int currentDay, int checkedDay, DateTime checkedDate)
    {
        this.info = info;
        IsCurrentDay = info.day == currentDay;
        txtDay.text = "Day " + info.day;
        if (info.lsReward.Count > 0)
        {
            var reward = info.lsReward[0];
            txtValue.text = reward.value.ToString();
            // The icon comes from the parent DailyRewardPanel; outside one, the sprite stays as it
            // was.
            var panel = GetComponentInParent<DailyRewardPanel>();
            if (panel != null)
            {
                imgReward.sprite = panel.GetRewardSprite(reward.type, reward.value);
            }
        }
        claimedMark.SetActive(info.day <= checkedDay);
        btnClaim.gameObject.SetActive(IsCurrentDay);
        // Compares calendar dates, not elapsed hours: a claim at 23:59 yesterday still allows one
        // at 00:01 today.
        btnClaim.interactable = IsCurrentDay && checkedDate.Date < DateTime.Now.Date;
    }

    private void Claim()
    {
        // Only coin, multi-coin and gem rewards are paid here; other reward types are skipped.
        foreach (var reward in info.lsReward)
        {
            if (reward.type == RewardType.COIN || reward.type == RewardType.MULTI_COIN)
            {
                PrefData.UpdateCoin(reward.value);
            }
            else if (reward.type == RewardType.GEM)
            {
                PrefData.UpdateGem(reward.value);
            }
        }
        PrefData.DailyRewardChecked = info.day;
        PrefData.DailyRewardCheckinDate = DateTime.Now;
        btnClaim.interactable = false;
        claimedMark.SetActive(true);
    }
}
