/*
 * Pre-battle equipment screen. It shows both equipped swords and the current character with its HP
 * and damage totals. For a normal story level it also shows the mission list and the Ease, Hard
 * and Hell mode buttons. Show chooses the layout from the type of data passed in, then loads the
 * swords and character, shows the frame and wires the mode buttons. Sword, character and pet
 * selection events from the other equip panels refresh the images and stats, and Start Battle
 * writes the chosen level and mode to PrefData and Global before switching to the game scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sydelio;
using Sydelio.Common;

public class EquipmentPanel : MonoFrame
{
    /// <summary>
    /// The left panel.
    /// </summary>
    [SerializeField, Header("Content")]
    RectTransform leftPanel;
    /// <summary>
    /// The right panel.
    /// </summary>
    [SerializeField]
    RectTransform rightPanel;

    /// <summary>
    /// The swordbtn.
    /// </summary>
    [SerializeField, Header("Single Button")]
    ButtonBase btnEquiptSword1;
    [SerializeField]
    ButtonBase btnEquiptSword2;
    /// <summary>
    /// The character btn.
    /// </summary>
    [SerializeField]
    ButtonBase btnSelectCharacter;
    /// <summary>
    /// The pet button.
    /// </summary>
    [SerializeField]
    ButtonBase btnSelectPet;

    /// <summary>
    /// The start battle button.
    /// </summary>
    [SerializeField]
    ButtonBase btnStartBattle;

    [SerializeField]
    ButtonBase[] btnEnemyModes;
    /// <summary>
    /// The enemy mode currently chosen with the mode buttons; it is read when the battle starts.
    /// </summary>
    private EnemyMode eMode;

    [SerializeField, Header("Image")]
    Image imgSword1;
    [SerializeField, Header("Image")]
    Image imgSword2;
    /// <summary>
    /// The character parent.
    /// </summary>
    [SerializeField]
    Transform characterParent;

    [SerializeField, Header("Base char infor")]
    TextMeshProUGUI txtHP;
    [SerializeField]
    TextMeshProUGUI txtDmg;



    [SerializeField]
    LeftEquipmentPanel leftEquipmentPanel;

    StoryMapNormalItem mapItemSelected;

    /// <summary>
    /// The right panel's original offsetMin.x and offsetMax.x, captured on the first Show so
    /// HideLeftPanel can restore them after centring.
    /// </summary>
    float[] originMarginRightPanel;

    /// <summary>
    /// Holds two eye effects for each of the three mode buttons: entries 2i and 2i+1 belong to
    /// button i, and OpenEnemyMode fills them.
    /// </summary>
    ParticleSystem[] parEyes = new ParticleSystem[6];
    Image[] imgEyes = new Image[6];
    protected override void Start()
    {
        base.Start();

        EventDispatcher.AddListener(GameEvent.OnSwordSelectChange, OnEquipWeapon);
        EventDispatcher.AddListener(Events.CHARACTER_SELECTED, OnEquipCharacter);
        // Pet changes also refresh the character stats, since the pet HP and damage bonuses feed
        // the totals.
        EventDispatcher.AddListener(Events.PET_SELECTED, OnEquipCharacter);
        RegisterButtonListener();
    }

    public override void Show(object data = null, bool animated = false)
    {
        // Cleared on each Show, so only a normal story level leaves a map item for OpenEnemyMode
        // and Start Battle.
        mapItemSelected = null;
        if (originMarginRightPanel == null)
        {
            originMarginRightPanel = new float[] { rightPanel.offsetMin.x, rightPanel.offsetMax.x};
        }
        if (data is StoryMapNormalItem)
        {
            HideLeftPanel(false);


            //back to left panel
            mapItemSelected = data as StoryMapNormalItem;
            // Starts from the mode stored on the level and shows that mode's missions.
            eMode = mapItemSelected.data.CurrentEnemyMode;
            leftEquipmentPanel.SetUpDisplayPreBattle(mapItemSelected.data, eMode);
        }
        else if (data is MiniModeType)
        {
            HideLeftPanel(true);

            // Mini modes hand the rest of the setup to the EquipmentMinimodePanel on the same
            // GameObject.
            var equipMinimode = GetComponent<EquipmentMinimodePanel>();
            equipMinimode.Show((MiniModeType)data);
        }
        else if (data is StoryMapSpecialItem)
        {
            HideLeftPanel(true);
            
        }
        else
        {
            HideLeftPanel(false);
            rightPanel.anchoredPosition = Vector2.zero;
        }

        LoadCurrentSwordImage();
        UpdateCharacter();

        base.Show(data, animated);

        // Runs after base.Show and returns at once unless a normal story level was passed.
        OpenEnemyMode();
    }

    public override void Resume(bool animated)
    {
        base.Resume(animated);
        // Resuming the frame re-reads the current character, so changes made in another panel show
        // up.
        UpdateCharacter();
    }

    void HideLeftPanel(bool state)
    {
        leftPanel.gameObject.SetActive(!state);
        if (state)
        {
            // Centres the lone right panel with x = -w/2 - (W/2 - w)/2, where w is the right
            // panel's width and W is this panel's width. For W 1920 and w 800 that gives -400 - 80
            // = -480, and the close button takes the same x.
            rightPanel.anchoredPosition = new Vector2(-rightPanel.rect.width / 2 - ((GetComponent<RectTransform>().rect.width / 2 - rightPanel.rect.width) / 2), 0);
            closeButton.rectTransform().anchoredPosition = new Vector2(rightPanel.anchoredPosition.x, 0);
        }
        else
        {
            // Restores the captured horizontal offsets, so a prior Show must have filled
            // originMarginRightPanel.
            rightPanel.offsetMin = new Vector2(originMarginRightPanel[0], rightPanel.offsetMin.y);
            rightPanel.offsetMax = new Vector2(originMarginRightPanel[1], rightPanel.offsetMin.y);
            closeButton.rectTransform().anchoredPosition = Vector2.zero;
        }
    }


    /// <summary>
    /// Loads the current sword image.
    /// </summary>
    void LoadCurrentSwordImage()
    {
        var currentSword = DataManager.instance.CurrentSword1;
        // Sword id 6 with skin 4 is drawn unrotated. Every other sword is turned 110 degrees in
        // slot 1 and 70 degrees in slot 2.
        imgSword1.transform.eulerAngles = new Vector3(0, 0, currentSword.n_Id == 6 && currentSword.CurrentSkinId == 4 ? 0 : 110);
        // Falls back to skin 1 when there is no sword data.
        imgSword1.sprite = Global.Instance.SpriteCache.GetSwordSprite(PrefData.CurrentSword1, currentSword != null ? currentSword.CurrentSkinId : 1);

        var currentSword2 = DataManager.instance.CurrentSword2;
        imgSword2.transform.eulerAngles = new Vector3(0, 0, currentSword2.n_Id == 6 && currentSword2.CurrentSkinId == 4 ? 0 : 70);
        imgSword2.sprite = Global.Instance.SpriteCache.GetSwordSprite(PrefData.CurrentSword2, currentSword2 != null ? currentSword2.CurrentSkinId : 1);

        imgSword1.GetComponent<FitSizeTool>().OnFitSize();
        imgSword2.GetComponent<FitSizeTool>().OnFitSize();
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.RemoveListener(GameEvent.OnSwordSelectChange, OnEquipWeapon);
        EventDispatcher.RemoveListener(Events.CHARACTER_SELECTED, OnEquipCharacter);
        EventDispatcher.RemoveListener(Events.PET_SELECTED, OnEquipCharacter);
    }

    /// <summary>
    /// Raises the equip weapon event.
    /// </summary>
    /// <param name="weaponItem">Weapon item.</param>
    void OnEquipWeapon(object weaponItem)
    {
        // Reloads the cached swords first, because LoadCurrentSwordImage reads CurrentSword1 and
        // CurrentSword2 from DataManager.
        DataManager.instance.LoadCurrentSwords();
        LoadCurrentSwordImage();
    }

    /// <summary>
    /// Raises the equip character event.
    /// </summary>
    void OnEquipCharacter()
    {
        UpdateCharacter();
    }

    /// <summary>
    /// Updates the character.
    /// </summary>
    public void UpdateCharacter()
    {
        var currentData = DataManager.instance.GetCharacter(PrefData.CurrentCharacter);
        Global.Instance.PrefabCache.UpdateCharacterUI(characterParent, PrefData.CurrentCharacter, currentData.CurrentSkinId);
        var levelInfor = currentData.CurrentLevelInfor;
        // The model is updated even when there is no level info; the stat texts then keep their
        // previous values.
        if (levelInfor == null)
        {
            return;
        }
        // HP sums the level HP, 10 per PlayerMaxHPTimes, both swords' ExtraHP and the pet bonus.
        // For example, level HP 100, times 3, swords 20 and 15 and pet 5 give 100 + 30 + 20 + 15 +
        // 5 = 170. Damage is the level damage plus the pet bonus.
        txtHP.text = (levelInfor.HP + 10 * PrefData.PlayerMaxHPTimes + DataManager.instance.GetWeapon(PrefData.CurrentSword1).GetCurrentLevelInfor().ExtraHP + DataManager.instance.GetWeapon(PrefData.CurrentSword2).GetCurrentLevelInfor().ExtraHP + PrefData.HpExtraPet).ToString();
        txtDmg.text = (levelInfor.Dmg + PrefData.DmgExtraPet).ToString();
    }

    /// <summary>
    /// Registers the button listener.
    /// </summary>
    void RegisterButtonListener()
    {
        btnEquiptSword1.onClick.AddListener(OnClickEquipSword1);
        btnEquiptSword2.onClick.AddListener(OnClickEquipSword2);
        btnSelectCharacter.onClick.AddListener(OnClickEquipCharacter);
        btnSelectPet.onClick.AddListener(OnClickEquipPet);

        btnStartBattle.onClick.AddListener(OnClickStartBattle);
    }

    /// <summary>
    /// Adds a click listener to button index that selects mode, refreshes the mission list and
    /// lights only the eyes whose i / 2 equals index. Eyes 0 and 1 go with button 0, 2 and 3 with
    /// button 1, and 4 and 5 with button 2; the others are stopped and tinted.
    /// </summary>
    void OnEnemyModeClick(int index, EnemyMode mode)
    {
        btnEnemyModes[index].onClick.AddListener(() =>
        {
            eMode = mode;
            leftEquipmentPanel.SetUpDisplayPreBattle(mapItemSelected.data, eMode);

            for (int i = 0; i < parEyes.Length; i++)
            {
                if (i / 2 == index)
                {
                    if (!parEyes[i].isPlaying)
                        parEyes[i].Play();
                    imgEyes[i].color = Color.white;
                }
                else
                {
                    if (!parEyes[i].isStopped)
                        parEyes[i].Stop();
                    imgEyes[i].color = new Color(0.22745098f, 0.22745098f, 0.10980392f, 1f);
                }
            }
        });
    }

    void OpenEnemyMode()
    {
        if (mapItemSelected == null)
        {
            return;
        }
        for (int i = 0; i < btnEnemyModes.Length; i++)
        {
            // Each mode button needs children named E1 and E2, each holding a ParticleSystem and
            // an Image.
            parEyes[i * 2] = btnEnemyModes[i].transform.Find("E1").GetComponentInChildren<ParticleSystem>();
            parEyes[i * 2 + 1] = btnEnemyModes[i].transform.Find("E2").GetComponentInChildren<ParticleSystem>();
            imgEyes[i * 2] = btnEnemyModes[i].transform.Find("E1").GetComponentInChildren<Image>();
            imgEyes[i * 2 + 1] = btnEnemyModes[i].transform.Find("E2").GetComponentInChildren<Image>();
        }
        OnEnemyModeClick(0, EnemyMode.Ease);
        OnEnemyModeClick(1, EnemyMode.Hard);
        OnEnemyModeClick(2, EnemyMode.Hell);
        // Pre-selects the mode returned by GetModeMaxAchievement. Its integer value is used as the
        // button index, so the enum values must line up with the 0, 1, 2 wiring above.
        EnemyMode mode = mapItemSelected.data.GetModeMaxAchievement();
        StartCoroutine(InvokeClickMode((int)mode));
        if (mapItemSelected)
        {
            SMLevelMission level = mapItemSelected.data;
            bool ease = level.IsCompletedMode(EnemyMode.Ease);
            // Hard unlocks after Ease is completed, and Hell after both Ease and Hard. For
            // example, with only Ease done, Hard is open and Hell stays locked.
            bool hard = level.IsCompletedMode(EnemyMode.Ease) && level.IsCompletedMode(EnemyMode.Hard);
            btnEnemyModes[1].interactable = ease;
            btnEnemyModes[1].transform.Find("Lock").gameObject.SetActive(!ease);
            btnEnemyModes[2].interactable = hard;
            btnEnemyModes[2].transform.Find("Lock").gameObject.SetActive(!hard);
        }
    }

    IEnumerator InvokeClickMode(int index)
    {
        // Waits one frame, so the simulated click and the eye update run after Show has returned.
        yield return null;
        btnEnemyModes[index].onClick.Invoke();

        for (int i = 0; i < parEyes.Length; i++)
        {
            if (i / 2 == index)
            {
                if (!parEyes[i].isPlaying)
                    parEyes[i].Play();
                imgEyes[i].color = Color.white;
            }
            else
            {
                if (!parEyes[i].isStopped)
                    parEyes[i].Stop();
                imgEyes[i].color = new Color(0.22745098f, 0.22745098f, 0.10980392f, 1f);
            }
        }
    }

    /// <summary>
    /// Raises the click equip sword event.
    /// </summary>
    void OnClickEquipSword1()
    {
        Menu.Instance.ShowEquipWeaponPanel(true);
    }

    void OnClickEquipSword2()
    {
        Menu.Instance.ShowEquipWeaponPanel(false);
    }

    /// <summary>
    /// Raises the click equip character event.
    /// </summary>
    void OnClickEquipCharacter()
    {
        Menu.Instance.ShowEquipCharacterPanel();
    }

    void OnClickEquipPet()
    {
        Menu.Instance.ShowEquipPetPanel();
    }

    /// <summary>
    /// Raises the click start battle event.
    /// </summary>
    void OnClickStartBattle()
    {
        //play game from story mode
        if (Global.Instance.GameMode == GameMode.NormalMode && mapItemSelected != null)
        {
            // Only a normal-mode story level stores its zone and level and announces the
            // selection.
            PrefData.CurrentZone = mapItemSelected.data.zone;
            PrefData.CurrentLevel = mapItemSelected.data.level;
            EventDispatcher.Dispatch(EventID.ON_LEVEL_SELECTED_CHANGE, mapItemSelected);
        }
        if (mapItemSelected)
        {
            // Saves the chosen mode onto the level data, which the next Show of this level reads
            // for its mission list.
            mapItemSelected.data.CurrentEnemyMode = eMode;
        }

        MenuEndGame.Instance.IngamePanel.UpdateCharacterIcon();
        Global.Instance.SetEnemyMode(eMode);

        Global.Instance.GoGameScene();
		PrefData.CanShowRatePopup = false;
        Hide(true);
    }
}
