/*
 * Keeps the game's design tables and the player's saved progress together in one singleton that
 * survives scene loads. Catalog assets are loaded from Resources and cloned, and the JSON strings
 * kept in PrefData are laid over the clones: levels, owned skins, unlocked maps and mission
 * progress. Purchase and upgrade methods check a balance through PrefData, deduct it, change the
 * in-memory data, write it back as JSON and dispatch EventDispatcher events. InitData must run
 * before most other members, because it fills the collections they read. Two coroutines talk to
 * the server: one fetches a settings JSON and runs queued callbacks, and the other posts trigger
 * keys one at a time.
 */
using Firebase.RemoteConfig;
using Sydelio.Common;
using Sydelio.CloudData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sydelio.SwordMan.UI;
using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// DataManager instance.
/// </summary>
public class DataManager : MonoBehaviour {

    /// <summary>
    /// Catalog assets assigned in the Inspector. EnemyBaseData serves GetEnemyInfor, ChestBaseData
    /// serves GetChestInfo, and MaterialBaseData is loaded in InitData and feeds the random
    /// material pickers.
    /// </summary>
    [HeaderAttribute("Base Data")]
    public GEnemyData EnemyBaseData;
    public GMaterialData MaterialBaseData;
    public SMChestData ChestBaseData;
    public SMShopCoinGemData ShopBaseData;
    public SMShopPackData ShopPackData;
    public ConversationStory ConversationStory;

    /// <summary>
    /// LoadMapData and LoadMissionData fill these only while they are still null, using a clone of
    /// the Resources asset, so unlock flags and mission progress change the clone and not the
    /// asset.
    /// </summary>
    [HideInInspector] public SMMapSelectionData MapData;
    [HideInInspector] public SMMapMissionData MissionData;

    [SpaceAttribute(5)]
    [HeaderAttribute("User Data")]
    public GWeaponData UserWeaponData;
    /// <summary>
    /// References into UserWeaponData.Datas, set by LoadCurrentSwords from the ids stored in
    /// PrefData.CurrentSword1 and CurrentSword2.
    /// </summary>
    public WeaponInfor CurrentSword1;
    public WeaponInfor CurrentSword2;
    public Sydelio.SwordMan.UI.AchievementData AchievementData;

    public static bool IsNewUser;

    [HeaderAttribute("Mini Mode Data")]
    [SerializeField]
    MiniModeData _data;
    /// <summary>
    /// Null whenever no season's date range contains the current time.
    /// </summary>
    public MiniModeSeason CurrentSeason;

    /// <summary>
    /// The running server-settings coroutine, kept so that a new request can stop the old one. The
    /// coroutine sets it back to null when it finishes.
    /// </summary>
    IEnumerator ieUpdateServer;

    /// <summary>
    /// Keys waiting to be posted, in arrival order. Index 0 is the key being posted, and it stays
    /// at the head until its post succeeds.
    /// </summary>
    List<string> queueTriggers;
    /// <summary>
    /// Keys already posted. They are mirrored into PrefData.PushedTrigger as "|"-separated text,
    /// and the list is built lazily by the first PushTrigger call whose key is accepted.
    /// </summary>
    List<string> pushedTriggers;
    /// <summary>
    /// Non-null while a trigger post is running. PushQueueTrigger starts nothing while it is set,
    /// which keeps posts strictly one at a time.
    /// </summary>
    IEnumerator iePushTrigger;
    string keyCached;

    [HeaderAttribute("Weapon Equip Asset Ingame")]
    public WeaponEquipAsset[] WeaponEquipAssetData;

    /// <summary>
    /// Lets PushTrigger parse a PushedTrigger entry written as a JSON object. When parsing throws
    /// or gives null, the raw entry text is used as the key instead.
    /// </summary>
    [Serializable]
    public class TriggerQueue
    {
        public string UserID;
        public string TriggerKey;

        public TriggerQueue(string id, string key)
        {
            this.UserID = id;
            this.TriggerKey = key;
        }
    }

    /// <summary>
    /// Make static instance.
    /// </summary>
    public static DataManager instance { get; private set; }

    /// <summary>
    /// Init this instance.
    /// </summary>
    private void Awake()
    {
        // The first instance claims the singleton and is kept across scene loads with
        // DontDestroyOnLoad. Any later copy has its GameObject destroyed.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            DestroyObject(gameObject);
        }

        // SaveToday runs once a server setting arrives. If the setting it finds has no Time, it
        // registers itself again.
        UpdateServerSetting(SaveToday);

