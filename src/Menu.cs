/*
 * Runs the home screen as a HUD that holds a serialized reference to each menu panel and opens
 * them through an overridden Show, which closes every popup before the base frame logic runs.
 * Instance is set in OnAwake, where global variables are also loaded, before Start prepares the
 * shop data and the character and pet skeletons. The shop and material bag panels switch tabs in
 * place when they are already contained, and otherwise open with the tab as data. When a frame
 * hides, the home buttons' notification state is refreshed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Menu : Sydelio.Common.HUD
{
    [Header("PreBattle")]
    [SerializeField]
    private EquipmentPanel EquipmentPanel;

    [SerializeField]
    private EventPanel EventPanel;

    [SerializeField]
    private EquipPetPanel EquipPetPanel;

    [SerializeField]
    private EquipWeaponPanel EquipWeaponPanel;

    [SerializeField]
    private EquipCharacterPanel EquipCharacterPanel;

    public MinimodePanel MinimodePanel;

    [SerializeField]
    [Header("Bottom Group")]
    public WeaponBagPanel WeaponBagPanel;

    [SerializeField]
    public MaterialBagPanel MaterialBagPanel;

    [SerializeField]
    private PetBagPanel PetBagPanel;

    [SerializeField]
    private CharacterBagPanel CharacterBagPanel;

    [SerializeField]
    public ShopPanel ShopPanel;

    [SerializeField]
    [Header("TopGroup")]
    private MonsterPediaPanel MonsterPediaPanel;

    [SerializeField]
    public DailyRewardPanel DailyRewardPanel;

    [SerializeField]
    public AchievementPanel AchievementPanel;

    [SerializeField]
    public MailBoxPanel MailBoxPanel;

    [SerializeField]
    public SettingPanel SettingPanel;

    [Header("Map List")]
    public StoryMapSelection MapSelection;

    private PrefabCache prefabCache;

    public static Menu Instance { get; private set; }

    protected override void OnAwake()
    {
        // Only the first Menu becomes Instance; later ones are not destroyed here and simply leave
        // the reference unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
        // Runs during OnAwake, before Start reads the prefab cache and loads shop data.
        Global.Instance.LoadVariables();
    }

    private void Start()
    {
        prefabCache = Global.Instance.PrefabCache;
        ShopPanel.LoadData();
        // Spawns the skeleton previews for the character and pet bags at startup rather than when
        // those panels first open.
        CharacterBagPanel.InventoryCharacterInfo.SpawnSkeletonCharacter();
        PetBagPanel.InventoryLeftPanelInfo.SpawnSkeletonPet();

    }

    protected override void OnUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape asks to quit only when no frame is open, the game state is HomeUIs and the
            // popup's Updated flag is false; otherwise the key is ignored here.
            if (CurrentFrame == null)

            {
                if (Global.Instance.GameState == GameState.HomeUIs && !Popup.Instance.Updated)
                {
                    Popup.Instance.ShowQuitGamePopup();
                }

            }
        }

    }

    public override void Show(Sydelio.Common.MonoFrame frame, object data = null, bool animated = true, bool dismissCurrent = true, bool pauseCurrent = true)
    {
        // Each Show* method below goes through this override, so popups are always cleared before
        // a panel opens.
        Popup.Instance.HideAll();
        base.Show(frame, data, animated, dismissCurrent, pauseCurrent);
    }

    public override void OnHide(Sydelio.Common.MonoFrame frame)
    {
        base.OnHide(frame);
        HomeScene.Instance.UpdateButtonNoti();
        // The rate prompt is requested after any frame hides except EquipmentPanel.
        if (frame != EquipmentPanel)
        {
            Global.Instance.ShowRate();
        }

    }

    public void ShowEquipmentPanel(object data)
    {
        Show(EquipmentPanel, data);
    }
    public void ShowEquipmentPanel()
    {
        Show(EquipmentPanel, null);
    }

    public void ShowEquipPetPanel()
    {
        // Passes dismissCurrent false, unlike the bag and top-group panels, which use the default
        // of true.
        Show(EquipPetPanel, animated: true, dismissCurrent: false);
    }
    public void ShowEquipWeaponPanel(bool isSlot1)
    {
        // The bool is boxed and handed to the panel as its data object.
        Show(EquipWeaponPanel,isSlot1, dismissCurrent: false);
    }

    public void ShowEquipCharacterPanel()
    {
        Show(EquipCharacterPanel, animated: true,  dismissCurrent: false);
    }

    public void ShowMinimodePanel()
    {
        Show(MinimodePanel, null);
    }
    public void ShowEquipmentMiniMode(MiniModeType type)
    {
        // The game mode is set before the panel opens, and the MiniModeType value reaches
        // EquipmentPanel as its data.
        Global.Instance.SetGameMode(GameMode.MiniMode);
        ShowEquipmentPanel(type);
    }
    public void ShowSwordBagPanel()
    {       
        Show(WeaponBagPanel, null);       
    }

    public void ShowMaterialBagPanel(InventoryPageType tab = InventoryPageType.Sword)
    {
        // When the panel is already contained, Show is skipped, so popups are hidden here by hand
        // before the tab changes.
        if (Contains(MaterialBagPanel))
        {
            Popup.Instance.HideAll();
            MaterialBagPanel.ShowTab(tab);
        }
        else
        {
            Show(MaterialBagPanel, tab, dismissCurrent: false);

        }
    }

    public void ShowPetBagPanel()
    {
        Show(PetBagPanel, null);
    }

    public void ShowCharacterBagPanel()
    {
        Show(CharacterBagPanel, null);
    }

    public void ShowShopPanel(ShopPanel.Tab tab = ShopPanel.Tab.Chest)
    {
        // Same in-place tab switch as the material bag; for example, ShowShopPanel() on an open
        // shop moves it to the Chest tab.
        if (Contains(ShopPanel))
        {
            Popup.Instance.HideAll();
            ShopPanel.ShowTab(tab);
        }
        else
        {
            Show(ShopPanel, tab, dismissCurrent: false);
        }
    }

    public void ShowMonsterPediaPanel()
    {
        Show(MonsterPediaPanel);
    }

    public void ShowDailyRewardPanel()
    {
        Show(DailyRewardPanel, null);
    }

    public void ShowAchievementPanel()
    {
        Show(AchievementPanel, null);
    }

    public void ShowMailBoxPanel()
    {
        Show(MailBoxPanel, null);
    }

    public void ShowSettingPanel()
    {
        Show(SettingPanel, null);
    }
    public void HideSettingPanel()
    {
        // Calls the OnHide override directly, which also refreshes notifications and requests the
        // rate prompt.
        OnHide(SettingPanel);
    }
    public void ShowEventPanel()
    {
        Show(EventPanel, null);
    }
    public bool AnyFrameActive()
    {
        // True whenever the base HUD reports a current frame, the same check that blocks the
        // Escape quit popup.
        return CurrentFrame != null;
    }
}
