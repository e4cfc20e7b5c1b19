/*
 * End-of-round and pause panel. Show picks a complete, time-up or pause layout, and both layouts
 * freeze the game by setting Time.timeScale to 0 a quarter second after showing. The buttons lead
 * home, replay through the same home path with the pre-battle flag, or resume through
 * MenuEndGame's resume panel. GoHome restores timeScale to 1 before leaving. Whether the resume
 * button is active marks the pause layout and decides whether home and replay ask for confirmation
 * first.
 */
using DG.Tweening;

using Sydelio.Common;


using UnityEngine;
using UnityEngine.UI;

public class MiniResultPanel : MonoFrame {

    [SerializeField] Image imgTitle;
    [SerializeField] GameObject horizontalLayout;
    [SerializeField] ButtonBase btnReplay;
    [SerializeField] ButtonBase btnHome;
    [SerializeField] ButtonBase btnResume;
    [SerializeField] ButtonBase btnQuit;

    [SerializeField] Sprite completeSprite;
    [SerializeField] Sprite timeupSprite;
    [SerializeField] Sprite pauseSprite;

    /// <summary>
    /// Counts Show(bool) calls and resets to 0 on reaching 5 while the rate popup is not done.
    /// </summary>
    private int countWin = 0;

    public enum ShowType
    {
        Complete,
        UnComplete,
        Pause
    }

    /*
     * PUBLIC METHODS SECTION
     */
    #region
    protected override void Start()
	{
		base.Start();
        // Quit and home share one handler.
        btnReplay.onClick.AddListener(OnButtonReplayClicked);
        btnHome.onClick.AddListener(OnButtonHomeClicked);
        btnResume.onClick.AddListener(OnButtonResumeClicked);
        btnQuit.onClick.AddListener(OnButtonHomeClicked);
    }

    /// <summary>
    /// 0: win (finish)
    /// 1: lose (timup)
    /// 2: pause
    /// </summary>
    /// <param name="arrayData"></param>
    /// <param name="animated"></param>
    public override void Show(object arrayData = null, bool animated = false) {
        base.Show(arrayData, animated);
        // No data means the complete layout. Unboxing also accepts a boxed int that matches the
        // enum order (0 complete, 1 time-up, 2 pause); any other boxed type throws
        // InvalidCastException.
        if(arrayData == null) {
            Show(true);
            return;
        }
        ShowType type = (ShowType)arrayData;
        if(type == ShowType.Pause) {
            ShowPause();
        } else {
            bool complete = type == ShowType.Complete;
            Show(complete);
        }
    }

    public void Show(bool complete) {
        // The interstitial is requested only for players without NoAds, using the remote
        // percentage.
        if(!PrefData.NoAds) {
            Sydelio.Common.Ads.ShowInterstitialWithPercent(RemoteData.Instance.AdsFinishStoryPercent);
        }
        // Hiding resume marks this as a result screen, so home and replay act without
        // confirmation.
        btnResume.gameObject.SetActive(false);
        horizontalLayout.SetActive(true);
        imgTitle.gameObject.SetActive(true);
        GameManager.Instance.ButtonController.HideControls();
        imgTitle.sprite = complete ? completeSprite : timeupSprite;
        imgTitle.SetNativeSize();
        gameObject.SetActive(true);
        // Invoke keeps normal time for 0.25 seconds, then DoStop sets timeScale to 0. Leaving the
        // panel needs timeScale restored, as GoHome does.
        Invoke("DoStop", 0.25f);

        countWin++;
        if(countWin >= 5 && !PrefData.RatePopupDone) {
            countWin = 0;

        }

    }

    public void ShowPause() {
        horizontalLayout.SetActive(true);
        imgTitle.gameObject.SetActive(true);
        imgTitle.sprite = pauseSprite;
        imgTitle.SetNativeSize();
        gameObject.SetActive(true);
        // ShowButton turns on resume, replay and home whatever the mode, which puts home and
        // replay behind confirmation.
        ShowButton(GameManager.Instance.gameMode);
        Invoke("DoStop", 0.25f);
    }

    private void HideAllButton() {
        btnReplay.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnResume.gameObject.SetActive(false);
        btnQuit.gameObject.SetActive(false);
    }

    private void ShowButton(GameMode mode) {
        HideAllButton();
        btnResume.gameObject.SetActive(true);
        btnReplay.gameObject.SetActive(true);
        btnHome.gameObject.SetActive(true);
    }

    public override void Back(bool animate = true) {
        // The back key resumes while paused and otherwise goes home, with the same confirmation
        // rule as the buttons.
        if(Global.Instance.GameState == GameState.Pausing) {
            OnButtonResumeClicked();
            return;
        }
        OnButtonHomeClicked();
    }
    #endregion

    /*
	 * PRIVATE METHODS SECTION
	 */
    #region
    private void OnButtonReplayClicked() {
        // A visible resume button means the pause layout, so the player must confirm before
        // leaving the round.
        if(btnResume.IsActive()) {
            Popup.Instance.ShowConfirmPopup(
                () => {
                    Replay();
                },
                null, "Are you sure?", string.Empty, true);
        } else {
            Replay();
        }
    }

    private void OnButtonHomeClicked() {
        if(btnResume.IsActive()) {
            Popup.Instance.ShowConfirmPopup(
                () => {
                    GoHome();
                },
                null, "Are you sure?", string.Empty, true);
        } else {
            GoHome();
        }
    }

    private void ShowTimer() {
        MenuEndGame.Instance.IngamePanel.CountDownTimer.gameObject.SetActive(true);
    }

    private void GoHome(bool showPrebattle = false) {
        // Undoes DoStop's freeze before going home.
        Time.timeScale = 1;

        MenuEndGame.Instance.IngamePanel.CountDownTimer.gameObject.SetActive(false);
        GameManager.Instance.GoHome(showPrebattle);
        Hide(true);
    }

    private void Replay() {
        // Replay is a trip home that asks for the pre-battle screen.
        GoHome(true);
    }

    private void OnButtonResumeClicked() {
        // Hides this panel's title and buttons but leaves the object active, then shows the resume
        // panel.
        horizontalLayout.SetActive(false);
        imgTitle.gameObject.SetActive(false);
        MenuEndGame.Instance.ShowGameResumePanel(null);
    }

    private void DoStop() {
        Time.timeScale = 0;
    } 
    #endregion
}
