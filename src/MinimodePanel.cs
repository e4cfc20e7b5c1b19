/*
 * Drives the mini-mode season screen: the season's date range, progress toward three targets and
 * the reward image, plus buttons to open a mode, view a mode's reward dialog or claim the reward.
 * Show activates the frame and calls UpdateData, which rebuilds every label and button state from
 * DataManager's current season and the per-season amounts saved in PrefData. Claiming deducts each
 * target's requirement from those amounts and then refreshes again. currentMode is shared by the
 * mode buttons and the info buttons, and it decides whether an info click opens the reward dialog
 * or closes it.
 */
using DG.Tweening;
using Sydelio.Common;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MinimodePanel : MonoFrame
{
    [SerializeField]
    [Header("UI References")]
    private TMP_Text txtDateRemain;

    [SerializeField]
    private Image imgReward;

    [Space(5)]
    [SerializeField]
    private MiniModeRewardDialog rewardDialog;

    [Space(5)]
    [SerializeField]
    private ButtonBase btnDefendMode;

    [SerializeField]
    private ButtonBase btnDefendModeInfo;

    [SerializeField]
    private ButtonBase btnMatrixMode;

    [SerializeField]
    private ButtonBase btnMatrixModeInfo;

    [SerializeField]
    private ButtonBase btnJumpQuestMode;

    [SerializeField]
    private ButtonBase btnJumpQuestModeInfo;

    [SerializeField]
    [Header("UI Bottom References")]
    private TMP_Text txtTarget1;

    [SerializeField]
    private TMP_Text txtTarget2;

    [SerializeField]
    private TMP_Text txtTarget3;

    [SerializeField]
    private ButtonBase btnClaim;

    [Header("Dialog Anchor position")]
    [SerializeField]
    private RectTransform rectP1;

    [SerializeField]
    private RectTransform rectP2;

    [SerializeField]
    private RectTransform rectP3;

    [Space(5)]
    [SerializeField]
    Sprite _eggRewardSprite;

    /// <summary>
    /// Fixed height of the reward image; UpdateRewardImage derives the width from the sprite's
    /// aspect ratio.
    /// </summary>
    [SerializeField]
    [Range(50, 200)]
    float _rewardHeight = 87;

    /// <summary>
    /// Last mode chosen by either a mode button or an info button; the info handlers compare
    /// against it to toggle the dialog.
    /// </summary>
    public MiniModeType currentMode { get; private set; }

    /// <summary>
    /// Each button gets one handler: info buttons toggle the reward dialog at their own anchor,
    /// mode buttons open the equipment mini-mode panel, and claim redeems the reward.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        //Register button events

        // Register info buttons events
        btnDefendModeInfo.onClick.AddListener(OnButtonDefendInfoClicked);
        btnMatrixModeInfo.onClick.AddListener(OnButtonMatrixInfoClicked);
        btnJumpQuestModeInfo.onClick.AddListener(OnButtonJQInfoClicked);

        // Register Mode buttons events
        btnDefendMode.onClick.AddListener(OnButtonDefendClicked);
        btnMatrixMode.onClick.AddListener(OnButtonMatrixClicked);
        btnJumpQuestMode.onClick.AddListener(OnButtonJQClicked);
        btnClaim.onClick.AddListener(OnButtonClaimClicked);
    }

    void UpdateData()
    {
        // Runs before CurrentSeason is read, so every value below comes from the refreshed season.
        DataManager.instance.UpdateCurrentSeason();

        var currentSeason = DataManager.instance.CurrentSeason;
        // Without a season, progress shows placeholders, the reward image is hidden, and the claim
        // button and all three mode buttons are disabled.
        if (currentSeason == null)
        {
            txtDateRemain.text = "Season ended";
            txtTarget1.text = "???/???";
            txtTarget2.text = "???/???";
            txtTarget3.text = "???/???";

            imgReward.enabled = false;
            btnClaim.SetState(false);
            btnDefendMode.SetState(false);
            btnMatrixMode.SetState(false);
            btnJumpQuestMode.SetState(false);
        }
        else
        {
            var fromDate = Convert.ToDateTime(DataManager.instance.CurrentSeason.FromDate);
            var toDate = Convert.ToDateTime(DataManager.instance.CurrentSeason.ToDate);
            // The start shows day and month only; the end adds the four-digit year.
            txtDateRemain.text = string.Format("{0:dd/MM} - {1:dd/MM/yyyy}", fromDate, toDate);

            // Saved progress for the current season, keyed per target; the keys match the ones
            // ChangeRewardAmount writes.
            int t1 = PrefData.GetCurrentSeasonAmount("TARGET1_AMOUNT");
            int t2 = PrefData.GetCurrentSeasonAmount("TARGET2_AMOUNT");
            int t3 = PrefData.GetCurrentSeasonAmount("TARGET3_AMOUNT");

            txtTarget1.text = string.Format("{0}/{1}", t1, DataManager.instance.CurrentSeason.Target1No);
            txtTarget2.text = string.Format("{0}/{1}", t2, DataManager.instance.CurrentSeason.Target2No);
            txtTarget3.text = string.Format("{0}/{1}", t3, DataManager.instance.CurrentSeason.Target3No);

            btnDefendMode.SetState(true);
            btnMatrixMode.SetState(true);
            btnJumpQuestMode.SetState(true);
            // Claim is enabled only when all three amounts reach their targets; for example 10/10,
            // 5/5 and 3/4 keeps it disabled.
            btnClaim.SetState(t1 >= DataManager.instance.CurrentSeason.Target1No
                && t2 >= DataManager.instance.CurrentSeason.Target2No
                && t3 >= DataManager.instance.CurrentSeason.Target3No);

            if (DataManager.instance.CurrentSeason.Reward.Type == RewardType.EGG)
            {
                UpdateRewardImage(_eggRewardSprite);
            }
            else if (DataManager.instance.CurrentSeason.Reward.Type == RewardType.CHEST)
            {
                // Chest rewards show the matching chest's shop sprite, falling back to the egg
                // sprite when the cache returns null.
                SMChest chest = DataManager.instance.ChestBaseData.ListChest.Find(c => c.Id.Equals(DataManager.instance.CurrentSeason.Reward.RewardId));
                Sprite s = Global.Instance.SpriteCache.GetShopUISprite(chest.ImageName);
                UpdateRewardImage(s ?? _eggRewardSprite);
            }
        }
    }

    void UpdateRewardImage(Sprite sprite)
    {
        var size = new Vector2(sprite.rect.width, sprite.rect.height);
        // Keeps the aspect ratio at the fixed height: a 200x100 sprite with height 87 gives a
        // width of 87 * 200 / 100 = 174.
        var ratio = _rewardHeight * size.x / size.y;
        imgReward.rectTransform.sizeDelta = new Vector2(ratio, _rewardHeight);
        imgReward.sprite = sprite;
        imgReward.enabled = true;
    }

    public override void Show(object arrayData, bool animated)
    {
        // arrayData and animated are not read; showing only activates the object if needed and
        // refreshes the data.
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        UpdateData();
    }

    void ChangeRewardAmount(int target, int amount)
    {
        // Nothing is written when there is no active season.
        if (DataManager.instance.CurrentSeason == null) return;
        // Any target other than 1 or 2 maps to the third key.
        string key = target == 1 ? "TARGET1_AMOUNT" :
                     target == 2 ? "TARGET2_AMOUNT" :
                                  "TARGET3_AMOUNT";
        PrefData.AddCurrentSeasonAmount(key, amount);
    }

    #region ================== BUTTON HANDLERS =========
    void OnButtonClaimClicked()
    {
        if (DataManager.instance.CurrentSeason.Reward.Type == RewardType.CHEST)
        {
            var chestBase = DataManager.instance.GetChestInfo(DataManager.instance.CurrentSeason.Reward.RewardId);
            // If the chest lookup fails, nothing is deducted, no popup opens and no refresh runs.
            if (chestBase == null) return;
            // Subtracts each requirement instead of zeroing the amount, so surplus progress
            // carries over: 12 against a target of 10 leaves 2.
            ChangeRewardAmount(1, -DataManager.instance.CurrentSeason.Target1No);
            ChangeRewardAmount(2, -DataManager.instance.CurrentSeason.Target2No);
            ChangeRewardAmount(3, -DataManager.instance.CurrentSeason.Target3No);
            Popup.Instance.ShowPopup<OpenChestPopup>(Global.Instance.PrefabCache.OpenChestPopup, chestBase);
        }
        else
        {
            Utilities.Log("Not chest reward!!!!");
        }

        // Re-evaluates labels and the claim button after the deduction, so claim stays enabled
        // only if the amounts still meet every target.
        UpdateData();
    }
    void OnButtonDefendClicked()
    {
        currentMode = MiniModeType.DEFEND;
        // Records the mode, so a later info click on this same mode opens the dialog rather than
        // closing it.
        Menu.Instance.ShowEquipmentMiniMode(MiniModeType.DEFEND);
    }

    void OnButtonMatrixClicked()
    {
        currentMode = MiniModeType.MATRIX;
        Menu.Instance.ShowEquipmentMiniMode(MiniModeType.MATRIX);
    }

    void OnButtonJQClicked()
    {
        currentMode = MiniModeType.JUMPQUEST;
        Menu.Instance.ShowEquipmentMiniMode(MiniModeType.JUMPQUEST);
    }

    void OnButtonDefendInfoClicked()
    {
        // A second click on the same mode's info while the dialog is open closes it; otherwise the
        // dialog is shown for this mode at its anchor.
        if (currentMode == MiniModeType.DEFEND && rewardDialog.gameObject.activeSelf)
        {
            rewardDialog.gameObject.SetActive(false);
            return;
        }

        currentMode = MiniModeType.DEFEND;
        rewardDialog.Show(MiniModeType.DEFEND, rectP1, false);
    }

    void OnButtonMatrixInfoClicked()
    {
        if (currentMode == MiniModeType.MATRIX && rewardDialog.gameObject.activeSelf)
        {
            rewardDialog.gameObject.SetActive(false);
            return;
        }

        currentMode = MiniModeType.MATRIX;
        rewardDialog.Show(MiniModeType.MATRIX, rectP2, true);
    }

    void OnButtonJQInfoClicked()
    {
        if (currentMode == MiniModeType.JUMPQUEST && rewardDialog.gameObject.activeSelf)
        {
            rewardDialog.gameObject.SetActive(false);
            return;
        }

        currentMode = MiniModeType.JUMPQUEST;
        rewardDialog.Show(MiniModeType.JUMPQUEST, rectP3, true);
    }
    #endregion
}
