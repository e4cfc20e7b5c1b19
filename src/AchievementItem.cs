using Sydelio.SwordMan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement's row: its icon, name, progress against the current tier's target, and a claim
/// button shown while a done tier waits to be claimed.
/// </summary>
public class AchievementItem : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private TMP_Text txtName;
    [SerializeField] private TMP_Text txtProgress;
    [SerializeField] private ButtonBase btnClaim;

    private AchievementInfor info;

    private void Awake()
    {
        btnClaim.onClick.AddListener(Claim);
    }

    public void Init(AchievementInfor info)
    {
        this.info = info;
        icon.sprite = Global.Instance.SpriteCache.GetAchievementIcon(info.id);
        txtName.text = info.name;
        int target = info.CurrentState.target;
        txtProgress.text = Mathf.Min(info.progress, target) + "/" + target;
        btnClaim.gameObject.SetActive(info.CanClaim());
    }

    /// <summary>
    /// Gives the reward of the first done tier not yet claimed, once, and saves the claim.
    /// </summary>
    private void Claim()
    {
        var state = info.lsState.Find(s => s.IsDone && !s.IsClaimed);
        if (state == null) return;
        if (state.rewardType == RewardType.GEM)
        {
            PrefData.UpdateGem(state.reward);
        }
        else
        {
            PrefData.UpdateCoin(state.reward);
        }
        state.IsClaimed = true;
        DataManager.instance.AchievementData.Save();
        Init(info);
    }
}