        // The defaults are added before the async load starts, so RemoteData has values to read
        // before the load finishes.
        RemoteData.Instance.AddDefaultData();
        RemoteData.Instance.LoadAsyncData();
    }

    #region Character
    /// <summary>
    /// Clone of the Data/CharacterData catalog, made by LoadCharacterData.
    /// </summary>
    public GCharacterData CharacterData {
        get;
        private set;
    }
    /// <summary>
    /// The player's character list, read from PrefData JSON. On a first run it is taken from
    /// CharacterData.ListData instead.
    /// </summary>
    public GListCharacterData OwnedCharacterData {
        get;
        private set;
    }

    /// <summary>
    /// On a first run, or when the saved string is empty, the catalog list is stored as the owned
    /// list and written out straight away. The character in PrefData.CurrentCharacter is then
    /// unlocked without charge if it is not owned yet. If no catalog entry has that ID, the current
    /// character is reset to 1.
    /// </summary>
    private void LoadCharacterData()
    {
        CharacterData = Instantiate(Resources.Load<GCharacterData>("Data/CharacterData")) as GCharacterData;
        if (!PrefData.HasCharacterData || PrefData.OwnedCharacterData == string.Empty)
        {
            OwnedCharacterData = CharacterData.ListData;
            PrefData.OwnedCharacterData = JsonUtility.ToJson(OwnedCharacterData);


            // The lookup matches on ID only, so an ID missing from the catalog takes the else
            // branch.
            CharacterInfor charInfor = CharacterData.ListData.Datas.Find((CharacterInfor s) => { return s.ID == PrefData.CurrentCharacter; });
            if (charInfor != null)
            {
                if (!charInfor.IsOwn)
                {
                    UnLockCharacter(charInfor, SMCurreny.Coin, true);
                    if (charInfor.ID == 1)
                        PrefData.CurrentCharacter = 1;
                }
            }
            else
            {
                PrefData.CurrentCharacter = 1;
            }
        }
        else
        {
            // On a saved run the owned list comes entirely from the JSON; nothing from
            // CharacterData is merged into it here.
            OwnedCharacterData = JsonUtility.FromJson<GListCharacterData>(PrefData.OwnedCharacterData);
        }
    }

    /// <summary>
    /// Unlocking is one UpgradeCharacter step; with notUsePrice true that step is free. Only on
    /// success is ListSkin[0] passed to UnlockCharacterSkin with Coin. That call charges the skin's
    /// Cost in coins, equips the skin, and returns false with no effect if the skin is already
    /// owned. ListSkin must therefore have at least one entry.
    /// </summary>
    public bool UnLockCharacter(CharacterInfor charInfor, SMCurreny optionPurchase, bool notUsePrice = false)
    {
        bool isSuccess = UpgradeCharacter(charInfor, optionPurchase, notUsePrice);

        if (isSuccess)
        {
            // Unlock character will unlock(equip) its skin 
            UnlockCharacterSkin(charInfor.ID, charInfor.ListSkin[0].Id, SMCurreny.Coin);
        }

        return isSuccess;
    }

    /// <summary>
    /// Raises a character by one level. The max check reads charInfor, but the change is applied to
    /// the OwnedCharacterData entry with the same ID. Example: with 5 LevelInfors the valid levels
    /// are 0 to 4, so a character at 4 returns false. With notUsePrice false, the price of the
    /// owned entry's next level is read for the chosen currency, and a short balance shows a notice
    /// and changes nothing.
    /// </summary>
    public bool UpgradeCharacter(CharacterInfor charInfor, SMCurreny optionPurchase, bool notUsePrice = false)
    {
        if (charInfor.currentLevel >= charInfor.LevelInfors.Count - 1) return false;

        // Every later read and write goes through this owned entry, so the upgrade persists even
        // when charInfor is a catalog object.
        var ownedWeaponInfo = OwnedCharacterData.Datas.Find(c => c.ID == charInfor.ID);
        if (ownedWeaponInfo == null)
        {
            Utilities.Log("Cannot craft" + charInfor.Name);
            return false;
        }

        // The free path skips both the balance check and the deduction; UnLockCharacter and
        // UnlockAllCharacter use it.
        if (!notUsePrice)
        {
            var nextLevelInfo = ownedWeaponInfo.NextLevelInfor;
            var price = nextLevelInfo.GetPrice(optionPurchase);
            switch (optionPurchase)
            {
                case SMCurreny.Coin:
                    if (PrefData.CurrentCoin < price.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH COINS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    PrefData.UpdateCoin(-price.Cost, SMScene.Hero, true);
                    break;
                case SMCurreny.Diamond:
                    if (PrefData.CurrentGem < price.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH GEMS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    PrefData.UpdateGem(-price.Cost, SMScene.Hero, true);
                    break;
                case SMCurreny.CSpells:
                    if (PrefData.CurrentSpellsHero < price.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH HERO SPELLS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    PrefData.UpdateSpellsHero(-price.Cost, SMScene.Hero, true);
                    break;
                default:
                    return false;
            }
        }

        // The level is raised only after payment succeeds, and it is saved straight away, so a
        // failed payment never leaves a raised level behind.
        ownedWeaponInfo.currentLevel += 1;
        Tracking.LogCharacter(ownedWeaponInfo.ID.ToString(), ownedWeaponInfo.currentLevel);
        PrefData.OwnedCharacterData = JsonUtility.ToJson(OwnedCharacterData);

        EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnHeroLevelUp, this);
        EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUpdateAchievement);

        // The rating prompt is armed unless rating is already done. The level check reads
        // charInfor, which shows the increment above only when charInfor is the same object as the
        // owned entry.
        if (!PrefData.RatePopupDone && charInfor.currentLevel > 0)
        {
            Global.Instance.rateCondt.RateUpgradedWOrC = true;
            PrefData.CanShowRatePopup = true;
        }

        return true;
    }

    /// <summary>
    /// Guards come first: a negative level, an unknown ID or a level at or past LevelInfors.Count
    /// returns with nothing changed. The level is only ever raised. Example: currentLevel 2 with
    /// unlockedLevel 1 stays at 2, but the skin is still saved and the event is still sent.
    /// </summary>
    public void SaveCharacter(int cID, int skinID = 1, int unlockedLevel = 0)
    {
        if (unlockedLevel < 0) return;
        var ownedCharInfo = OwnedCharacterData.Datas.Find(c => c.ID == cID);
        if (ownedCharInfo == null) return;
        if (unlockedLevel >= ownedCharInfo.LevelInfors.Count) return;
        if (unlockedLevel > ownedCharInfo.currentLevel) ownedCharInfo.currentLevel = unlockedLevel;

        ownedCharInfo.SaveSkin(skinID);
        EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUnlockNewHero);
        SaveCharacterData();
    }

    /// <summary>
    /// The only writer of the character JSON. Any change to OwnedCharacterData is lost on restart
    /// unless this runs afterwards.
    /// </summary>
    public void SaveCharacterData()
    {
        PrefData.OwnedCharacterData = JsonUtility.ToJson(OwnedCharacterData);
    }

    /// <summary>
    /// Tool only
    /// </summary>
    public void UnlockAllCharacter()
    {
        // Each character goes up exactly one level for free, not to its maximum. Entries already
        // at max are skipped by UpgradeCharacter's guard. No skins are granted, because
        // UnLockCharacter is not called.
        foreach (var character in OwnedCharacterData.Datas)
        {
            UpgradeCharacter(character, SMCurreny.Coin, true);
        }
    }

    /// <summary>
    /// An ID of -1 for either the character or the skin is rejected. A skin that is already owned
    /// returns false with no charge.
    /// </summary>
    public bool UnlockCharacterSkin(int charID, int skinID, SMCurreny currency)
    {
        if (charID == -1 || skinID == -1) return false;

        var ownedCharInfo = OwnedCharacterData.Datas.Find(x => x.ID == charID);
        if(ownedCharInfo.ListSkin == null)
        {
            Debug.LogError("Null PackSkinData or PackSkinState");
            return false;
        }

        var SkinState = ownedCharInfo.ListSkin.Find(x => x.Id == skinID);
        var SkinInfo = ownedCharInfo.ListSkin.Find(x => x.Id == skinID);

        if (SkinState == null || SkinInfo == null)
        {
            Debug.LogError("Null SkinState or SkinInfo by ID");            
            return false;
        }
        // Ownership and price come from the same list entry, because both lookups above use the
        // same predicate.
        if (SkinState.IsOwn) return false;

        switch (currency)
        {
            case SMCurreny.Diamond:
                {

                    if (PrefData.CurrentGem < SkinInfo.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH GEMS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    Debug.Log("Unlock coin");
                    PrefData.UpdateGem(-SkinInfo.Cost, SMScene.Hero, true);
                    break;
                }
            case SMCurreny.Coin:
                {

                    if (PrefData.CurrentCoin < SkinInfo.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH COINS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    Debug.Log("Unlock coin");
                    PrefData.UpdateCoin(-SkinInfo.Cost, SMScene.Hero, true);

                    break;
                }
        }

        // Buying a skin also equips it, and the change is saved before the event goes out.
        ownedCharInfo.CurrentSkinId = skinID;
        SkinState.IsOwn = true;
        SaveCharacterData();
        EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUnlockNewHero);
        return true;
    }

    public CharacterInfor GetCharacter(int ID)
    {
        return OwnedCharacterData.GetCharacter(ID);
    }

    /// <summary>
    /// Equips a skin only when the character entry exists and is owned and the skin entry exists
    /// and is owned. If any of these fails it returns false and changes nothing.
    /// </summary>
    public bool SaveCurrentSkin(int id, int currentSkin)
    {
        var ownedCharInfo = OwnedCharacterData.Datas.Find(x => x.ID == id);
        var SkinState = ownedCharInfo != null ? ownedCharInfo.ListSkin.Find(x => x.Id == currentSkin) : null;

        if (ownedCharInfo == null || ownedCharInfo.IsOwn == false || SkinState == null || SkinState.IsOwn == false)
        {
            return false;
        }

        ownedCharInfo.CurrentSkinId = currentSkin;
        SaveCharacterData();
        return true;
    }

    public int GetTotalCharacterOwned()
    {
        // Owned means level 0 or above. FindAll returns an empty list rather than null, so an
        // empty match gives 0.
        var ownedChar = OwnedCharacterData.Datas.FindAll(c => c.currentLevel >= 0);
        return ownedChar != null ? ownedChar.Count : 0;

    }

    #endregion
    /// <summary>
    /// Init data
    /// </summary>
    /// <param name="callback">Callback when loading done.
    /// Note: comfig + local data loaded!</param>
    public void InitData(Action callback)
    {
        // Unity will not start coroutines on an inactive GameObject, and later calls on this
        // object, such as UpdateServerSetting, start coroutines.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        
        // Order matters here. LoadWeaponData must come before MergeUserWeaponData and
        // LoadCurrentSwords, because it creates the UserWeaponData clone they search.
        MaterialBaseData.LoadData();
        LoadInventoryData();
        LoadWeaponData();
        MergeUserWeaponData();
        LoadCharacterData();
        LoadPetData();
        LoadCurrentSwords();
        LoadMapData();
        LoadMissionData();
        LoadAchievementData();
        // The callback runs synchronously, after every loader above has returned.
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Only the stored prefs are reset. The in-memory collections keep their values until InitData
    /// runs again.
    /// </summary>
    public void ClearAllData()
    {
        PrefData.ResetAllData();
    }

    /// <summary>
    /// This does the same thing as ClearAllData: it calls only PrefData.ResetAllData.
    /// </summary>
    public void ClearAllServerAndLocalData()
    {
        PrefData.ResetAllData();
    }

    /// <summary>
    /// Detects the first launch on a calendar day using server time, not the device clock.
    /// LastOpenTime is overwritten only when a new day starts, so it holds the first open of that
    /// day.
    /// </summary>
    private void SaveToday()
    {
        // With no setting yet, the method queues itself and waits for the next fetch.
        if (ServerSetting == null || string.IsNullOrEmpty(ServerSetting.Time))
        {
            UpdateServerSetting(SaveToday);
            return;
        }

        var currentTime = ServerSetting.Time.ToDateTime();
        
        if (string.IsNullOrEmpty(PrefData.LastOpenTime))
        {
            PrefData.LastOpenTime = ServerSetting.Time;
            OnFirstOpenGameInThisDay(currentTime.Day);
        }
        else
        {
            var lasttime = PrefData.LastOpenTime.ToDateTime();
            // Only the dates are compared. Example: last open 23:50 on day 4 and now 00:10 on day
            // 5 triggers the reset, while a later open on day 5 does not. A server date earlier
            // than the stored one triggers nothing.
            if (currentTime.Date > lasttime.Date)
            {
                PrefData.LastOpenTime = ServerSetting.Time;
                OnFirstOpenGameInThisDay(currentTime.Day);
            }
        }
    }

    /// <summary>
    /// Daily reset applied to every ZoneName value: the special give-ticket count goes back to
    /// GameConfig.SpecialGiveTicket and today's purchase count goes back to 0.
    /// </summary>
    private void OnFirstOpenGameInThisDay(int today)
    {
        foreach (var zone in Enum.GetValues(typeof(ZoneName)))
        {
            PrefData.SetSpecialGiveTicket((ZoneName)zone, GameConfig.SpecialGiveTicket);
            PrefData.SetSpecialPurchasedTimesToday((ZoneName)zone, 0);
        }
    }

    #region Weapon


    /// <summary>
    /// Gets the weapon data.
    /// </summary>
    /// <returns>The weapon data.</returns>
    /// <param name="swordSlot">Sword slot.</param>
        
    public WeaponInfor GetWeaponData(int swordSlot)
    {
        // Slot 1 reads CurrentSword1, and any other slot value reads CurrentSword2. The result is
        // null if the id is not in UserWeaponData.
        var id = swordSlot == 1 ?PrefData.CurrentSword1 :PrefData.CurrentSword2;
        return GetWeaponDataWithID(id);
    }

    /// <summary>
    /// Looks up by numeric n_Id. The overload below matches the string Id instead. Both return null
    /// when nothing matches.
    /// </summary>
    public WeaponInfor GetWeaponDataWithID(int id)
    {
        return UserWeaponData.Datas.Find(w => w.n_Id == id);
    }

    public WeaponInfor GetWeaponDataWithID(string id)
    {
        return UserWeaponData.Datas.Find(w => w.Id == id);
    }
    
    /// <summary>
    /// Both slots are looked up in UserWeaponData, so LoadWeaponData must have run first.
    /// </summary>
    public void LoadCurrentSwords()
    {
        CurrentSword1 = instance.UserWeaponData.Datas.Find(w => w.n_Id == PrefData.CurrentSword1);
        // A second-slot id of 0 is treated as unset and is replaced and saved as 6 before the
        // lookup.
        if (PrefData.CurrentSword2 == 0)
        {
            PrefData.CurrentSword2 = 6;
        }

        CurrentSword2 = instance.UserWeaponData.Datas.Find(w => w.n_Id == PrefData.CurrentSword2);
    }

    /// <summary>
    /// Every catalog weapon missing from OwnedWeapons is added with AddNewWeapon(id, 1).
    /// MergeUserWeaponData is not called here, so UserWeaponData keeps its old levels until the
    /// next merge.
    /// </summary>
    public void UnlockAllSword()
    {
        var weaponNotInXs = UserWeaponData.Datas
        .Select(wea => new { wea, we = OwnedWeapons.Weapons.Find(w => w.n_Id == wea.n_Id) })
        .Where(a => a.we == null)
        .Select(a => a.wea.n_Id)
        .ToList();
        foreach (var id in weaponNotInXs)
        {
            OwnedWeapons.AddNewWeapon(id, 1);
        }
    }

    #endregion
    #region Chest
    /// <summary>
    /// Returns null when no chest has that Id.
    /// </summary>
    public SMChest GetChestInfo(int id)
    {
        return instance.ChestBaseData.ListChest.Find(c => c.Id == id);
    }

    #endregion

    /// <summary>
    /// Load achievement data
    /// </summary>
    public void LoadAchievementData()
    {
        // The asset is loaded and the listener registered only while AchievementData is null.
        // Repeated calls therefore add no second listener.
        if (AchievementData == null)
        {
            var achievementData = Resources.Load<Sydelio.SwordMan.UI.AchievementData>("Data/AchievementData");
            AchievementData = Instantiate(achievementData) as Sydelio.SwordMan.UI.AchievementData;
            AchievementData.Load();
            // Listened to for the whole run: every count an achievement follows sends it.
            EventDispatcher.AddListener(EventKey.OnUpdateAchievement, AchievementData.UpdateProgress);
 
        }
   
    }


    /// <summary>
    /// Loads achievement data on demand if needed and returns at the first claimable achievement.
    /// </summary>
    public bool HasAchievementClaimable()
    {
        if (AchievementData == null)
        {
            LoadAchievementData();
        }

        if (AchievementData == null) return false;

        // An achievement's CanClaim is asked only when its lsState list has entries. The first
        // true ends the whole search.
        foreach (var a in AchievementData.lsAchievementInfor)
        {
            for (int i = 0; i < a.lsState.Count; i++)
            {
                if (a.CanClaim())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Matches the enum value's name against SID and returns null when nothing matches.
    /// </summary>
    public EnemyInfor GetEnemyInfor(EnemyTypeID type)
    {
        var info = EnemyBaseData.Datas.Find(e => { return e.SID == type.ToString(); });

        return info;
    }

    /// <summary>
    /// Walks ListSeason in order and keeps the first season whose range contains the current time.
    /// Both bounds are inclusive. Every miss sets CurrentSeason to null, so it stays null when no
    /// season matches.
    /// </summary>
    public void UpdateCurrentSeason()
    {
        // This reads the device's local clock, not ServerSetting.
        var serverTimeNow = System.DateTime.Now;

        foreach (var item in instance._data.ListSeason)
        {
            // Convert.ToDateTime parses the strings with the current culture's date format.
            System.DateTime timeStart = System.Convert.ToDateTime(item.FromDate);
            System.DateTime timeEnd = System.Convert.ToDateTime(item.ToDate);
            if (serverTimeNow < timeStart || serverTimeNow > timeEnd)
            {
                CurrentSeason = null;
                continue;
            }
            else
            {
                CurrentSeason = item;
                Utilities.Log(CurrentSeason.SeasonName);
                break;
            }
        }
    }

    #region MAP
    #region Material

    /// <summary>
    /// Starts empty and is replaced by LoadInventoryData when saved JSON exists.
    /// </summary>
    public OwnedMaterialData OwnedMaterials = new OwnedMaterialData();
    /// <summary>
    /// Recreates the container if it is null. An empty saved string leaves the current object as it
    /// is. Otherwise the parsed object replaces it and goes through the same ClearEmptyMaterial and
    /// SortByType pass used when saving.
    /// </summary>
    public void LoadInventoryData()
    {
        if (OwnedMaterials == null)
        {
            OwnedMaterials = new OwnedMaterialData();
        }
        if (PrefData.OwnedMaterials.Equals(string.Empty)) return;
        
        OwnedMaterials = JsonUtility.FromJson<OwnedMaterialData>(PrefData.OwnedMaterials);
        OwnedMaterials.ClearEmptyMaterial();
        OwnedMaterials.SortByType();
    }

    /// <summary>
    /// Runs the same clean-and-sort pass as loading before serializing, so stored and loaded lists
    /// take one form.
    /// </summary>
    public void SaveOwnedMaterialsData()
    {
        OwnedMaterials.ClearEmptyMaterial();
        OwnedMaterials.SortByType();
        PrefData.OwnedMaterials = JsonUtility.ToJson(OwnedMaterials);
    }

    /// <summary>
    /// Returns the Count of the first entry with that Id, or 0 when there is none.
    /// </summary>
    public int GetOwnedMaterialCount(string id)
    {
        var item = OwnedMaterials.items.Find(m => m.Id == id);
        return item != null ? item.Count : 0;

    }

    /// <summary>
    /// Clears the list in memory only. The stored JSON keeps the items until SaveOwnedMaterialsData
    /// runs.
    /// </summary>
    public void ClearOwnedMaterial()
    {
        OwnedMaterials.items.Clear();
    }
    #endregion

    #region MissionData

    /// <summary>
    /// Map and level are 1-based, and values of 0 or below fall back to the first entry. Example:
    /// map 2, level 3 reads ListMissionData[1].ListLevelMission[2] and counts the missions
    /// completed in that mode.
    /// </summary>
    public int GetMissionStar(int map, int level, EnemyMode mode)
    {
        return MissionData.ListMissionData[(map > 0) ? (map - 1) : 0].ListLevelMission[level > 0 ? level - 1 : 0].ListMission.Count(mission => mission.IsCompletedMission(mode));
    }

    /// <summary>
    /// Saved progress is keyed by 1-based map number. Each saved mission is copied onto the base
    /// mission at the same map, level and index, but only when their Type values match. Every map
    /// is then written back, so each map has a stored entry after loading.
    /// </summary>
    private void LoadMissionData()
    {
        if (MissionData == null)
        {
            var missionBaseData = Resources.Load<SMMapMissionData>("Data/MissionData");
            MissionData = Instantiate(missionBaseData) as SMMapMissionData;
        }

        for (int i = 0; i < MissionData.ListMissionData.Count; i++)
        {
            if (PrefData.HasMapMission(i + 1) && PrefData.GetMapMission(i + 1) != string.Empty)
            {
                SMMissionData mapMission = JsonUtility.FromJson<SMMissionData>(PrefData.GetMapMission(i + 1));
                for (int u = 0; u < mapMission.ListLevelMission.Count; u++)
                {
                    for (int k = 0; k < mapMission.ListLevelMission[u].ListMission.Count; k++)
                    {
                        var savedMission = mapMission.ListLevelMission[u].ListMission[k];
                        var baseMission = MissionData.ListMissionData[i].ListLevelMission[u].ListMission[k];
                        // A Type mismatch at an index leaves the base mission in its default
                        // state.
                        if (savedMission.Type == baseMission.Type)
                        {
                            baseMission.CloneTheSameTypeData(savedMission);
                        }
                    }
                }
            }
            PrefData.SetMapMission(i + 1, JsonUtility.ToJson(MissionData.ListMissionData[i]));
        }
    }

    /// <summary>
    /// Uses the same 1-based key scheme as LoadMissionData.
    /// </summary>
    public void SaveAllMissionData()
    {
        for (int i = 0; i < MissionData.ListMissionData.Count; i++)
        {
            PrefData.SetMapMission(i + 1, JsonUtility.ToJson(MissionData.ListMissionData[i]));
        }
    }

    /// <summary>
    /// Clears stored keys 1 to 8, regardless of ListMissionData.Count. MissionData in memory is
    /// unchanged.
    /// </summary>
    public void ClearAllMission()
    {
        for (int i = 0; i < 8; i++)
        {
            if (PrefData.HasMapMission(i + 1))
            {
                PrefData.ClearMapMission(i + 1);
            }
        }
    }
    #endregion

    #region MAP SELECTION
    /// <summary>
    /// Rebuilds unlock flags from two counters: UnlockedZone, the number of unlocked zones, and
    /// UnlockedLevel, the number of unlocked levels in the last of them. Flags are only ever set to
    /// true here, never cleared.
    /// </summary>
    private void LoadMapData()
    {
        if (MapData == null)
        {
            var mapData = Resources.Load<SMMapSelectionData>("Data/SMMapSelectionData");
            MapData = Instantiate(mapData) as SMMapSelectionData;
        }

        for (int i = 0; i < MapData.ListMap.Count; i++)
        {
            if (i < PrefData.UnlockedZone)
            {
                MapData.ListMap[i].Unlocked = true;

                var levelInfos = MapData.ListMap[i].LevelInfomation;
                for (int j = 0; j < levelInfos.Count; j++)
                {
                    var level = levelInfos[j];
                    // Zones before the last unlocked one get every level. The last unlocked zone
                    // gets only its first UnlockedLevel levels. Example: UnlockedZone 2 and
                    // UnlockedLevel 3 unlock all of zone index 0 and levels 0 to 2 of zone index
                    // 1.
                    if (i < PrefData.UnlockedZone - 1 || j < PrefData.UnlockedLevel)
                    {
                        level.Unlocked = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each pass overwrites the counters, so they end at the map count and at the level field of
    /// the last map's last level. OnUpdateMap is dispatched once per level. SaveAllMapData then
    /// recomputes the counters from the flags.
    /// </summary>
    public void UnlockAllMap()
    {
        for (int i = 0; i < MapData.ListMap.Count; i++)
        {
            var SMMap = MapData.ListMap[i];
            SMMap.Unlocked = true;
            PrefData.UnlockedZone = i + 1;

            foreach (var level in SMMap.LevelInfomation)
            {
                level.Unlocked = true;
                PrefData.UnlockedLevel = level.level;
                EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUpdateMap);
            }
        }
        SaveAllMapData();
    }

    /// <summary>
    /// Leaves only the first zone and the first level of every zone unlocked. SaveAllMapData then
    /// stores UnlockedZone 1 and UnlockedLevel 1, and the current zone and level are reset to 1.
    /// </summary>
    public void ClearAllMapData()
    {
        for (int i = 0; i < MapData.ListMap.Count; i++)
        {
            MapData.ListMap[i].Unlocked = i == 0;
            for (int j = 0; j < MapData.ListMap[i].LevelInfomation.Count; j++)
            {
                MapData.ListMap[i].LevelInfomation[j].Unlocked = j == 0;
            }
        }
        SaveAllMapData();
        PrefData.CurrentZone = 1;
        PrefData.CurrentLevel = 1;
    }

    /// <summary>
    /// Scans backwards for the highest unlocked zone and stores its 1-based number. Within that
    /// zone it stores the highest unlocked level, counted 1-based from 10 down. Example: zone 3
    /// unlocked with level indices 0 to 4 unlocked gives UnlockedZone 3 and UnlockedLevel 5. If no
    /// zone is unlocked, the counters are left unchanged.
    /// </summary>
    private void SaveAllMapData()
    {
        for (int i = MapData.ListMap.Count - 1; i >= 0; i--)
        {
            if (MapData.ListMap[i].Unlocked)
            {
                PrefData.UnlockedZone = i + 1;
                // The scan starts at index 9, so the zone must hold at least 10 levels.
                for (int j = 10; j > 0; j--)
                {
                    if (MapData.ListMap[i].LevelInfomation[j - 1].Unlocked)
                    {
                        PrefData.UnlockedLevel = j;
                        break;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Only raises the counter. A zone of 0 or below, 5 or above, or not above UnlockedZone is
    /// ignored.
    /// </summary>
    private void UnlockZone(int zone)
    {
        if (zone >= 5 || zone <= 0 || zone <= PrefData.UnlockedZone) return;
        PrefData.UnlockedZone = zone;
        MapData.ListMap[zone - 1].Unlocked = true;
    }

    /// <summary>
    /// currentLevel is the 1-based number of the level just cleared, which is also the index of the
    /// next level. Example: currentLevel 4 unlocks LevelInfomation[4] and stores UnlockedLevel 5.
    /// PrefData.CurrentZone itself is never changed here; only the local copy moves.
    /// </summary>
    public void UnlockLevel(int currentLevel)
    {
        var zone = PrefData.CurrentZone;
        // Clearing level 10 moves on to the next zone: UnlockZone is asked to open it, and the
        // index resets to 0 so the next zone's first level is unlocked and UnlockedLevel becomes
        // 1. On the last zone the method stops instead.
        if (currentLevel >= 10)
        {
            if (PrefData.CurrentZone == MapData.ListMap.Count)
            {
                Debug.Log("[StoryMap] All Map Unlocked!");
                return;
            }
            UnlockZone(++zone);
            currentLevel = 0;
        }

        var toUnlockedLevel = MapData.ListMap[zone - 1].LevelInfomation[currentLevel > 0 ? currentLevel : 0];
        if (!toUnlockedLevel.Unlocked)
        {
            toUnlockedLevel.Unlocked = true;
        }
        // The stored value is capped at 10.
        PrefData.UnlockedLevel = Mathf.Min(currentLevel + 1, 10);

        EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUpdateMap);
    }

    #endregion
    #endregion

    #region Remove Items
    /// <summary>
    /// An empty or unknown id is only logged; the lookup still runs and its result is passed to
    /// CloneWithCount(1).
    /// </summary>
    public MaterialInfor GetMaterial(string id)
    {
        if (id == string.Empty) Debug.Log("ID Empty");
        if (MaterialBaseData.GetItem(id) == null)
        {
            Debug.LogError("Null ID " + id);
        }
        return MaterialBaseData.GetItem(id).CloneWithCount(1);
    }

    /// <summary>
    /// old requirement: Type C material
    /// New requirement: Type S material
    /// Except material exist in arrayMatExist
    /// </summary>
    /// <param name="count"></param>
    /// <param name="mapIndex"></param>
    /// <param name="hasBossMat"></param>
    /// <returns></returns>
    public MaterialInfor GetRandomSMaterial(int count = 1, int mapIndex = -1, bool hasBossMat = false, string[] arrayMatExist = null)
    {
        // A negative mapIndex falls back to UnlockedZone. A mapIndex of 0 is used as given, which
        // keeps only materials with Zone 0 or below.
        var map = mapIndex >= 0 ? mapIndex : PrefData.UnlockedZone;

        // Keeps materials from zones up to map and drops boss materials unless hasBossMat is set.
        // Example: map 2 keeps Zone 1 and Zone 2 entries and drops Zone 3. FindAll returns a new
        // list, so the RemoveAll calls below do not touch ListTypeS.
        List<MaterialInfor> searchList = hasBossMat ? MaterialBaseData.ListTypeS.FindAll((a) => a.Zone <= map) : MaterialBaseData.ListTypeS.FindAll((a) => a.Zone <= map && !a.IsBossMaterial);

        if (arrayMatExist != null && arrayMatExist.Length > 0)
        {
            foreach(var id in arrayMatExist)
            {
                searchList.RemoveAll((m) => m.Id == id);
            }
        }

        // Random.Range with int arguments excludes its maximum, so every index from 0 to Count-1
        // can be chosen. An empty pool returns the fixed fallback item instead.
        return searchList.Count > 0 ? searchList[UnityEngine.Random.Range(0, searchList.Count)].CloneWithCount(count) : MaterialBaseData.GetItem("m1-3").CloneWithCount(count);
    }

    /// <summary>
    /// Picks from the whole P list, with no zone or boss filter, after dropping the excluded ids.
    /// </summary>
    public MaterialInfor GetRandomPMaterial(int count = 1, string[] arrayMatExist = null)
    {
        // The list constructor copies the catalog list, so the removals below leave ListTypeP
        // intact.
        List<MaterialInfor> searchList = new List<MaterialInfor>(MaterialBaseData.ListTypeP);
        
        if (arrayMatExist != null && arrayMatExist.Length > 0)
        {
            foreach (var id in arrayMatExist)
            {
                searchList.RemoveAll((m) => m.Id == id);
            }
        }

        return searchList.Count > 0 ? searchList[UnityEngine.Random.Range(0, searchList.Count)].CloneWithCount(count) : MaterialBaseData.GetItem("m1-3").CloneWithCount(count);
    }

    /// <summary>
    /// Follows the same filter, exclude and pick steps as GetRandomSMaterial, but draws from
    /// ListTypeA and has its own fallback id.
    /// </summary>
    public MaterialInfor GetRandomAMaterial(int count = 1, int mapIndex = -1, bool hasBossMat = false, string[] arrayMatExist = null)
    {
        var map = mapIndex >= 0 ? mapIndex : PrefData.UnlockedZone;

        List<MaterialInfor> searchList = hasBossMat ? MaterialBaseData.ListTypeA.FindAll((a) => a.Zone <= map) : MaterialBaseData.ListTypeA.FindAll((a) => a.Zone <= map && !a.IsBossMaterial);
        
        if (arrayMatExist != null && arrayMatExist.Length > 0)
        {
            foreach (var id in arrayMatExist)
            {
                searchList.RemoveAll((m) => m.Id == id);
            }
        }

        return searchList.Count > 0 ? searchList[UnityEngine.Random.Range(0, searchList.Count)].CloneWithCount(count) : MaterialBaseData.GetItem("m1-2").CloneWithCount(count);
    }

    /// <summary>
    /// Follows the same steps as GetRandomSMaterial, but draws from ListTypeB and has its own
    /// fallback id.
    /// </summary>
    public MaterialInfor GetRandomBMaterial(int count = 1, int mapIndex = -1, bool hasBossMat = false, string[] arrayMatExist = null)
    {
        var map = mapIndex >= 0 ? mapIndex : PrefData.UnlockedZone;

        List<MaterialInfor> searchList = hasBossMat ? MaterialBaseData.ListTypeB.FindAll((a) => a.Zone <= map) : MaterialBaseData.ListTypeB.FindAll((a) => a.Zone <= map && !a.IsBossMaterial);

        if (arrayMatExist != null && arrayMatExist.Length > 0)
        {
            foreach (var id in arrayMatExist)
            {
                searchList.RemoveAll((m) => m.Id == id);
            }
        }

        return searchList.Count > 0 ? searchList[UnityEngine.Random.Range(0, searchList.Count)].CloneWithCount(count) : MaterialBaseData.GetItem("m1-1").CloneWithCount(count);
    }

    /// <summary>
    /// Forwards to OwnedMaterials and does not itself write the inventory JSON.
    /// </summary>
    public void RemoveMaterial(MaterialInfor info, int amount, SMScene scene = SMScene.None)
    {
        OwnedMaterials.DecreaseAmount(info, amount, scene);
    }

    #endregion

    #region Pet

    /// <summary>
    /// Clone of Data/PetData. Its pet levels are overwritten from OwnedPet by MergeOwnedToUserPet.
    /// </summary>
    public GPetData UserPetData {
        get;
        set;
    }
    /// <summary>
    /// The player's pet records, restored from PrefData JSON or created empty on a first run.
    /// </summary>
    public OwnedPetData OwnedPet {
        get;
        private set;
    } 
    
    private void LoadPetData()
    {
        UserPetData = Instantiate(Resources.Load<GPetData>("Data/PetData"));
        // With no saved pet data, an empty record is created and stored straight away, so the next
        // load takes the else branch.
        if (PrefData.HasPetData == false || PrefData.OwnedPetData == string.Empty)
        {
            OwnedPet = new OwnedPetData();
            PrefData.OwnedPetData = JsonUtility.ToJson(OwnedPet);
        }
        else
        {
            OwnedPet = JsonUtility.FromJson<OwnedPetData>(PrefData.OwnedPetData);
        }
        MergeOwnedToUserPet();
    }

    /// <summary>
    /// Copies each saved level onto the catalog pet with the same ID. Every saved ID must exist in
    /// PetData, because GetPetInfor returns null otherwise and the assignment would throw.
    /// </summary>
    public void MergeOwnedToUserPet()
    {
        foreach (var ownPet in OwnedPet.SimpleData)
        {
            var pet = GetPetInfor(ownPet.ID);
            pet.currentLevel = ownPet.CurrentLevel;
        }
    }

    /// <summary>
    /// Returns null when no catalog pet has that ID.
    /// </summary>
    public PetInfor GetPetInfor(int ID)
    {
        return UserPetData.ListData.Datas.Find(x => { return x.ID == ID; });
    }

    /// <summary>
    /// Stores the equipped pet's ID and copies its current-level stats into PrefData. An unknown ID
    /// writes zeros. The stats do not follow later level changes unless this runs again, which
    /// UpgradePet does for the equipped pet.
    /// </summary>
    public void SetSkinWasEquiped(int idPet)
    {
        PrefData.CurrentPetID = idPet;
        var pet = GetPetInfor(idPet);
        PrefData.HpExtraPet = pet != null ? pet.CurrentLevelInfor.HP : 0;
        PrefData.CritPercentExtraPet = pet != null ? pet.CurrentLevelInfor.CritPercent : 0;
        PrefData.DmgCritExtraPet = pet != null ? pet.CurrentLevelInfor.DmgCrit : 0;
        PrefData.DmgExtraPet = pet != null ? pet.CurrentLevelInfor.ExtraCharDmg : 0;
    }

    public bool CheckCraftable(PetInfor infor)
    {
        // Level 7 is treated as the cap, so no further step is allowed.
        if (infor.currentLevel == 7)
        {
            return false;
        }
        if (PrefData.CurrentSpellsPet < infor.NextLevelInfor.Cost)
        {
            NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH PET SPELLS!", NotificationText.NoticeType.Error);
            return false;
        }

        // Each of the three material slots is checked only when its id is non-empty, and an empty
        // slot counts as satisfied. Example: a slot needing 3 of an item when 2 are owned shows
        // the notice and returns false. Every failure shows its notice from inside this method.
        var mat = infor.MaterialNeedNext;
        bool firstMatCraftable = true;
        bool secondMatCraftable = true;
        bool thirdMatCraftable = true;
        if (mat.FirstMatId != string.Empty)
        {
            firstMatCraftable = GetOwnedMaterialCount(mat.FirstMatId) >= mat.FirstMatQuantity;
        }
        if (mat.SecondMatId != string.Empty)
        {
            secondMatCraftable = GetOwnedMaterialCount(mat.SecondMatId) >= mat.SecondMatQuantity;
        }
        if (mat.ThirdMatId != string.Empty)
        {
            thirdMatCraftable = GetOwnedMaterialCount(mat.ThirdMatId) >= mat.ThirdMatQuantity;
        }
        if (!firstMatCraftable || !secondMatCraftable || !thirdMatCraftable)
        {
            NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH MATERIALS!", NotificationText.NoticeType.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Crafting is UpgradePet with isCraft true, and OnCraftPet is sent only on success.
    /// </summary>
    public bool CraftPet(int ID)
    {
        var upgradeResult = UpgradePet(ID, true);
        if (upgradeResult) EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnCraftPet, this);
        return upgradeResult;
    }

    /// <summary>
    /// CheckCraftable runs before anything changes. Crafting a pet that is already owned is
    /// refused.
    /// </summary>
    public bool UpgradePet(int ID, bool isCraft)
    {
        PetInfor pet = GetPetInfor(ID);

        if (!CheckCraftable(pet)) return false;
        if (isCraft && OwnedPet.IsOwnedPet(ID))
        {
            Logs.LogError("Already exist pet, [craft fail]");
            return false;
        }

        // The level goes up before payment. Once raised, the current-level cost and materials are
        // the same ones CheckCraftable just checked as next-level.
        pet.currentLevel += 1;
        if (isCraft)
        {
            OwnedPet.AddOwnPet(ID);
        }
        else
        {
            OwnedPet.UpdateOwnPet(ID, pet.currentLevel);
        }

        // The material slots with empty ids are skipped by MinusMaterial.
        var mat = pet.MaterialNeedCurrent;
        MinusMaterial(mat);

        var petLevelInfor = pet.CurrentLevelInfor;
        PrefData.UpdateSpellsPet(-petLevelInfor.Cost, SMScene.Pet, true);
        // If the upgraded pet is equipped, its stats in PrefData are refreshed to the new level.
        if (PrefData.CurrentPetID == pet.ID) SetSkinWasEquiped(pet.ID);

        EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUpgradePet, this);
        return true;
    }

    /// <summary>
    /// Deducts each non-empty material slot with the Pet scene tag. Slots with an empty id are
    /// skipped.
    /// </summary>
    void MinusMaterial(MaterialCraftInfo ma)
    {
        if (ma.FirstMatId != string.Empty)
            OwnedMaterials.DecreaseAmount(ma.FirstMatId, ma.FirstMatQuantity, SMScene.Pet);
        if (ma.SecondMatId != string.Empty)
            OwnedMaterials.DecreaseAmount(ma.SecondMatId, ma.SecondMatQuantity, SMScene.Pet);
        if (ma.ThirdMatId != string.Empty)
            OwnedMaterials.DecreaseAmount(ma.ThirdMatId, ma.ThirdMatQuantity, SMScene.Pet);
    }
    #endregion

    #region Update Server
    /// <summary>
    /// Null while a request is in flight or after one has failed. SaveToday and ShowServerMessage
    /// treat null as a reason to request again.
    /// </summary>
    public ServerSetting ServerSetting { get; private set; }

    /// <summary>
    /// Actions waiting for the next successful fetch. Contains uses delegate equality, so a method
    /// group passed twice, such as SaveToday, is queued only once.
    /// </summary>
    List<Action> callback = new List<Action>();

    /// <summary>
    /// A call with no actions does nothing, not even start a request. Otherwise the new actions are
    /// queued and any running fetch is stopped and restarted, while the actions already queued
    /// stay.
    /// </summary>
    public void UpdateServerSetting(params Action[] action)
    {
        if (action != null && action.Length > 0)
        {
            foreach (var item in action)
            {
                if (item != null && !callback.Contains(item))
                {
                    callback.Add(item);
                }
            }
            if (ieUpdateServer != null)
            {
                StopCoroutine(ieUpdateServer);
            }
            ieUpdateServer = IEUpdateServerSetting();
            StartCoroutine(ieUpdateServer);
        }
    }

    /// <summary>
    /// Clears ServerSetting first, so readers see null until the new JSON has been parsed.
    /// </summary>
    IEnumerator IEUpdateServerSetting()
    {
        ServerSetting = null;
        using (var www = new WWW(StaticParam.ServerAPI))
        {
            // On error the queued callbacks stay queued. They run only after a later
            // UpdateServerSetting call that passes an action.
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Utilities.Log(www.error);
                ieUpdateServer = null;
            }
            else
            {
                Utilities.Log(www.text);
                try
                {
                    ServerSetting = JsonUtility.FromJson<ServerSetting>(www.text);
                    if (ServerSetting != null && callback != null && callback.Count > 0)
                    {
                        // Callbacks run from last to first and each one is removed after it runs.
                        // A callback that queues a new action appends it above the current index,
                        // so RemoveAt(i) still removes the action that just ran.
                        for (int i = callback.Count - 1; i >= 0; i--)
                        {
                            var item = callback[i];
                            if (item != null)
                            {
                                item();
                            }
                            callback.RemoveAt(i);
                            ieUpdateServer = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    ServerSetting = null;
                    Utilities.Log(e.ToString());
                    ieUpdateServer = null;
                    // After clearing the state, the exception is rethrown, which ends the
                    // coroutine.
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// With no setting yet, the method queues itself and returns. Otherwise a newer version gets
    /// HasNewVersion's popup, and only when there is none is the plain server message shown, so at
    /// most one popup appears.
    /// </summary>
    public void ShowServerMessage()
    {
        if (instance == null) return;
        if (instance.ServerSetting == null)
        {
            instance.UpdateServerSetting(ShowServerMessage);
            return;
        }
        var setting = instance.ServerSetting;
        if (!HasNewVersion(setting))
        {
            if (!string.IsNullOrEmpty(setting.Message))
            {
                Popup.Instance.ShowConfirmPopup(null, setting.Message, true, "Notice", true);
            }
        }
    }

    /// <summary>
    /// System.Version compares part by part as numbers, so "1.10.0" counts as newer than "1.9.2". A
    /// string that is not a valid version makes the constructor throw.
    /// </summary>
    private bool HasNewVersion(ServerSetting setting)
    {
        var version1 = new Version(setting.Version);
        var version2 = new Version(Utilities.GetGameVersion(true));
        if (version1 > version2)
        {
            Utilities.Log("New Server Version: " + setting.Version);
            // Non-empty store ids from the server replace the ones in StaticParam before the popup
            // is shown.
            if (!string.IsNullOrEmpty(setting.AppAndroidID)) StaticParam.AppAndroidId = setting.AppAndroidID;
            if (!string.IsNullOrEmpty(setting.AppIosID)) StaticParam.AppiOSId = setting.AppIosID;
            var message = !string.IsNullOrEmpty(setting.Message) ? setting.Message : string.Format("Please update new version {0}", version1);
            if (setting.ForceUpdate)
            {
                Popup.Instance.ShowConfirmPopup(() => Utilities.ShowAppInStore(), message, true, "New Version", true);
            }
            else
            {
                Popup.Instance.ShowConfirmPopup(() => Utilities.ShowAppInStore(), null, message, "New Version", true, "Update", "Skip");
            }
            return true;
        }
        return false;
    }
    #endregion

    #region Trigger Key
    /// <summary>
    /// Empty keys and duplicates are ignored. Each key is appended with a trailing "|", so the
    /// stored text reads like "a|b|". pushedTriggers must already exist, which PushTrigger ensures
    /// before any key can be queued.
    /// </summary>
    public void AddPushedTrigger(string key)
    {
        if (string.IsNullOrEmpty(key) || pushedTriggers.Contains(key)) return;
        pushedTriggers.Add(key);
        PrefData.PushedTrigger += key + "|";
    }

    /// <summary>
    /// A key is queued only if RemoteData lists it and the GameCenter user is authenticated.
    /// PushQueueTrigger runs at the end in every case, so a key left at the head by an earlier
    /// failed post is tried again.
    /// </summary>
    public void PushTrigger(string key)
    {
        keyCached = key;
        if (RemoteData.Instance.TriggerKey != null && RemoteData.Instance.TriggerKey.Contains(key))
        {
            if (GameCenter.Instance == null || !GameCenter.Instance.IsAuthencated())
            {
                Debug.LogError("[PushTrigger] Push Failed. User not login.");
                return;
            }

            // On first use the pushed list is rebuilt from the stored text. The pref is emptied
            // and every piece is re-added through AddPushedTrigger, which rewrites it as plain
            // keys without duplicates. Example: "a|b|a|" becomes the list [a, b] and the text
            // "a|b|".
            if (pushedTriggers == null)
            {
                pushedTriggers = new List<string>();
                if (!string.IsNullOrEmpty(PrefData.PushedTrigger))
                {
                    var listTrigger = PrefData.PushedTrigger.Split('|');
                    PrefData.PushedTrigger = string.Empty;
                    if (listTrigger != null && listTrigger.Length > 0)
                    {
                        foreach (var item in listTrigger)
                        {
                            var pushedTrigger = string.Empty;
                            TriggerQueue triggerQueue = null;
                            try
                            {
                                triggerQueue = JsonUtility.FromJson<TriggerQueue>(item);
                            }
                            catch (Exception)
                            {
                            }

                            // The empty piece after the trailing "|" reaches AddPushedTrigger as
                            // an empty key and is dropped there.
                            pushedTrigger = triggerQueue == null ? item : triggerQueue.TriggerKey;

                            AddPushedTrigger(pushedTrigger);
                        }
                    }
                }
            }
            // A key is queued only once, and only if it has not been pushed before.
            if (!pushedTriggers.Contains(key))
            {

                if(queueTriggers != null)
                {
                    if(!queueTriggers.Contains(key))
                    {
                        queueTriggers.Add(key);
                    }
                }
                else
                {
                    queueTriggers = new List<string>();
                    queueTriggers.Add(key);
                }
            }
        }
        PushQueueTrigger();
    }

    /// <summary>
    /// Starts at most one post at a time and passes itself as the completion callback. Example with
    /// the queue [a, b]: a is posted; on success a is marked pushed and removed, and b is posted;
    /// after b, the empty queue triggers FetchNewMessage.
    /// </summary>
    void PushQueueTrigger(bool remove0 = false)
    {
        if (queueTriggers != null && queueTriggers.Count > 0 && iePushTrigger == null)
        {
            // remove0 is true only on the success callback, so the head key is marked pushed only
            // after its post has succeeded.
            if(remove0)
            {
                AddPushedTrigger(queueTriggers[0]);
                queueTriggers.RemoveAt(0);
                if(queueTriggers.Count == 0)
                {
                    FetchNewMessage();
                    return;
                }
            }
            // Without a network the queue is kept as it is until the next PushTrigger call.
            if (!Utilities.IsNetworkAvailable()) return;
            var v = queueTriggers[0];
            iePushTrigger = IEPushTrigger(v,PushQueueTrigger);
            StartCoroutine(iePushTrigger);
        }
    }

    /// <summary>
    /// OnGotNewMessage is dispatched when CloudManager's fetch calls back.
    /// </summary>
    public void FetchNewMessage()
    {
        CloudManager.Instance.FetchNewMessage(() => {
            EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnGotNewMessage);
        });
    }

    /// <summary>
    /// Posts one key to the trigger API. On failure only the handle is cleared and the callback is
    /// not called, so the key stays at the head of the queue.
    /// </summary>
    IEnumerator IEPushTrigger(string key, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        // The device field is added only for an authenticated user. The key field is always sent.
        if (GameCenter.Instance != null && GameCenter.Instance.IsAuthencated())
        {
            form.AddField("device", GameCenter.Instance.GetUserId());
        }
        form.AddField("key", key);

        using (UnityWebRequest ww = UnityWebRequest.Post(StaticParam.TriggerAPI, form))       
        {
            yield return ww.SendWebRequest();

            if (ww.isNetworkError || ww.isHttpError)
            {
                Debug.LogError(string.Format("[TriggerMessage] Push Failed! {0}:{1}", GameCenter.Instance.GetUserId(), key));
                iePushTrigger = null;
            }
            else
            {
                // The handle is cleared before the callback runs, because PushQueueTrigger will
                // not start the next post while it is set.
                iePushTrigger = null;
                
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
    #endregion

    #region Weapon 
    /// <summary>
    /// The player's owned weapons. LoadWeaponData replaces it with the parsed JSON.
    /// </summary>
    public OwnedWeaponData OwnedWeapons = new OwnedWeaponData();
    

    /// <summary>
    /// With no saved data, weapon 1 is seeded at level 0. Weapon 6 is also seeded when the tutorial
    /// has been played and it is not owned yet. The seeded list is then saved.
    /// </summary>
    public void LoadWeaponData()
    {
        if (OwnedWeapons == null)
        {
            OwnedWeapons = new OwnedWeaponData();
        }
        if (PrefData.HasWeaponData == false || string.IsNullOrEmpty(PrefData.OwnedWeaponData))
        {
            OwnedWeapons.InitWithId(1, 0);

            if (PrefData.PlayedTutorial && !IsOwnedWeapon(6))
            {
                OwnedWeapons.InitWithId(6, 0);
            }

            OwnedWeapons.SaveData();
        }

        // Both branches end by parsing PrefData.OwnedWeaponData, so OwnedWeapons always comes from
        // the stored string and not from the seeded object.
        OwnedWeapons = JsonUtility.FromJson<OwnedWeaponData>(PrefData.OwnedWeaponData);
        // The catalog is cloned fresh on every load, which drops merged levels until
        // MergeUserWeaponData runs again.
        UserWeaponData = Instantiate(Resources.Load<GWeaponData>("Data/WeaponData"));

    }

    /// <summary>
    /// Copies each owned weapon's level, current skin and owned skins onto the catalog entry with
    /// the same n_Id. Unknown ids and unknown skin ids are skipped. Skins are only ever marked
    /// owned here, never unmarked.
    /// </summary>
    public void MergeUserWeaponData()
    {
        foreach (var w in OwnedWeapons.Weapons)
        {
            var wea = UserWeaponData.Datas.Find(x => x.n_Id == w.n_Id);
            if (wea == null)
            {
                continue;
            }

            wea.currentLevel = w.currentLevel;
            wea.CurrentSkinId = w.currentSkin;
            // Each skin id saved for the weapon marks the matching catalog skin as owned.
            for (int k = 0; k < w.skins.Count; k++)
            {
                WeaponSkin weaponSkin = wea.ListWeaponSkin.Find((WeaponSkin i) => i.Id == w.skins[k]);
                if (weaponSkin == null)
                {
                    continue;
                }
                weaponSkin.IsOwn = true;
            }
        }
        // Move non craft to last
        UserWeaponData.Datas = UserWeaponData.Datas.OrderByDescending(w => w.currentLevel >= 0 || w.n_Id == 6).ToList();
    }

    /// <summary>
    /// When CraftDuration is above 0, only the start time is stored, and the weapon becomes owned
    /// later through ForceCraft. Otherwise it is owned at once. In both branches the materials are
    /// charged with level argument 0, along with the spell cost of LevelInfors[0].
    /// </summary>
    public void CraftWeapon(WeaponInfor weapon)
    {
        WeaponInfor ownedWeapon = UserWeaponData.Datas.Find((WeaponInfor w) => { return w.n_Id == weapon.n_Id; });
        if (ownedWeapon == null)
        {
            Utilities.Log("Cannot craft" + weapon.Name);
            return;
        }

        if (weapon.CraftDuration > 0)
        {
            PrefData.SetWeaponCrafting(weapon.n_Id, Utilities.GetCurrentUnixTime());
        }
        else
        {
            // Only in tutorial mode does crafting weapon 6 put it into the second slot.
            if (GameManager.Instance.gameMode == GameMode.Tutorial && ownedWeapon.n_Id == 6)
            {
                PrefData.CurrentSword2 = 6;
                LoadCurrentSwords();
            }
            SaveWeaponOwned(ownedWeapon.n_Id, 1);
        }
        OwnedMaterials.DecreaseAmount(ownedWeapon, 0, SMScene.Sword);
        PrefData.UpdateSpellsSword(-weapon.LevelInfors[0].Cost, SMScene.Sword, true);
    }

    /// <summary>
    /// Finishes a craft at once. The stored start time is deleted, and both the catalog entry and
    /// the passed object are set to level 0. The weapon is then saved as owned and merged. The
    /// weaponInfor id must exist in UserWeaponData, because ownedWeapon is used without a null
    /// check.
    /// </summary>
    public void ForceCraft(WeaponInfor weaponInfor, Action onFinish = null) {
        PrefData.DeleteWeaponCrafting(weaponInfor.n_Id);
        WeaponInfor ownedWeapon = UserWeaponData.Datas.Find((WeaponInfor w) => { return w.n_Id == weaponInfor.n_Id; });
        ownedWeapon.currentLevel = 0;
        weaponInfor.currentLevel = 0;
        SaveWeaponOwned(weaponInfor.n_Id, 1);
        // Here weapon 6 goes into the second slot in every game mode.
        if (weaponInfor.n_Id == 6)
        {
            PrefData.CurrentSword2 = 6;
            LoadCurrentSwords();
        }
        Debug.LogFormat("Force craft {0} {1}", weaponInfor.Name, weaponInfor.currentLevel);

        if (onFinish != null) onFinish();
        Sydelio.Common.EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnCraftNewSword);
        Sydelio.Common.EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnUpdateAchievement);

        // Crafting any weapon other than 6 arms the rating prompt, unless rating is already done.
        if (weaponInfor.n_Id != 6 && !PrefData.RatePopupDone)
        {
            Global.Instance.rateCondt.RateCraftedWeapon = true;
            PrefData.CanShowRatePopup = true;

        }
    }

    /// <summary>
    /// LevelInfors must have an entry at currentLevel + 1; UpgradeWeapon's max check ensures this
    /// before calling. Both the spell check and the material check fill notify on failure. Material
    /// slots with an empty id count as satisfied.
    /// </summary>
    public bool CheckUpgradable(WeaponInfor userWeapon, out string notify)
    {
        // The spell cost of the next level is compared with the sword-spell balance.
        var spellsNeed = userWeapon.LevelInfors[userWeapon.currentLevel + 1].Cost;
        if (spellsNeed > PrefData.CurrentSpellsSword)
        {
            Utilities.Log("not enough coin");
            NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH COINS!", NotificationText.NoticeType.Error);
            notify = "Not enough Spells Sword";
            return false;
        }

        var mat = userWeapon.GetNextLevelMaterialNeed(userWeapon.currentLevel);
        bool firstMatCraftable = true;
        bool secondMatCraftable = true;
        bool thirdMatCraftable = true;
        if (mat.FirstMatId != string.Empty)
        {
            firstMatCraftable = GetOwnedMaterialCount(mat.FirstMatId) >= userWeapon.GetCurrentMaterialNeed().FirstMatQuantity;
        }
        if (mat.SecondMatId != string.Empty)
        {
            secondMatCraftable = GetOwnedMaterialCount(mat.SecondMatId) >= userWeapon.GetCurrentMaterialNeed().SecondMatQuantity;
        }
        if (mat.ThirdMatId != string.Empty)
        {
            thirdMatCraftable = GetOwnedMaterialCount(mat.ThirdMatId) >= userWeapon.GetCurrentMaterialNeed().ThirdMatQuantity;
        }
        if (!firstMatCraftable || !secondMatCraftable || !thirdMatCraftable)
        {
            notify = "Not enough material";
            return false;
        }

        notify = string.Empty;
        return true;
    }

    /// <summary>
    /// Refuses at max level or for an id missing from the catalog, then lets CheckUpgradable
    /// decide. Materials are deducted before the Utilities.GetDecision(100) roll, so they are spent
    /// whatever the roll returns. The spell cost is charged only when the roll returns true.
    /// </summary>
    public bool UpgradeWeapon(WeaponInfor weapon)
    {
        if (weapon.currentLevel >= weapon.LevelInfors.Count - 1) return false;

        WeaponInfor ownedWeapon = UserWeaponData.Datas.Find((WeaponInfor w) => { return w.n_Id == weapon.n_Id; });
        if (ownedWeapon == null)
        {
            Utilities.Log("Cannot craft" + weapon.Name);
            NotificationText.Instance.Show("SOMETHING WENT WRONG!", NotificationText.NoticeType.Error);
            return false;
        }

        string notify;
        if (!CheckUpgradable(weapon, out notify))
        {
            if (notify != string.Empty)
            {
                NotificationText.Instance.Show(notify, NotificationText.NoticeType.Error);
            }
            return false;
        }

        OwnedMaterials.DecreaseAmount(ownedWeapon, ownedWeapon.currentLevel + 1, SMScene.Sword);
        // On success the saved record gets the new level first, and the catalog entry is
        // incremented afterwards.
        if (Utilities.GetDecision(100))
        {
            OwnedWeapons.UpdateWeapon(ownedWeapon.n_Id, ownedWeapon.currentLevel + 1, 1);
            var spellsNeed = weapon.LevelInfors[weapon.currentLevel + 1].Cost;
            PrefData.UpdateSpellsSword(-spellsNeed, SMScene.Sword, true);
            Utilities.Log("upgradeSword Success");

            if (ownedWeapon.currentLevel < ownedWeapon.LevelInfors.Count)
            {
                ownedWeapon.currentLevel++;
            }
            Global.Instance.rateCondt.RateUpgradedWOrC = true;
            PrefData.CanShowRatePopup = true;
            return true;
        }
        else
        {
            Utilities.Log("UpgradeSword fail by rate");
            NotificationText.Instance.Show("UPGRADE FAIL!", NotificationText.NoticeType.Error);
            return false;
        }


    }

    /// <summary>
    /// Returns true at the first catalog weapon that reports itself craftable or upgradable.
    /// </summary>
    public bool HasWeaponCraftNotification()
    {
        for (int i = 0; i < UserWeaponData.Datas.Count; i++)
        {
            if (UserWeaponData.Datas[i].CheckCraftable() || UserWeaponData.Datas[i].CheckUpgradable())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A negative level, or an id missing from the catalog, returns with nothing changed. An owned
    /// weapon goes through UpdateWeapon with the given level, and a new one through AddNewWeapon.
    /// Either way the catalog is merged again afterwards.
    /// </summary>
    public void SaveWeaponOwned(int id, int skinID = 1, int level = 0)
    {
        if (level < 0) return;
        var mergedWeaponInfo = UserWeaponData.Datas.Find(i => i.n_Id == id);
        if (mergedWeaponInfo == null)
        {
            return;
        }
        
        if (IsOwnedWeapon(id))
            OwnedWeapons.UpdateWeapon(id , level, 1);
        else
            OwnedWeapons.AddNewWeapon(id, 1);
        MergeUserWeaponData();

    }

    /// <summary>
    /// Works only on weapons already in OwnedWeapons. The skin is saved into the record, and the
    /// re-merge marks it owned in the catalog.
    /// </summary>
    public void SaveWeaponSkin(int id, int skinID)
    {
        var saveInfo = OwnedWeapons.Weapons.Find(i => i.n_Id == id);
        if (saveInfo == null) return;
        saveInfo.SaveSkin(skinID);
        OwnedWeapons.SaveData();
        MergeUserWeaponData();
    }

    /// <summary>
    /// Sets the equipped skin in the saved record. The re-merge copies it into the catalog entry's
    /// CurrentSkinId.
    /// </summary>
    public void SaveCurrentWeaponSkin(int id, int currentSkin = 1)
    {
        SMWeapon saveInfo = OwnedWeapons.Weapons.Find(i => i.n_Id == id);
        if (saveInfo == null) return;
        saveInfo.SaveCurrentSkin(currentSkin);
        OwnedWeapons.SaveData();
        MergeUserWeaponData();
    }

    /// <summary>
    /// Ownership here means having a record in OwnedWeapons; the catalog level is not checked.
    /// </summary>
    public bool IsOwnedWeapon(int id)
    {
        var result = OwnedWeapons.Weapons.Find(i => i.n_Id == id);
        if (result == null) return false;
        return true;
    }

    /// <summary>
    /// Counts records in OwnedWeapons, unlike characters, which are counted by level.
    /// </summary>
    public int GetTotalWeaponOwned()
    {
        return OwnedWeapons.Weapons.Count;
    }

    /// <summary>
    /// Rejects -1 ids and returns false, with no charge, for a skin that is already owned. weaponID
    /// must exist in UserWeaponData, because the entry is used without a null check.
    /// </summary>
    public bool UnlockWeaponSkin(int weaponID, int skinID, SMCurreny currency)
    {
        if (weaponID == -1 || skinID == -1) return false;

        var ownedWeaponInfo = UserWeaponData.Datas.Find(x => x.n_Id == weaponID);

        var SkinState = ownedWeaponInfo.ListWeaponSkin.Find(x => x.Id == skinID);
        var SkinInfo = ownedWeaponInfo.ListWeaponSkin.Find(x => x.Id == skinID);

        if(SkinInfo == null)
        {
            Debug.LogError("Null SkinState or SkinInfo by ID");
            return false;
        }
        if (SkinState.IsOwn) return false;

        switch (currency)
        {
            case SMCurreny.Diamond:
                {
                    if (PrefData.CurrentGem < SkinInfo.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH GEMS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    Debug.Log("Unlock gem");
                    PrefData.UpdateGem(-SkinInfo.Cost, SMScene.Sword, true);
                    break;
                }
            case SMCurreny.Coin:
                {
                    if (PrefData.CurrentCoin < SkinInfo.Cost)
                    {
                        NotificationText.Instance.Show("YOU HAVEN'T GOT ENOUGH COINS!", NotificationText.NoticeType.Error);
                        return false;
                    }
                    Debug.Log("Unlock coin");
                    PrefData.UpdateCoin(-SkinInfo.Cost, SMScene.Sword, true);
                    break;
                }
        }

        // Buying also equips the skin; SaveWeaponSkin saves it and re-merges, so the skin is set
        // after it.
        SkinState.IsOwn = true;
        SaveWeaponSkin(ownedWeaponInfo.n_Id, SkinState.Id);
        ownedWeaponInfo.CurrentSkinId = skinID;
        Sydelio.Common.EventDispatcher.Dispatch(Sydelio.Common.EventKey.OnNewWeaponSkinUnlocked);
        return true;
    }

    /// <summary>
    /// Forwards to UserWeaponData.GetWeapon.
    /// </summary>
    public WeaponInfor GetWeapon(int ID)
    {
        return UserWeaponData.GetWeapon(ID);
    }

    #endregion
}
