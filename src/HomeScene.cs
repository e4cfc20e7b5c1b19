using System;
using Sydelio.Common;
using UnityEngine;

/// <summary>
/// The home screen's lobby music, badges (mail, achievements, weapon craft) and the daily login check.
/// </summary>
public class HomeScene : MonoBehaviour
{
    [SerializeField] GameObject mailboxNoti;
    [SerializeField] GameObject achievementNoti;
    [SerializeField] GameObject weaponNoti;

    public static HomeScene Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // A count an achievement follows has moved (also on the way home from a level).
        EventDispatcher.AddListener(EventKey.OnUpdateAchievement, UpdateButtonNoti);
        // New server mail has been fetched.
        EventDispatcher.AddListener(EventKey.OnGotNewMessage, UpdateMailboxNoti);
    }

    private void Start()
    {
        SoundManager.instance.PlayLobbyBgm();
        UpdateButtonNoti();
        CheckDailyLogin();
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EventKey.OnUpdateAchievement, UpdateButtonNoti);
        EventDispatcher.RemoveListener(EventKey.OnGotNewMessage, UpdateMailboxNoti);
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// The mail badge shows while new mail waits to be merged or a saved mail is unclaimed.
    /// </summary>
    public void UpdateMailboxNoti()
    {
        if (mailboxNoti == null) return;
        bool hasMail = !string.IsNullOrEmpty(PrefData.UnreadMail);
        if (!hasMail && !string.IsNullOrEmpty(PrefData.MailBox))
        {
            var cache = JsonUtility.FromJson<ServerMessageData>(PrefData.MailBox);
            hasMail = cache != null && cache.Data != null && cache.Data.Exists(m => !m.IsClaim);
        }
        mailboxNoti.SetActive(hasMail);
    }

    public void UpdateButtonNoti()
    {
        UpdateMailboxNoti();
        var data = DataManager.instance;
        if (data == null) return;
        if (achievementNoti) achievementNoti.SetActive(data.HasAchievementClaimable());
        if (weaponNoti) weaponNoti.SetActive(data.HasWeaponCraftNotification());
    }

    /// <summary>
    /// On the first home visit of a new day (the last claim was before today) the daily reward
    /// panel opens, once the tutorial is done; after day 7 the count starts again at day 1.
    /// </summary>
    public void CheckDailyLogin()
    {
        if (!PrefData.PlayedTutorial || Menu.Instance == null) return;
        if (PrefData.DailyRewardCheckinDate.Date < DateTime.Now.Date)
        {
            if (PrefData.DailyRewardChecked >= 7) PrefData.DailyRewardChecked = 0;
            Menu.Instance.ShowDailyRewardPanel();
        }
    }
}
