/*
 * In-game HUD showing the character icon, zone and level labels, boss health, a collection counter
 * and a countdown timer. Setup methods configure it per mode: training and tutorial set fixed
 * labels, story mode hides the timer and shows zone and level numbers, and mini mode starts the
 * timer with the season's duration for the selected mini game. Back pauses the game only while it
 * is being played.
 */
using DG.Tweening;
using Sydelio.Common;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IngamePanel : MonoFrame
{
    #region Inspector Fields

    [SerializeField, Header("Character Icon")]
    private Image characterIconImg;

    [SerializeField] private ButtonBase btnHowToPlay;

    [SerializeField] private TMP_Text txtZone;
    [SerializeField] private TMP_Text txtLevel;

    #endregion

    #region Publics

    public BossHPBar BossHPBar;

    public IngameCollectUI CollectUI;

    public CountdownTimer CountDownTimer;

    #endregion

    protected override void Start()
    {
        base.Start();
        btnHowToPlay.onClick.AddListener(OnButtonHowToPlayClick);
    }

    public override void Show(object data = null, bool animated = false)
    {
        base.Show(data, animated);
    }

    public override void Back(bool animate = true)
    {
        // Back does nothing outside the Playing state, so it cannot pause a game that is already
        // paused, reviving or over.
        if (Global.Instance.GameState == GameState.Playing)
        {
            GameManager.Instance.Pause();
        }
    }

    private void OnButtonHowToPlayClick()
    {
        if (GameManager.Instance.IsUIBusy)
        {
            return;
        }
    }

    public void UpdateCharacterIcon()
    {
        var character = DataManager.instance.GetCharacter(PrefData.CurrentCharacter);
        // With no character data, skin id 1 is used for the icon.
        characterIconImg.sprite = Global.Instance.SpriteCache.GetCharacterIconSprite(PrefData.CurrentCharacter, character != null ? character.CurrentSkinId : 1);
    }

    public void SetRenderModeOverlay() {
        // Both render mode setters act on the Canvas component of this same object.
        this.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
    }

    public void SetRenderModeSpaceCamera() {
        this.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
    }

    private void UpdatePauseText(string zone, string level)
    {
        txtZone.text = zone;
        txtLevel.text = level;
    }

    public void SetupTrainingIngameUI() {
        // Training clears both zone and level labels.
        UpdatePauseText("", "");
        btnHowToPlay.gameObject.SetActive(false);
    }

    public void SetupTutorialModeUI() {
        UpdatePauseText("T", "U");
        btnHowToPlay.gameObject.SetActive(false);
    }

    public void SetupStoryModeUI(int zone, int level)
    {
        CountDownTimer.gameObject.SetActive(false);
        // Story mode reuses the DEFEND collect layout under NormalMode and starts the counter at
        // 0.
        CollectUI.SetupUI(GameMode.NormalMode, MiniModeType.DEFEND);
        CollectUI.SetValue(0);
        btnHowToPlay.gameObject.SetActive(false);
        UpdatePauseText(zone.ToString(), level.ToString());
    }

    public void SetupMiniModeUI() {
        // The timer is reset before Init so a previous mini game's time does not carry over.
        CountDownTimer.Reset();
        CountDownTimer.gameObject.SetActive(true);
        btnHowToPlay.gameObject.SetActive(true);
        UpdatePauseText("M", "N");

        // The mini game type comes from the menu's mini mode panel, so it must be chosen before
        // this is called.
        MiniModeType type = Menu.Instance.MinimodePanel.currentMode;
        
        CollectUI.SetupUI(GameMode.MiniMode, type);

        CollectUI.SetValue(0);

        // Each type takes its duration from the current season; any other type throws
        // ArgumentOutOfRangeException.
        switch (type)
        {
            case MiniModeType.DEFEND:
                CountDownTimer.Init(DataManager.instance.CurrentSeason.DefendDuration);
                break;
            case MiniModeType.MATRIX:
                CountDownTimer.Init(DataManager.instance.CurrentSeason.MatrixDuration);
                break;
            case MiniModeType.JUMPQUEST:
                CountDownTimer.Init(DataManager.instance.CurrentSeason.JumpDuration);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
