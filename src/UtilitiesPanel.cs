/*
 * Debug panel that edits the player's saved data through buttons, dropdowns, toggles and sliders.
 * Start fills each dropdown and wires each button to its handler. Index 0 of every dropdown is a
 * placeholder, so handlers treat value 0 as "nothing selected". Other options are mapped either by
 * value - 1 into a data list or by switch cases starting at 1. Changes go to PrefData, DataManager
 * and SoundManager, and closing the panel recycles it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UtilitiesPanel : MonoBehaviour
{
    [SerializeField] private Button BtnClose;

    [SerializeField] private ButtonBase BtnImmortal;

    [Space(3)]
    [SerializeField] private Dropdown DropDownMaterial;
    [SerializeField] private InputField inputNumberMat;
    [SerializeField] private Button BtnDropDownAdd;
    [SerializeField] private Button BtnAddAll;
    [SerializeField] private Button BtnRemoveAll;

    [Space(3)]
    [SerializeField] private Dropdown dropdownCurrency;
    [SerializeField] private InputField inputCurrencyValue;
    [SerializeField] private Button btnAddCurrency;
    [SerializeField] private Button btnAddAllCurrency;
    [SerializeField] private Button btnRemoveCurrency;

    [Space(3)]
    [SerializeField] private Dropdown dropdownUnlock;
    [SerializeField] private Button btnApplyUnlock;

    [Space(3)]
    [SerializeField] private Dropdown dropdownDataOption;
    [SerializeField] private Button btnApplyData;

    [Space(3)]
    [SerializeField] private Text TxtCurrentTime;

    [Space(3)]
    [SerializeField] private Toggle ToggleBGM;
    [SerializeField] private Toggle ToggleSE;
    [SerializeField] private Toggle ToggleTestMap;
    [SerializeField] private Toggle ToggleTestCatAds;
    [SerializeField] private Toggle ToggleDebugLog;

    [SerializeField] private Slider SliderBGM;
    [SerializeField] private Slider SliderSE;

    /// <summary>
    /// Cached copy of PrefData.ImmortalMode, refreshed by UpdateImmortalText and used only for the
    /// button title.
    /// </summary>
    private bool IsImmortalMode;

    private void Awake()
    {
        // Setting the title in Awake makes the immortal button show the saved state before Start
        // wires it.
        UpdateImmortalText();
    }

    private void Start()
    {
        BtnClose.onClick.AddListener(Hide);
        BtnImmortal.onClick.AddListener(SetImmortalMode);

        SetupDropDownDataOption();
        btnApplyData.onClick.AddListener(ApplyClearData);

        SetupDropDownCurrencyOption();
        btnAddCurrency.onClick.AddListener(AddCurrency);
        btnAddAllCurrency.onClick.AddListener(AddAllCurrency);
        btnRemoveCurrency.onClick.AddListener(RemoveCurrency);

        SetupDropDownMaterialOption();
        BtnDropDownAdd.onClick.AddListener(AddMaterial);
        BtnAddAll.onClick.AddListener(AddAllMaterial);
        BtnRemoveAll.onClick.AddListener(RemoveAllMaterial);

        SetupDropDownUnlockOption();
        btnApplyUnlock.onClick.AddListener(ApplyUnlock);

        UpdateMusicAndSound();

        // The float passed by the event is ignored; each handler reads the value back from the
        // slider.
        SliderBGM.onValueChanged.AddListener(delegate { OnSliderBGMChanged(SliderBGM); });
        SliderSE.onValueChanged.AddListener(delegate { OnSliderSEChanged(SliderSE); });

        ToggleBGM.onValueChanged.AddListener(delegate { OnToggleBGMChanged(ToggleBGM); });
        ToggleSE.onValueChanged.AddListener(delegate { OnToggleSEChanged(ToggleSE); });
    }

    private void Update()
    {
        // Rewritten every frame with the device's local time.
        TxtCurrentTime.text = "Time: " + DateTime.Now;
    }

    private void AddMaterial()
    {
        // Does nothing when the amount box is empty or the placeholder is selected; int.Parse
        // still throws on text that is not a whole number or is out of int range.
        if (inputNumberMat.text.Equals(string.Empty) || inputNumberMat.text.Length == 0 || DropDownMaterial.value == 0)
        {
            return;
        }

        var amount = int.Parse(inputNumberMat.text);
        // Subtracts 1 to skip the placeholder, so dropdown value 3 adds to Datas[2].
        DataManager.instance.OwnedMaterials.AddItem(DataManager.instance.MaterialBaseData.Datas[DropDownMaterial.value - 1], amount);
    }
    
    private void AddAllMaterial()
    {
        // Has no empty-text check, so an empty box makes int.Parse throw before anything is added.
        var amount = int.Parse(inputNumberMat.text);
        foreach (var materialInfor in DataManager.instance.MaterialBaseData.Datas)
        {
            DataManager.instance.OwnedMaterials.AddItem(materialInfor, amount);
        }
    }
    
    private void RemoveAllMaterial()
    {
        // Removes every owned item whose Id is not string.Empty, then saves the list.
        DataManager.instance.OwnedMaterials.items.RemoveAll(w => !w.Id.Equals(string.Empty));
        DataManager.instance.OwnedMaterials.Save();
    }

    private void SetupDropDownMaterialOption()
    {
        DropDownMaterial.ClearOptions();
        DropDownMaterial.options.Add(new Dropdown.OptionData("---Select Material---"));
        // Options are added in Datas order, which AddMaterial relies on when it maps value - 1
        // back to an entry.
        foreach (var o in DataManager.instance.MaterialBaseData.Datas)
        {
            DropDownMaterial.options.Add(new Dropdown.OptionData(o.Name, null));
        }
    }

    private void UpdateMusicAndSound()
    {
    }

    private void OnSliderBGMChanged(Slider s)
    {
        // The raw slider value goes to SoundManager, so its range is whatever the slider's min and
        // max are.
        SoundManager.instance.SetBGMVolume(s.value);
    }

    private void OnSliderSEChanged(Slider s)
    {
        SoundManager.instance.SetSEVolume(s.value);
    }

    private void OnToggleBGMChanged(Toggle change)
    {
    }

    private void OnToggleSEChanged(Toggle change)
    {
        // Reads ToggleSE directly; this is the same toggle that is passed in as the argument.
        SoundManager.instance.SetSeStatus(ToggleSE.isOn);
    }

    private void OnToggleTestMapChanged(Toggle change)
    {
    }

    private void UpdateImmortalText()
    {
        IsImmortalMode = PrefData.ImmortalMode;
        BtnImmortal.SetTitle("Set immortal " + (IsImmortalMode ? "ON" : "OFF"), ButtonBase.TitleType.Text);
    }

    private void SetImmortalMode()
    {
        // Flips the persisted flag first, then rereads it to update the cache and the title.
        PrefData.ImmortalMode = !PrefData.ImmortalMode;
        UpdateImmortalText();
    }

    private void SetupDropDownCurrencyOption()
    {
        dropdownCurrency.ClearOptions();
        // The order here sets the switch cases in AddCurrency and RemoveCurrency: 1 Coin, 2 Gem, 3
        // CSpells (hero), 4 SSpells (sword), 5 PSpells (pet).
        dropdownCurrency.options.Add(new Dropdown.OptionData("---Select Currency---"));
        dropdownCurrency.options.Add(new Dropdown.OptionData("Coin", Global.Instance.SpriteCache.GetCommonSprite("icon_coin")));
        dropdownCurrency.options.Add(new Dropdown.OptionData("Gem", Global.Instance.SpriteCache.GetCommonSprite("icon_gem")));
        dropdownCurrency.options.Add(new Dropdown.OptionData("CSpells", Global.Instance.SpriteCache.GetCommonSprite("spell_hero")));
        dropdownCurrency.options.Add(new Dropdown.OptionData("SSpells", Global.Instance.SpriteCache.GetCommonSprite("spell_hero")));
        dropdownCurrency.options.Add(new Dropdown.OptionData("PSpells", Global.Instance.SpriteCache.GetCommonSprite("spell_hero")));
    }

    private void AddCurrency()
    {
        var amount = int.Parse(inputCurrencyValue.text);
        // Negative input is rejected; value 0 (the placeholder) matches no case, so nothing
        // changes.
        if (amount < 0)
        {
            return;
        }

        switch (dropdownCurrency.value)
        {
            case 1:
                // Every currency change passes saveFirebase: true.
                PrefData.UpdateCoin(amount, saveFirebase: true);
                break;
            case 2:
                PrefData.UpdateGem(amount, saveFirebase: true);
                break;
            case 3:
                PrefData.UpdateSpellsHero(amount, saveFirebase: true);
                break;
            case 4:
                PrefData.UpdateSpellsSword(amount, saveFirebase: true);
                break;
            case 5:
                PrefData.UpdateSpellsPet(amount, saveFirebase: true);
                break;
        }
    }

    private void AddAllCurrency()
    {
        var amount = int.Parse(inputCurrencyValue.text);
        if (amount < 0)
        {
            return;
        }

        // Adds the same amount to all five currencies, one call each.
        PrefData.UpdateCoin(amount, saveFirebase: true);
        PrefData.UpdateGem(amount, saveFirebase: true);
        PrefData.UpdateSpellsHero(amount, saveFirebase: true);
        PrefData.UpdateSpellsSword(amount, saveFirebase: true);
        PrefData.UpdateSpellsPet(amount, saveFirebase: true);
    }

    private void RemoveCurrency()
    {
        var amount = int.Parse(inputCurrencyValue.text);
        if (amount < 0)
        {
            return;
        }
        
        switch (dropdownCurrency.value)
        {
            case 1:
                // A positive input is negated to subtract, so 50 with Coin selected calls
                // UpdateCoin(-50).
                PrefData.UpdateCoin(-amount, saveFirebase: true);
                break;
            case 2:
                PrefData.UpdateGem(-amount, saveFirebase: true);
                break;
            case 3:
                PrefData.UpdateSpellsHero(-amount, saveFirebase: true);
                break;
            case 4:
                PrefData.UpdateSpellsSword(-amount, saveFirebase: true);
                break;
            case 5:
                PrefData.UpdateSpellsPet(-amount, saveFirebase: true);
                break;
        }
    }

    private void SetupDropDownUnlockOption()
    {
        dropdownUnlock.ClearOptions();
        dropdownUnlock.options.Add(new Dropdown.OptionData("---Select Unlock---"));
        dropdownUnlock.options.Add(new Dropdown.OptionData("Unlock All Skin"));
        dropdownUnlock.options.Add(new Dropdown.OptionData("Unlock All Sword"));
        dropdownUnlock.options.Add(new Dropdown.OptionData("Unlock All Level"));
        dropdownUnlock.options.Add(new Dropdown.OptionData("Clear All Level Data"));
    }

    private void ApplyUnlock()
    {
        // Cases 1 to 4 follow the option order in SetupDropDownUnlockOption; the placeholder does
        // nothing.
        switch (dropdownUnlock.value)
        {
            case 1:
                UnlockAllCharacter();
                break;
            case 2:
                UnlockAllSword();
                break;
            case 3:
                UnlockAllLevel();
                break;
            case 4:
                ClearAllLevelData();
                break;
        }
    }

    /// <summary>
    /// This will unlock all character
    /// </summary>
    private void UnlockAllCharacter()
    {
        DataManager.instance.UnlockAllCharacter();
    }

    private void UnlockAllSword()
    {
        DataManager.instance.UnlockAllSword();
    }

    private void UnlockAllLevel()
    {
        DataManager.instance.UnlockAllMap();
    }

    private void ClearAllLevelData()
    {
        DataManager.instance.ClearAllMapData();
    }

    private void SetupDropDownDataOption()
    {
        dropdownDataOption.ClearOptions();
        dropdownDataOption.options.Add(new Dropdown.OptionData("---Select Data Option---"));
        dropdownDataOption.options.Add(new Dropdown.OptionData("Clear All Local Data"));
        dropdownDataOption.options.Add(new Dropdown.OptionData("Clear Server User Data"));
        dropdownDataOption.options.Add(new Dropdown.OptionData("Reset Daily Login"));
    }

    private void ApplyClearData()
    {
        // Cases 1 to 3 follow the option order in SetupDropDownDataOption; the placeholder does
        // nothing.
        switch (dropdownDataOption.value)
        {
            case 1:
                ClearAllGameData();
                break;
            case 2:
                ClearServerUserData();
                break;
            case 3:
                ResetDailyLogin();
                break;
        }
    }

    private void ClearAllGameData()
    {
        DataManager.instance.ClearAllData();
        // The application restarts immediately after local data is cleared.
        Utilities.RestartApplication();
    }

    private void ClearServerUserData()
    {
        Utilities.ClearServerUserData();
    }

    private void ResetDailyLogin()
    {
        // Zeroing the counter and setting the check-in date to DateTime.MinValue make the last
        // check-in look as old as possible. HomeScene.Instance is then asked to recheck, so a home
        // scene instance must exist.
        PrefData.DailyRewardChecked = 0;
        PrefData.DailyRewardCheckinDate = DateTime.MinValue;
        HomeScene.Instance.CheckDailyLogin();
    }

    public void Logout()
    {
    }

    /// <summary>
    /// Public entry points that are not wired in Start; each passes its own key and the amount to
    /// PrefData.AddCurrentSeasonAmount.
    /// </summary>
    public void AddMiniModeT1(int amount)
    {
        PrefData.AddCurrentSeasonAmount("TARGET1_AMOUNT", amount);
    }

    public void AddMiniModeT2(int amount)
    {
        PrefData.AddCurrentSeasonAmount("TARGET2_AMOUNT", amount);
    }

    public void AddMiniModeT3(int amount)
    {
        PrefData.AddCurrentSeasonAmount("TARGET3_AMOUNT", amount);
    }

    public void OnDebugLogChanged()
    {
        // Copies the toggle state into the static flag on Utilities.
        Utilities.ShowDebugLogPanel = ToggleDebugLog.isOn;
    }
    
    private void Hide()
    {
       // The panel is handed back with Recycle rather than destroyed or deactivated.
       this.Recycle();
    }
}
