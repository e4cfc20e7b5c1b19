/*
 * Stores game state in PlayerPrefs behind typed static members. Getters fall back to a default
 * when a key is missing, and every setter calls PlayerPrefs.Save at once. Currency changes go
 * through UpdateCurrency, which adds to the stored total, writes it and dispatches the new total.
 * Owned data, weapon crafts, map missions and id lists are kept as JSON or delimited strings.
 * SyncCloudToLocal and SaveLocalToCloud move the same set of keys between PlayerPrefs and a
 * UserData snapshot. The restore, like ResetAllData, ends by dispatching every counter once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Sydelio.CloudData;
using Sydelio.Common;
using UnityEngine;

/// <summary>
/// Every value the game saves, each in PlayerPrefs under its own key. Currency changes are sent to
/// the counters (CurrencyInfo listens on (int)KeyValue.*) and, for coin and gem, as
/// EventKey.OnChangeGemCoin.
/// </summary>
public static class PrefData
{
    /// <summary>
    /// Number of zones copied in the per-zone ticket arrays; zones are 1-based, so array index i is
    /// zone i + 1.
    /// </summary>
    const int ZoneCount = 4;
    /// <summary>
    /// Maps 1..8 have a mission entry in the cloud snapshot; array index i is map i + 1.
    /// </summary>
    const int MapMissionCount = 8;

    #region Helpers
    static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }

    /// <summary>
    /// Saving on every write keeps each value on disk at once, at the cost of one PlayerPrefs.Save
    /// per setter call.
    /// </summary>
    static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); PlayerPrefs.Save(); }

    /// <summary>
    /// Stored as int 1 or 0; any other stored int reads as false.
    /// </summary>
    static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }

    static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }

    static string GetString(string key) { return PlayerPrefs.GetString(key, string.Empty); }

    /// <summary>
    /// A null value is stored as an empty string, so a reader cannot tell null from empty.
    /// </summary>
    static void SetString(string key, string value) { PlayerPrefs.SetString(key, value ?? string.Empty); PlayerPrefs.Save(); }

    static float GetFloat(string key) { return PlayerPrefs.GetFloat(key, 0f); }

    static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); PlayerPrefs.Save(); }
    #endregion

    #region Currencies
    /// <summary>
    /// Every currency reads 0 until it is first written.
    /// </summary>
    public static int CurrentCoin { get { return GetInt("CurrentCoin"); } }

    public static int CurrentGem { get { return GetInt("CurrentGem"); } }

    public static int CurrentSpellsHero { get { return GetInt("CurrentSpellsHero"); } }

    public static int CurrentSpellsPet { get { return GetInt("CurrentSpellsPet"); } }

    public static int CurrentSpellsSword { get { return GetInt("CurrentSpellsSword"); } }

    /// <summary>
    /// Adds amount (negative to spend) and tells the counters. saveFirebase also backs the data up
    /// to the cloud.
    /// </summary>
    public static void UpdateCoin(int amount, SMScene scene = SMScene.None, bool saveFirebase = false)
    {
        UpdateCurrency("CurrentCoin", KeyValue.Coin, amount, saveFirebase);
    }

    public static void UpdateGem(int amount, SMScene scene = SMScene.None, bool saveFirebase = false)
    {
        UpdateCurrency("CurrentGem", KeyValue.Gem, amount, saveFirebase);
    }

    public static void UpdateSpellsHero(int amount, SMScene scene = SMScene.None, bool saveFirebase = false)
    {
        UpdateCurrency("CurrentSpellsHero", KeyValue.SpellHero, amount, saveFirebase);
    }

    public static void UpdateSpellsPet(int amount, SMScene scene = SMScene.None, bool saveFirebase = false)
    {
        UpdateCurrency("CurrentSpellsPet", KeyValue.SpellPet, amount, saveFirebase);
    }

    public static void UpdateSpellsSword(int amount, SMScene scene = SMScene.None, bool saveFirebase = false)
    {
        UpdateCurrency("CurrentSpellsSword", KeyValue.SpellSword, amount, saveFirebase);
    }

    /// <summary>
    /// Example: 500 stored and an amount of -120 writes 380, then dispatches 380. No lower bound is
    /// applied, so the caller decides whether a spend is affordable.
    /// </summary>
    static void UpdateCurrency(string key, KeyValue counter, int amount, bool saveFirebase)
    {
        int value = GetInt(key) + amount;
        SetInt(key, value);
        NotifyCounter(counter, value);
        // The cloud save runs after the local write, so it sees the new total.
        if (saveFirebase) SaveToCloud();
    }

    static void NotifyCounter(KeyValue counter, int value)
    {
        // Listeners get the new total, not the change.
        EventDispatcher.Dispatch((int)counter, value, true);
        if (counter == KeyValue.Coin || counter == KeyValue.Gem)
        {
            // Coin and gem go out a second time on the shared coin/gem event, with the same total.
            EventDispatcher.Dispatch(EventKey.OnChangeGemCoin, value);
        }
    }

    /// <summary>
    /// Reads each of the five balances fresh, so the displays match the stored values after a bulk
    /// rewrite.
    /// </summary>
    static void NotifyAllCounters()
    {
        NotifyCounter(KeyValue.Coin, CurrentCoin);
        NotifyCounter(KeyValue.Gem, CurrentGem);
        NotifyCounter(KeyValue.SpellHero, CurrentSpellsHero);
        NotifyCounter(KeyValue.SpellSword, CurrentSpellsSword);
        NotifyCounter(KeyValue.SpellPet, CurrentSpellsPet);
    }

    static void SaveToCloud()
    {
        // Without both instances the change stays only in PlayerPrefs.
        if (CloudManager.Instance != null && GameCenter.Instance != null)
        {
            CloudManager.Instance.SaveDataToCloud();
        }
    }
    #endregion

    #region Selection and progress
    /// <summary>
    /// Defaults differ: character, first sword, zone, level and both unlock values start at 1,
    /// while pet and second sword start at 0.
    /// </summary>
    public static int CurrentCharacter { get { return GetInt("CurrentCharacter", 1); } set { SetInt("CurrentCharacter", value); } }

    public static int CurrentPetID { get { return GetInt("CurrentPetID"); } set { SetInt("CurrentPetID", value); } }

    public static int CurrentSword1 { get { return GetInt("CurrentSword1", 1); } set { SetInt("CurrentSword1", value); } }

    public static int CurrentSword2 { get { return GetInt("CurrentSword2"); } set { SetInt("CurrentSword2", value); } }

    /// <summary>
    /// 1-based, 1..4.
    /// </summary>
    public static int CurrentZone { get { return GetInt("CurrentZone", 1); } set { SetInt("CurrentZone", value); } }

    public static int CurrentLevel { get { return GetInt("CurrentLevel", 1); } set { SetInt("CurrentLevel", value); } }

    public static int UnlockedZone { get { return GetInt("UnlockedZone", 1); } set { SetInt("UnlockedZone", value); } }

    public static int UnlockedLevel { get { return GetInt("UnlockedLevel", 1); } set { SetInt("UnlockedLevel", value); } }

    public static int PlayerMaxHPTimes { get { return GetInt("PlayerMaxHPTimes"); } set { SetInt("PlayerMaxHPTimes", value); } }

    public static bool PlayedTutorial { get { return GetBool("PlayedTutorial"); } set { SetBool("PlayedTutorial", value); } }

    public static bool ImmortalMode { get { return GetBool("ImmortalMode"); } set { SetBool("ImmortalMode", value); } }

    public static bool NoAds { get { return GetBool("NoAds"); } set { SetBool("NoAds", value); } }

    public static ZoneName GetZoneName(int zone)
    {
        // Plain cast with no range check; a number outside the enum gives an unnamed ZoneName.
        return (ZoneName)zone;
    }
    #endregion

    #region Owned data (JSON)
    public static string OwnedCharacterData { get { return GetString("OwnedCharacterData"); } set { SetString("OwnedCharacterData", value); } }

    public static string OwnedPetData { get { return GetString("OwnedPetData"); } set { SetString("OwnedPetData", value); } }

    public static string OwnedWeaponData { get { return GetString("OwnedWeaponData"); } set { SetString("OwnedWeaponData", value); } }

    public static string OwnedMaterials { get { return GetString("OwnedMaterials"); } set { SetString("OwnedMaterials", value); } }

    /// <summary>
    /// These check only that the key exists, so a key holding an empty string still counts as
    /// having data.
    /// </summary>
    public static bool HasCharacterData { get { return PlayerPrefs.HasKey("OwnedCharacterData"); } }

    public static bool HasPetData { get { return PlayerPrefs.HasKey("OwnedPetData"); } }

    public static bool HasWeaponData { get { return PlayerPrefs.HasKey("OwnedWeaponData"); } }

    /// <summary>
    /// Raised by one on each SaveLocalToCloud and overwritten by SyncCloudToLocal.
    /// </summary>
    public static int DataVersion { get { return GetInt("DataVersion"); } set { SetInt("DataVersion", value); } }

    public static bool HasDataVersion { get { return PlayerPrefs.HasKey("DataVersion"); } }

    // Pet bonuses of the equipped pet, set when a pet is equipped.
    public static float HpExtraPet { get { return GetFloat("HpExtraPet"); } set { SetFloat("HpExtraPet", value); } }

    public static float CritPercentExtraPet { get { return GetFloat("CritPercentExtraPet"); } set { SetFloat("CritPercentExtraPet", value); } }

    public static float DmgCritExtraPet { get { return GetFloat("DmgCritExtraPet"); } set { SetFloat("DmgCritExtraPet", value); } }

    public static float DmgExtraPet { get { return GetFloat("DmgExtraPet"); } set { SetFloat("DmgExtraPet", value); } }
    #endregion

    #region Mail, rate, daily, chest
    public static string UnreadMail { get { return GetString("UnreadMail"); } set { SetString("UnreadMail", value); } }

    /// <summary>
    /// Holds ServerMessageData JSON; HomeScene parses it to look for unclaimed mail.
    /// </summary>
    public static string MailBox { get { return GetString("MailBox"); } set { SetString("MailBox", value); } }

    /// <summary>
    /// Achievement progress and claimed tier counts, as "id:value" pairs.
    /// </summary>
    public static string Achievements { get { return GetString("Achievements"); } set { SetString("Achievements", value); } }

    public static string PassedAchievements { get { return GetString("PassedAchievements"); } set { SetString("PassedAchievements", value); } }

    /// <summary>
    /// Push trigger keys, each followed by '|'.
    /// </summary>
    public static string PushedTrigger { get { return GetString("PushedTrigger"); } set { SetString("PushedTrigger", value); } }

    public static string LastOpenTime { get { return GetString("LastOpenTime"); } set { SetString("LastOpenTime", value); } }

    public static bool RatePopupDone { get { return GetBool("RatePopupDone"); } set { SetBool("RatePopupDone", value); } }

    public static bool CanShowRatePopup { get { return GetBool("CanShowRatePopup"); } set { SetBool("CanShowRatePopup", value); } }

    public static int LastStarsRate { get { return GetInt("LastStarsRate"); } set { SetInt("LastStarsRate", value); } }

    /// <summary>
    /// Unix seconds of the last time the rate popup showed.
    /// </summary>
    public static int LastShowRate { get { return GetInt("LastShowRate"); } set { SetInt("LastShowRate", value); } }

    public static int LastShowRateCurrentLevel { get { return GetInt("LastShowRateCurrentLevel"); } set { SetInt("LastShowRateCurrentLevel", value); } }

    public static int ShowRatePopupTimes { get { return GetInt("ShowRatePopupTimes"); } set { SetInt("ShowRatePopupTimes", value); } }

    /// <summary>
    /// Number of daily rewards claimed so far.
    /// </summary>
    public static int DailyRewardChecked { get { return GetInt("DailyRewardChecked"); } set { SetInt("DailyRewardChecked", value); } }

    /// <summary>
    /// When the last daily reward was claimed; DateTime.MinValue before the first.
    /// </summary>
    public static DateTime DailyRewardCheckinDate
    {
        // Missing or unreadable text reads as DateTime.MinValue, which HomeScene's daily check
        // treats as before today.
        get { return ParseDate(GetString("DailyRewardCheckinDate")); }
        set { SetString("DailyRewardCheckinDate", FormatDate(value)); }
    }

    static DateTime ParseDate(string value)
    {
        DateTime date;
        // Invariant culture and RoundtripKind read back the exact text FormatDate wrote, keeping
        // its DateTimeKind.
        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? date : DateTime.MinValue;
    }

    static string FormatDate(DateTime value)
    {
        // The "o" round-trip format keeps ticks and kind, so a parse gives back the same DateTime.
        return value.ToString("o", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Unix seconds when the free chest was last opened.
    /// </summary>
    public static int FreeChestTime { get { return GetInt("FreeChestTime"); } set { SetInt("FreeChestTime", value); } }

    public static bool HasFreeChestTimer { get { return GetBool("HasFreeChestTimer"); } set { SetBool("HasFreeChestTimer", value); } }
    #endregion

    #region Counters
    public static int UseCoinShopPref { get { return GetInt("UseCoinShopPref"); } set { SetInt("UseCoinShopPref", value); } }

    public static int UseGemShopPref { get { return GetInt("UseGemShopPref"); } set { SetInt("UseGemShopPref", value); } }

    public static int MiniModePlayedTimes { get { return GetInt("MiniModePlayedTimes"); } set { SetInt("MiniModePlayedTimes", value); } }

    public static int MiniModeClearTimes { get { return GetInt("MiniModeClearTimes"); } set { SetInt("MiniModeClearTimes", value); } }

    public static int OpenTimes { get { return GetInt("OpenTimes"); } set { SetInt("OpenTimes", value); } }

    public static int StoryClearTimes { get { return GetInt("StoryClearTimes"); } set { SetInt("StoryClearTimes", value); } }

    public static int StoryNoCollectClearTimes { get { return GetInt("StoryNoCollectClearTimes"); } set { SetInt("StoryNoCollectClearTimes", value); } }

    public static int StoryNoTakingDamageClearTimes { get { return GetInt("StoryNoTakingDamageClearTimes"); } set { SetInt("StoryNoTakingDamageClearTimes", value); } }

    public static int StoryNoKillingClearTimes { get { return GetInt("StoryNoKillingClearTimes"); } set { SetInt("StoryNoKillingClearTimes", value); } }

    /// <summary>
    /// Seconds played in total.
    /// </summary>
    public static float TrackingPlayTotalTime { get { return GetFloat("TrackingPlayTotalTime"); } set { SetFloat("TrackingPlayTotalTime", value); } }
    #endregion

    #region Season
    /// <summary>
    /// Mini mode amounts count per season: the key is joined with the current season's id.
    /// </summary>
    static string SeasonKey(string key)
    {
        // Example: season id 3 and key "Played" give "Season3_Played". With no season loaded the
        // key is "Season_Played", a separate counter.
        var data = DataManager.instance;
        if (data != null && data.CurrentSeason != null) return string.Format("Season{0}_{1}", data.CurrentSeason.SeasonId, key);
        return "Season_" + key;
    }

    public static void AddCurrentSeasonAmount(string key, int amount)
    {
        var seasonKey = SeasonKey(key);
        // Read, add and write back, so a negative amount lowers the stored count.
        SetInt(seasonKey, GetInt(seasonKey) + amount);
    }

    public static int GetCurrentSeasonAmount(string key)
    {
        return GetInt(SeasonKey(key));
    }
    #endregion

    #region Special tickets
    /// <summary>
    /// Each zone has its own key, suffixed with the zone's int value.
    /// </summary>
    static int GetSpecialGiveTicket(ZoneName zone) { return GetInt("SpecialGiveTicket_" + (int)zone); }

    public static void SetSpecialGiveTicket(ZoneName zone, int value) { SetInt("SpecialGiveTicket_" + (int)zone, value); }

    public static int GetSpecialPurchasedTicket(ZoneName zone) { return GetInt("SpecialPurchasedTicket_" + (int)zone); }

    public static void SetSpecialPurchasedTicket(ZoneName zone, int value) { SetInt("SpecialPurchasedTicket_" + (int)zone, value); }

    public static int GetSpecialPurchasedTimesToday(ZoneName zone) { return GetInt("SpecialPurchasedTimesToday_" + (int)zone); }

    public static void SetSpecialPurchasedTimesToday(ZoneName zone, int value) { SetInt("SpecialPurchasedTimesToday_" + (int)zone, value); }

    /// <summary>
    /// Today's free tickets plus the bought ones.
    /// </summary>
    public static int GetTotalSpecialTicket(ZoneName zone)
    {
        // Example: 1 free and 2 bought make 3 plays.
        return GetSpecialGiveTicket(zone) + GetSpecialPurchasedTicket(zone);
    }

    /// <summary>
    /// One play uses a free ticket first, then a bought one.
    /// </summary>
    public static void MinusPlaySpecialTimes(ZoneName zone)
    {
        // Example: free 2, bought 1 leaves free 1. Free 0, bought 1 leaves bought 0. With both at
        // 0 nothing changes.
        int given = GetSpecialGiveTicket(zone);
        if (given > 0)
        {
            SetSpecialGiveTicket(zone, given - 1);
            return;
        }
        int purchased = GetSpecialPurchasedTicket(zone);
        if (purchased > 0) SetSpecialPurchasedTicket(zone, purchased - 1);
    }
    #endregion

    #region Map missions
    /// <summary>
    /// Checks that the key exists; GetMapMission returns an empty string when it does not.
    /// </summary>
    public static bool HasMapMission(int map) { return PlayerPrefs.HasKey("MapMission_" + map); }

    public static string GetMapMission(int map) { return GetString("MapMission_" + map); }

    public static void SetMapMission(int map, string json) { SetString("MapMission_" + map, json); }

    /// <summary>
    /// Deleting the key, not writing empty text, makes HasMapMission false again.
    /// </summary>
    public static void ClearMapMission(int map) { PlayerPrefs.DeleteKey("MapMission_" + map); PlayerPrefs.Save(); }
    #endregion

    #region Weapon crafting
    /// <summary>
    /// JsonUtility cannot serialize a bare List at the top level, so the list is wrapped in an
    /// object.
    /// </summary>
    [Serializable]
    class WeaponCraftingList
    {
        public List<UserData.WeaponCraftingData> Data = new List<UserData.WeaponCraftingData>();
    }

    static List<UserData.WeaponCraftingData> LoadWeaponCrafting()
    {
        var json = GetString("WeaponCrafting");
        // A missing or empty key gives an empty list, never null.
        var list = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<WeaponCraftingList>(json);
        return list != null && list.Data != null ? list.Data : new List<UserData.WeaponCraftingData>();
    }

    static void SaveWeaponCrafting(List<UserData.WeaponCraftingData> data)
    {
        // A null list is saved as an empty one.
        SetString("WeaponCrafting", JsonUtility.ToJson(new WeaponCraftingList { Data = data ?? new List<UserData.WeaponCraftingData>() }));
    }

    /// <summary>
    /// Starts (or moves) the craft of a weapon: unixTime is when it started.
    /// </summary>
    public static void SetWeaponCrafting(int id, int unixTime)
    {
        // Keeps the current reduce count; a weapon with no entry starts at 0.
        SetWeaponCrafting(id, unixTime, GetWeaponCraftingReduceTimes(id));
    }

    /// <summary>
    /// Sets a craft's start time and how many times it was shortened (WeaponInfor moves the start
    /// back when an ad skips time).
    /// </summary>
    public static void SetWeaponCrafting(int id, int unixTime, int reduceTimes)
    {
        // Every call loads, changes and saves the whole list. Queries parse the stored JSON again
        // each time.
        var list = LoadWeaponCrafting();
        // One entry per weapon id: an existing entry is updated, otherwise one is added.
        var item = list.Find(w => w.ID == id);
        if (item == null)
        {
            item = new UserData.WeaponCraftingData { ID = id };
            list.Add(item);
        }
        item.CurrentTime = unixTime;
        item.ReduceTime = reduceTimes;
        SaveWeaponCrafting(list);
    }

    public static void DeleteWeaponCrafting(int id)
    {
        var list = LoadWeaponCrafting();
        // Removes every entry with this id; with none, the list is saved unchanged.
        list.RemoveAll(w => w.ID == id);
        SaveWeaponCrafting(list);
    }

    public static bool HasWeaponCrafting(int id)
    {
        return LoadWeaponCrafting().Exists(w => w.ID == id);
    }

    /// <summary>
    /// Unix seconds when the craft started; 0 when not crafting.
    /// </summary>
    public static int GetWeaponCraftingTime(int id)
    {
        var item = LoadWeaponCrafting().Find(w => w.ID == id);
        return item != null ? item.CurrentTime : 0;
    }

    public static int GetWeaponCraftingReduceTimes(int id)
    {
        var item = LoadWeaponCrafting().Find(w => w.ID == id);
        return item != null ? item.ReduceTime : 0;
    }
    #endregion

    #region First wins, packs, statues
    /// <summary>
    /// True when this zone-level has not been won before.
    /// </summary>
    public static bool TrackingFirstWin(int zone, int level)
    {
        // The key is absent until TriggerFirstWin runs, so this is true for every zone-level never
        // won.
        return !GetBool(string.Format("FirstWin_{0}_{1}", zone, level));
    }

    public static void TriggerFirstWin(int zone, int level)
    {
        SetBool(string.Format("FirstWin_{0}_{1}", zone, level), true);
    }

    /// <summary>
    /// Owned pack ids joined with '-', as in UserData.OwnedPack.
    /// </summary>
    static string OwnedPack { get { return GetString("OwnedPack"); } set { SetString("OwnedPack", value); } }

    public static bool IsOwnedPack(string packId)
    {
        // Matches whole ids between '-' separators: with "a-b" stored, "a" matches but "ab" does
        // not. An empty store splits to one empty entry, which a non-empty id never matches.
        return !string.IsNullOrEmpty(packId) && Array.IndexOf(OwnedPack.Split('-'), packId) >= 0;
    }

    public static void SetOwnedPack(string packId)
    {
        if (string.IsNullOrEmpty(packId) || IsOwnedPack(packId)) return;
        // Example: "a" stored, adding "b" gives "a-b". The first id is stored without a separator.
        OwnedPack = string.IsNullOrEmpty(OwnedPack) ? packId : OwnedPack + "-" + packId;
    }

    /// <summary>
    /// Used statue ids joined with '|'.
    /// </summary>
    static string MageStatueUsed { get { return GetString("MageStatueUsed"); } set { SetString("MageStatueUsed", value); } }

    public static bool IsMageStatueUsed(string id)
    {
        return !string.IsNullOrEmpty(id) && Array.IndexOf(MageStatueUsed.Split('|'), id) >= 0;
    }

    public static void SetMageStatueUsed(string id, bool used)
    {
        if (string.IsNullOrEmpty(id)) return;
        // Empty entries are dropped, so an empty store gives an empty list.
        var ids = new List<string>(MageStatueUsed.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
        // Removing before adding keeps at most one copy of the id. Marking it used moves it to the
        // end.
        ids.Remove(id);
        if (used) ids.Add(id);
        MageStatueUsed = string.Join("|", ids);
    }
    #endregion

    #region Reset and cloud
    /// <summary>
    /// Wipes every saved value and refreshes the counters.
    /// </summary>
    public static void ResetAllData()
    {
        // PlayerPrefs.DeleteAll clears every key the app saved, not only the ones listed here.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        // With every key gone, the getters read their defaults, so each counter is sent 0.
        NotifyAllCounters();
    }

    static int[] GetZoneValues(Func<ZoneName, int> get)
    {
        var values = new int[ZoneCount];
        // Example: index 0 reads zone 1, index 3 reads zone 4.
        for (int i = 0; i < ZoneCount; i++) values[i] = get((ZoneName)(i + 1));
        return values;
    }

    static void SetZoneValues(int[] values, Action<ZoneName, int> set)
    {
        if (values == null) return;
        // A null array changes nothing. Entries past the fourth are ignored, and zones beyond a
        // shorter array keep their local values.
        for (int i = 0; i < values.Length && i < ZoneCount; i++) set((ZoneName)(i + 1), values[i]);
    }

    /// <summary>
    /// Writes a restored cloud snapshot over the local values.
    /// </summary>
    public static void SyncCloudToLocal(UserData data)
    {
        if (data == null) return;
        DataVersion = data.DVerion;
        LastOpenTime = data.LastOpenTime;

        // Balances are written with SetInt rather than UpdateCurrency, so no per-value events or
        // cloud saves fire during the restore. NotifyAllCounters sends them once at the end.
        SetInt("CurrentCoin", data.Coin);
        SetInt("CurrentGem", data.Gem);
        SetInt("CurrentSpellsSword", data.WSpell);
        SetInt("CurrentSpellsHero", data.CSpell);
        SetInt("CurrentSpellsPet", data.PSpell);

        CurrentSword1 = data.CurrentWeapon1;
        CurrentSword2 = data.CurrentWeapon2;
        CurrentCharacter = data.CurrentCharacter;
        CurrentPetID = data.CurrentPet;

        UnlockedZone = data.UnlockedZone;
        UnlockedLevel = data.UnlockedLevel;
        CurrentZone = data.CurrentZone;
        CurrentLevel = data.CurrentLevel;

        SetZoneValues(data.SpecialGiveTicket, SetSpecialGiveTicket);
        SetZoneValues(data.SpecialPurcharseTicket, SetSpecialPurchasedTicket);
        SetZoneValues(data.SpecialPurcharsedTimesToday, SetSpecialPurchasedTimesToday);
        // A snapshot without a craft list clears the local crafts, because null saves as an empty
        // list.
        SaveWeaponCrafting(data.WeaponCrafting);

        PlayedTutorial = data.PlayedTut;
        NoAds = data.NoAds;
        RatePopupDone = data.RatePopupDone;
        OwnedPack = data.OwnedPack;

        MailBox = data.MailBoxCache;
        PushedTrigger = data.PushedTriggers;
        SetString("SkinData", data.SKData);
        OwnedCharacterData = data.CData;
        OwnedMaterials = data.MData;
        OwnedWeaponData = data.WData;
        OwnedPetData = data.PData;
        // For each of the 8 maps, a missing or empty snapshot entry deletes the local mission, and
        // any other entry replaces it.
        for (int i = 0; i < MapMissionCount; i++)
        {
            var mission = data.MissionData != null && i < data.MissionData.Length ? data.MissionData[i] : null;
            if (string.IsNullOrEmpty(mission)) ClearMapMission(i + 1);
            else SetMapMission(i + 1, mission);
        }
        MageStatueUsed = data.MageStatueUsed;

        SetString("Achievements", data.Achievements);
        SetString("PassedAchievements", data.PassedAchievements);

        DailyRewardChecked = data.DailyRewardChecked;
        // The date text is copied unparsed; ParseDate reads it on first use.
        SetString("DailyRewardCheckinDate", data.DailyRewardCheckinDate);

        // One dispatch per counter, after all values are in place.
        NotifyAllCounters();
    }

    /// <summary>
    /// Takes a snapshot of the local values for the cloud, as a new data version.
    /// </summary>
    public static UserData SaveLocalToCloud()
    {
        // The version is raised and saved before the snapshot is built, so the local value and the
        // snapshot carry the same number.
        DataVersion = DataVersion + 1;
        var missions = new string[MapMissionCount];
        // A map with no mission gives an empty string, which SyncCloudToLocal turns back into a
        // deleted key.
        for (int i = 0; i < MapMissionCount; i++) missions[i] = GetMapMission(i + 1);

        // Time is the current UTC moment in the same round-trip text format used for the daily
        // date.
        return new UserData
        {
            Time = FormatDate(DateTime.UtcNow),
            DVerion = DataVersion,
            AppVersion = Application.version,
            Platf = Application.platform.ToString(),
            LastOpenTime = LastOpenTime,

            Coin = CurrentCoin,
            Gem = CurrentGem,
            WSpell = CurrentSpellsSword,
            CSpell = CurrentSpellsHero,
            PSpell = CurrentSpellsPet,

            CurrentWeapon1 = CurrentSword1,
            CurrentWeapon2 = CurrentSword2,
            CurrentCharacter = CurrentCharacter,
            CurrentPet = CurrentPetID,

            UnlockedZone = UnlockedZone,
            UnlockedLevel = UnlockedLevel,
            CurrentZone = CurrentZone,
            CurrentLevel = CurrentLevel,

            SpecialGiveTicket = GetZoneValues(GetSpecialGiveTicket),
            SpecialPurcharseTicket = GetZoneValues(GetSpecialPurchasedTicket),
            SpecialPurcharsedTimesToday = GetZoneValues(GetSpecialPurchasedTimesToday),
            WeaponCrafting = LoadWeaponCrafting(),

            PlayedTut = PlayedTutorial,
            NoAds = NoAds,
            RatePopupDone = RatePopupDone,
            OwnedPack = OwnedPack,

            MailBoxCache = MailBox,
            PushedTriggers = PushedTrigger,
            SKData = GetString("SkinData"),
            CData = OwnedCharacterData,
            MData = OwnedMaterials,
            WData = OwnedWeaponData,
            PData = OwnedPetData,
            MissionData = missions,
            MageStatueUsed = MageStatueUsed,

            Achievements = GetString("Achievements"),
            PassedAchievements = GetString("PassedAchievements"),

            DailyRewardChecked = DailyRewardChecked,
            DailyRewardCheckinDate = GetString("DailyRewardCheckinDate"),
        };
    }
    #endregion
}
