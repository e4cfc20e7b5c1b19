/*
 * Runs the settings frame: audio toggles and sliders bound to SoundManager, login or cloud save,
 * outside links, a debug entry and two tabs. Start wires every control, sets the save button
 * through UpdateButtonLogin, hides debug and loads the current audio values. Show and ShowIngame
 * are the two entry points. Both show tab 1 and resync the audio, and ShowIngame also disables tab
 * 2, save and rate and hides debug.
 */
using DG.Tweening;
using Sydelio;
using Sydelio.CloudData;
using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : MonoFrame
{
    [SerializeField]
    private Toggle toggleMusic;

    [SerializeField]
    private Toggle toggleSound;

    [SerializeField]
    private Slider sliderMusic;

    [SerializeField]
    private Slider sliderSound;

    [SerializeField]
    private ButtonBase btnRate;

    [SerializeField]
    private ButtonBase btnSave;

    [SerializeField]
    private ButtonBase btnDebug;

    [SerializeField]
    private ButtonBase btnDiscord;

    [SerializeField]
    private ButtonBase btnCredits;

    [SerializeField]
    private ButtonBase btnWiki;

    [SerializeField]
    private ButtonBase btnFB;

    [SerializeField]
    private TMPro.TMP_Text txtUName;

    [SerializeField]
    private TMPro.TMP_Text txtUID;

    [SerializeField]
    private TMPro.TMP_Text txtVersion;

    [SerializeField]
    private GameObject UtilitiesPanel;

    [SerializeField]
    private GameObject CreditsPanel;

    [Header("Tab Refs")]
    [SerializeField]
    private GameObject tab1Panel;

    [SerializeField]
    private GameObject tab2Panel;

    [SerializeField]
    private ButtonBase btnTab1;

    [SerializeField]
    private ButtonBase btnTab2;

    [SerializeField]
    private Color tabHideColor;

    private int currentTabIndex = 1;

    protected override void Start()
    {
        base.Start();
        (base.transform as RectTransform).SetFullStretchOffset();

        // These listeners read the control's current value rather than the event argument: sliders
        // set the volume, and toggles turn the channel on or off.
        toggleMusic.onValueChanged.AddListener(delegate { OnToggleBGMChanged(); });
        toggleSound.onValueChanged.AddListener(delegate { OnToggleSEChanged(); });
        sliderMusic.onValueChanged.AddListener(delegate { SoundManager.instance.SetBGMVolume(sliderMusic.value); });
        sliderSound.onValueChanged.AddListener(delegate { SoundManager.instance.SetSEVolume(sliderSound.value); });

        btnCredits.onClick.AddListener(OnButtonCreditsClicked);
        btnRate.onClick.AddListener(OnButtonRateClicked);
        btnDiscord.onClick.AddListener(OnButtonDiscordClicked);
        btnFB.onClick.AddListener(() => Application.OpenURL("https://community.example/groups/hunter-club/"));
        btnWiki.onClick.AddListener(() => Application.OpenURL("http://wiki.example/wiki/Main_Page"));

        btnTab1.onClick.AddListener(() => ShowTab(true));
        btnTab2.onClick.AddListener(() => ShowTab(false));

        UpdateButtonLogin();
        EnableDebug(false);
        txtVersion.text = Utilities.GetGameVersion(false);
        UpdateMusicAndSound();
    }

    public void EnableDebug(bool enable)
    {
        // Enabling clears the listeners before adding one, so repeated calls keep a single debug
        // handler.
        if (!enable)
        {
            btnDebug.gameObject.SetActive(false);
        }
        else
        {
            btnDebug.gameObject.SetActive(true);
            btnDebug.onClick.RemoveAllListeners();
            btnDebug.onClick.AddListener(OnButtonDebugClicked);
        }
    }

    public override void Show(object arrayData = null, bool animated = true)
    {
        // Ignores its arguments and always shows the frame without data or animation.
        base.Show(null, false);
        UpdateMusicAndSound();
        ShowTab(true);
        // Re-enables tab 2, save and rate for the menu entry point; ShowIngame greys them out and
        // nothing else restores them. Tab 2 keeps the tint ShowTab gave it.
        btnTab2.interactable = true;
        btnSave.SetState(true);
        btnRate.SetState(true);
    }

    public void ShowIngame()
    {
        base.Show(null, false);
        ShowTab(true);
        UpdateMusicAndSound();
        btnTab2.SetState(false);
        btnSave.SetState(false);
        btnRate.SetState(false);
        // Debug is hidden here even after an earlier EnableDebug(true).
        btnDebug.gameObject.SetActive(false);
    }

    /// <summary>
    /// true shows tab 1 with the name and ID labels, and false shows tab 2 and hides them. The
    /// active tab button turns white and the other gets tabHideColor.
    /// </summary>
    private void ShowTab(bool setting)
    {
        this.tab1Panel.SetActive(setting);
        this.tab2Panel.SetActive(!setting);

        txtUName.gameObject.SetActive(setting);
        txtUID.gameObject.SetActive(setting);

        btnTab1.SetImageColor(setting ? Color.white : tabHideColor);
        btnTab2.SetImageColor(!setting ? Color.white : tabHideColor);
    }

    private void UpdateButtonLogin()
    {
        // Each branch clears the listeners first, so the save button carries one handler: cloud
        // save when GameCenter reports the user as signed in, login otherwise.
        if (GameCenter.Instance.IsAuthencated())
        {
            txtUName.text = string.Format("<size=90%>Hi</size> {0}", GameCenter.Instance.GetUserName());
            txtUID.text = string.Format("<size=90%>Your ID:</size> {0}", GameCenter.Instance.GetUserId());
            btnSave.SetTitle("Cloud Save", ButtonBase.TitleType.TMP);
            btnSave.onClick.RemoveAllListeners();
            btnSave.onClick.AddListener(OnButtonSaveCloudClicked);
        }
        else
        {
            txtUName.text = "Login to backup your data";
            txtUID.text = "& enjoy the game";
            btnSave.SetTitle("Login", ButtonBase.TitleType.TMP);

            btnSave.onClick.RemoveAllListeners();
            btnSave.onClick.AddListener(OnButtonLoginClicked);
        }
    }

    private void OnButtonCreditsClicked()
    {
    }

    private void OnButtonSaveCloudClicked()
    {
        // Reached only through the save button in the signed-in state set by UpdateButtonLogin.
        Sydelio.CloudData.CloudManager.Instance.SaveDataToCloud(true);
    }

    private void OnButtonLoadClicked()
    {
    }

    private void OnButtonDiscordClicked()
    {
        Application.OpenURL("https://chat.example/invite");
    }

    private void OnButtonDebugClicked()
    {
        // Spawns the utilities panel through the object pool on each click.
        ObjectPoolExtensions.Spawn(UtilitiesPanel);
    }

    private void OnButtonLoginClicked()
    {
        // In the first callback, with a network, it refreshes the labels and fetches cloud data;
        // with no network and no saved data version, it shows a warning. The second callback shows
        // the same warning under the same condition.
        GameCenter.Instance.Login(delegate ()
        {
            if (Utilities.IsNetworkAvailable())
            {
                UpdateButtonLogin();
                Sydelio.CloudData.CloudManager.Instance.FetchCloudData();
            }
            else
            {
                if (!PrefData.HasDataVersion)
                {
                    Popup.Instance.ShowConfirmPopup(null, "No internet connection!\nTurn on it to load your last saved game data.",
                                                    true, string.Empty, true);
                }
            }
        },
                delegate
                {
                    if (!PrefData.HasDataVersion)
                    {
                        Popup.Instance.ShowConfirmPopup(null, "No internet connection!\nTurn on it to load your last saved game data.",
                                                        true, string.Empty, true);
                    }
                }
        );
    }

    private void Logout()
    {
    }

    private void OnButtonRateClicked()
    {
        // Opens the rate popup from the instance held by Popup.
        Popup.Instance.ShowPopup<RatePopup>(Popup.Instance.RatePopup.gameObject);
    }

    private void UpdateMusicAndSound()
    {
        // Setting isOn and value fires the listeners from Start when a value changes, which writes
        // the same values back to SoundManager.
        toggleMusic.isOn = SoundManager.instance.BackgroundMusicEnable;
        toggleSound.isOn = SoundManager.instance.SoundEffectEnable;

        sliderMusic.value = SoundManager.instance.BackgroundVolume;
        sliderSound.value = SoundManager.instance.SoundEffectVolume;
    }

    private void OnToggleBGMChanged()
    {
        SoundManager.instance.SetBgmStatus(toggleMusic.isOn);
    }

    private void OnToggleSEChanged()
    {
        SoundManager.instance.SetSeStatus(toggleSound.isOn);
    }
}
