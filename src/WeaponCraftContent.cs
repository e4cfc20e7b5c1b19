/*
 * Runs the crafting view for one selected weapon: its next-level stats, required materials, a
 * countdown while crafting, and the ways to finish early. OnUpdateWeaponInfo stores the weapon and
 * resets the view. Update then polls PrefData each frame, showing the remaining time and running
 * the craftsman animation with its repeating sound and periodic material particles. It calls
 * ForceCraft once the duration has passed. Craft, gem and reward video buttons start a craft, pay
 * to finish it, or shorten it. DataManager's ForceCraft callback refreshes the extend panels and
 * shows the success popup.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponCraftContent : MonoBehaviour
{
    [SerializeField]
    private SuccessCraftingPanel successPanel = null;

    [SerializeField] private ParticleSystem crafting = null;
    [SerializeField] private Spine.Unity.SkeletonGraphic craftMan = null;
    [SerializeField] private Color colorNotEnoughSpells;

    [SerializeField] private WeaponBagPanel weaponBagPanel = null;
    [SerializeField]
    private WeaponExtendContent _weaponExtendContent = null;
    [SerializeField]
    private MaterialPackContent materialPackContent = null;
    [SerializeField]
    private ScrollListInventory<WeaponInfor> scrollListInventory = null;

    [SerializeField, Header("Bottom Content")]
    private RectTransform bottomParent = null;
    [SerializeField]
    private RectTransform bottomContent1 = null;
    [SerializeField]
    private RectTransform bottomContent2 = null;
    [SerializeField]
    private TextMeshProUGUI txtTimeCrafCountdown = null;
    [SerializeField]
    private ButtonBase btnCraft = null;
    [SerializeField]
    private ButtonBase btnSkip = null;
    [SerializeField]
    private ButtonBase btnOpenNow = null;

    [SerializeField, Header("Weapon Infor")]
    private TextMeshProUGUI[] weaponInfo = null;

    [Header("Not Craft")]
    [SerializeField]
    private RectTransform BottomNotCraft = null;
    [Header("Crafting")]
    [SerializeField]
    private RectTransform BottomCrafting = null;


    [Header("Other")]
    [SerializeField]
    private TextMeshProUGUI txtCommingSoon = null;
    [SerializeField]
    private Image imgBottomWeapon = null;
    [SerializeField]
    private ButtonBase btnDesc = null;

    /// <summary>
    /// The weapon last passed to OnUpdateWeaponInfo; while null, Update stays idle and OnEnable
    /// skips the reload.
    /// </summary>
    private WeaponInfor weaponInfor;

    string craftManAnimation = "Action";

    /// <summary>
    /// True while the craft animation should run; PlaySequence checks it on each repeat to decide
    /// whether to continue.
    /// </summary>
    bool isDoingCraftAnim = false;
    /// <summary>
    /// True while a PlaySequence chain is pending, so DoCrafting never starts a second one.
    /// </summary>
    bool isPlaySESequence = false;
    /// <summary>
    /// Last reduction shown on the skip button, so Update rewrites its text only when the value
    /// changes.
    /// </summary>
    float reduceTimeVideoReward = 0;

    /// <summary>
    /// Plays the clip once and schedules itself again after rate seconds, ignoring time scale,
    /// until isDoingCraftAnim is false; it then stops the audio and clears isPlaySESequence.
    /// </summary>
    void PlaySequence(AudioSource audio, AudioClipInfor infor, float rate)
    {
        if (!isDoingCraftAnim)
        {
            audio.Stop();
            isPlaySESequence = false;
            return;
        }
        isPlaySESequence = true;
        audio.loop = false;
        audio.clip = infor.Clip;
        audio.volume = infor.Volume;
        audio.Play();
        DOVirtual.DelayedCall(rate, () => PlaySequence(audio, infor, rate), true);

    }

    void DoCrafting(bool state)
    {
        // The flag is set before the sound check, so a chain already running picks up the new
        // state on its next repeat, at most 0.33 s later.
        isDoingCraftAnim = state;
        var audio = craftMan.GetComponent<AudioSource>();
        if (!isPlaySESequence)
        {
            PlaySequence(audio, SoundManager.instance.renKiem, 0.33f);
        }
        if (craftMan == null)
        {
            Debug.Log("Null CraftMan");
            return;
        }

        craftMan.gameObject.SetActive(state);
        if (craftMan.AnimationState == null)
        {
            Debug.Log("Null CraftMan AnimationState");
            return;
        }

        if (state)
        {
            craftMan.AnimationState.SetAnimation(0, craftManAnimation, true);
        }
        else
        {
            craftMan.AnimationState.ClearTrack(0);
        }
    }

    void Awake()
    {
        // The description button toggles its child named Board and restarts that board's scroll
        // each time.
        btnDesc.onClick.AddListener(delegate
        {
            var pannel = btnDesc.transform.Find("Board").gameObject;
            pannel.SetActive(!pannel.activeInHierarchy);
            pannel.GetComponent<ScrollImageComponent>().DoScroll();
        });
    }

    private void OnEnable()
    {
        // Re-enabling starts with the craftsman hidden, then reloads the stored weapon so the
        // bottom panel and materials match the current crafting state.
        DoCrafting(false);
        crafting.Play();

        if (weaponInfor != null)
        {
            RealoadWeaponInfor(weaponInfor);
        }
    }

    private void OnCountDownCraftTime(string time)
    {
        txtTimeCrafCountdown.text = time;
    }

    private void ShowCommingSoon(bool state)
    {
        txtCommingSoon.gameObject.SetActive(state);
        bottomParent.gameObject.SetActive(!state);
    }

    private void OnOpenNow()
    {
        // Gems are checked against the amount for the remaining time; on success they are deducted
        // first and the craft is finished at once.
        int requireGems = weaponInfor.GetGemRemainToSkip();

        if (PrefData.CurrentGem < requireGems)
        {
            NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH GEMS!", NotificationText.NoticeType.Error);
            return;
        }

        PrefData.UpdateGem(-requireGems, SMScene.Sword, true);
        ForceCraft(weaponInfor);
    }

    private void ShowSuccess()
    {
        var swordSprite = Global.Instance.SpriteCache.GetSwordSprite(weaponInfor.Id);
        Popup.Instance.ShowPopup<SuccessCraftingPanel>(successPanel.gameObject
            , new SuccessCraftingPanel.Params(swordSprite, weaponInfor.Name
            , isSpell: false));
    }

    void RealoadWeaponInfor(WeaponInfor weaponInfor)
    {
        OnUpdateWeaponInfo(weaponInfor);
    }

    public void OnUpdateWeaponInfo(WeaponInfor weaponInfor)
    {
        // A level above -1 switches the extend panel to its first tab.
        if (weaponInfor.currentLevel > -1)
        {
            _weaponExtendContent.OnTheBtnTabSelected(0);
        }

        this.weaponInfor = weaponInfor;

        var unlockType = weaponInfor.UnlockType;
        var materialInfo = weaponInfor.UnlockMaterial;

        var nextLevelInfor = weaponInfor.GetNextLevelInfor();
        if (nextLevelInfor != null)
        {
            weaponInfo[0].text = "+" + nextLevelInfor.DmgMin + " DMG";
            weaponInfo[1].text = "+" + nextLevelInfor.CritPercent + " CRIT CHANCE";
            weaponInfo[2].text = "+" + nextLevelInfor.ExtraHP + " MAX HP";
            weaponInfo[3].text = "+" + nextLevelInfor.DmgCrit + " CRIT DMG";
            weaponInfo[4].text = nextLevelInfor.Cost.ToString();
            // The cost is shown in colorNotEnoughSpells when it exceeds the sword spells held.
            weaponInfo[4].color = nextLevelInfor.Cost <= PrefData.CurrentSpellsSword ? Color.white : colorNotEnoughSpells;
        }

            // Crafting counts as in progress while elapsed time is below CraftDuration; this picks
            // the bottom panel and hides material details.
            var isCraft = weaponInfor.GetTimeFromCraftingToNow() < weaponInfor.CraftDuration;
        OpenBottomCrafting(isCraft);

        if (unlockType == WeaponUnlockType.ComingSoon)
        {
            ShowCommingSoon(true);
        }
        else if (txtCommingSoon.gameObject.activeInHierarchy)
        {
            ShowCommingSoon(false);
        }

        materialPackContent.Update3Materials(materialInfo, !isCraft);
        // Resetting the effect flag and stopping coroutines cancels any pending particle call, so
        // Update can schedule a fresh one.
        isDoingEffectRise = false;
        DoCrafting(false);
        StopAllCoroutines();
    }

    /// <summary>
    /// Does nothing unless PrefData reports this weapon as crafting. Once elapsed time reaches the
    /// duration, the craft is completed through the same ForceCraft path used for gems.
    /// </summary>
    void Update()
    {
        // processing crafting
        if (weaponInfor == null || (weaponInfor!= null && !PrefData.HasWeaponCrafting(weaponInfor.n_Id)))
        {
            return;
        }

        if(weaponInfor.currentLevel > -1)
        {
            _weaponExtendContent.OnTheBtnTabSelected(0);
        }

        var timeDelta = weaponInfor.GetTimeFromCraftingToNow();
        if (timeDelta >= weaponInfor.CraftDuration)
        {
            ForceCraft(weaponInfor);
            DoCrafting(false);
        }
        else if (timeDelta < weaponInfor.CraftDuration)
        {
            txtTimeCrafCountdown.text = Utilities.ConvertToTimeFormat2(weaponInfor.CraftDuration - timeDelta);
            var requireGems = weaponInfor.GetGemRemainToSkip();
            (btnOpenNow.transform.GetChild(2).GetComponent<TextMeshProUGUI>()).text = requireGems.ToString();
             
            // Only one delayed rise is pending at a time, so particles fly about every 3 seconds
            // while crafting.
            if (!isDoingEffectRise)
            {
                isDoingEffectRise = true;
                StartCoroutine(DelayCall(3f, delegate
                {
                    materialPackContent.DoEffectRiseToTarget();
                    isDoingEffectRise = false;
                }));
            }
            if (!isDoingCraftAnim)
            {
                DoCrafting(true);
            }
        }

        var reduceTimes = PrefData.GetWeaponCraftingReduceTimes(weaponInfor.n_Id);
        float calcReduceTime = TimeDefined.GetReduceTime(reduceTimes, (int)weaponInfor.CraftDuration);
        // A change in reduce count or duration updates the label; otherwise it is left alone.
        if (calcReduceTime != reduceTimeVideoReward)
        {
            reduceTimeVideoReward = calcReduceTime;
            btnSkip.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("Skip {0}s", reduceTimeVideoReward);
        }
    }

    bool isDoingEffectRise = false;

    IEnumerator DelayCall(float time, System.Action action)
    {
        yield return Yielder.Get(time);
        action();
    }

    /// <summary>
    /// DataManager completes the craft and then calls OnFinishCraft. When isShowExtend is true,
    /// that refreshes the stats and skins tabs, updates the left info panel with level currentLevel
    /// + 1, and shows the success popup.
    /// </summary>
    public void ForceCraft(WeaponInfor weaponInfor, bool isShowExtend = true)
    {
        DataManager.instance.ForceCraft(weaponInfor, () => OnFinishCraft(isShowExtend));
    }

    private void OnFinishCraft(bool isShowExtend = true)
    {
        if (isShowExtend)
        {
            // Show extend content
            _weaponExtendContent.StatsContent.OnChangeInventoryData(weaponInfor);
            _weaponExtendContent.SkinsContent.OnChangeInventoryData(weaponInfor);

            _weaponExtendContent.OnTheBtnTabSelected(0);
            weaponBagPanel.InventoryLeftPanelInfo.UpdateWeaponInfo(weaponInfor.currentLevel + 1,weaponInfor.Name, Global.Instance.SpriteCache.GetSwordSprite(weaponInfor.Id));
            ShowSuccess();
            DoCrafting(false);
        }
    }

    void AssignEventButton()
    {
        btnCraft.onClick.AddListener(OnCraftClicked);
        btnOpenNow.onClick.AddListener(OnOpenNow);
        btnSkip.onClick.AddListener(OnBtnSkipAdsClicked);
    }

    /// <summary>
    /// bottomContent1 and bottomContent2 are mutually exclusive; the second shows while crafting.
    /// </summary>
    private void OpenBottomCrafting(bool state)
    {
        bottomContent1.gameObject.SetActive(!state);
        bottomContent2.gameObject.SetActive(state);
    }

    void OnBtnSkipAdsClicked()
    {
        // Only a completed reward video shortens the craft; both outcomes are logged for tracking.
        Sydelio.Common.Ads.ShowRewardVideo("reduce_crafting_time", () =>
        {
            ReduceCraftingTime();
            Tracking.LogRewardAds(Tracking.AdsType.SkipCraft, true);
        }, () =>
        {
            Tracking.LogRewardAds(Tracking.AdsType.SkipCraft, false);
        });
    }

    void ReduceCraftingTime()
    {

        // If the reduction covers the rest, the craft finishes now. For example, 100 s left with a
        // 300 s reduction calls ForceCraft, while 500 s left passes 300 and the current count to
        // DecreaseCraftingTime.
        float remainTime = weaponInfor.CraftDuration - weaponInfor.GetTimeFromCraftingToNow();
        int reduceTimes = PrefData.GetWeaponCraftingReduceTimes(weaponInfor.n_Id);
        float calcReduceTime = TimeDefined.GetReduceTime(reduceTimes, (int)weaponInfor.CraftDuration);
        if (remainTime <= calcReduceTime)
        {
            ForceCraft(weaponInfor);
            return;
        }
        weaponInfor.DecreaseCraftingTime((int)calcReduceTime, reduceTimes);
        RefreshSkipByAds();
    }

    void RefreshSkipByAds()
    {
        float remainTime = weaponInfor.CraftDuration - weaponInfor.GetTimeFromCraftingToNow();
        int reduceTimes = PrefData.GetWeaponCraftingReduceTimes(weaponInfor.n_Id);
        float calReduceTime = TimeDefined.GetReduceTime(reduceTimes, (int)weaponInfor.CraftDuration);
        // Shows the next reduction formatted by ConvertToTimeFormat2.
        btnSkip.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("Skip {0}", Utilities.ConvertToTimeFormat2(calReduceTime));
    }

    void OnCraftClicked()
    {
        // Materials are checked first, then sword spells against the first level's cost. Only when
        // both pass does the bottom switch to crafting, the tutorial step advance, DataManager
        // start the craft, and the slots refresh with details hidden and the particle effect
        // played.
        if (weaponInfor.CheckCraftable())
        {
            if(PrefData.CurrentSpellsSword < weaponInfor.LevelInfors[0].Cost)
            {
                NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH SWORD SPELLS!", NotificationText.NoticeType.Error);
                return;
            }
            OpenBottomCrafting(weaponInfor.CheckCraftable());
            if (Global.Instance.GameMode == GameMode.Tutorial)
            {
                GameManager.Instance.TutorialUIStep += 1;
            }

            DataManager.instance.CraftWeapon(weaponInfor);
            materialPackContent.Update3Materials(weaponInfor.UnlockMaterial, false, true);
        }
        else
        {
            NotificationText.Instance.Show("Not enough material", NotificationText.NoticeType.Error);
        }
    }

    void Start()
    {
        // Button handlers are added in Start, which runs once after Awake, so each is added a
        // single time per component.
        AssignEventButton();
    }
}
