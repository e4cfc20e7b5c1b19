/*
 * A game-over frame that slides its top and bottom panels into place and freezes game time once
 * the bottom slide ends. Show also logs progress, may show an interstitial ad, sets the game
 * state, saves data and greys the camera. Hide undoes the time freeze, the panel positions and the
 * grey camera. Both buttons, and Back, hide the frame and then call GoHome, passing true for
 * replay and false for home.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sydelio.Common;

public class GameOverPanel : MonoFrame {
    [SerializeField]
    private ButtonBase btnReplay;
    [SerializeField]
    private ButtonBase btnHome;
    [SerializeField]
    private RectTransform _topTransf;
    [SerializeField]
    private RectTransform _botTransf;

    private static TweenCallback cts;

    protected override void Start() {
        ResetDefaultPosition();
        btnReplay.onClick.AddListener(OnButtonReplayClicked);
        btnHome.onClick.AddListener(OnButtonHomeClicked);
    }

    public void ResetDefaultPosition()
    {
        // top panel
        _topTransf.DOAnchorPosY(180, 0);
        // bottom
        _botTransf.DOAnchorPosY(-180, 0);
    }

    public override void Show(object arrayData = null, bool animate = true) {
        base.Show(arrayData, animate);
        Tracking.LogProgress(Global.Instance.EnemyMode, false);
        if(!PrefData.NoAds)
            Ads.ShowInterstitialWithPercent(RemoteData.Instance.AdsFinishStoryPercent);
        Global.Instance.SetGameState(GameState.GameOver);
        GameManager.Instance.SaveDataIngame();
        GameManager.Instance.ButtonController.Hide();
        GameManager.Instance.SetCameraGray(true);
        _topTransf.DOAnchorPosY(0f, 0.5f);
        // Time stops only in OnComplete because DOTween runs on scaled time by default, so setting
        // timeScale to 0 earlier would stall the 0.5 s slides.
        _botTransf.DOAnchorPosY(0, 0.5f).OnComplete(() => Time.timeScale = 0);

        // Replay is hidden in SpecialMode, which leaves only Home.
        btnReplay.gameObject.SetActive(Global.Instance.GameMode != GameMode.SpecialMode);
        
    }

    public override void Hide(bool animate = true) {
        // Time scale is restored first so the game runs again after the frame hides.
        Time.timeScale = 1;
        ResetDefaultPosition();
        GameManager.Instance.SetCameraGray(false);
        base.Hide();
    }

    public override void Back(bool animate = true) {
        OnButtonHomeClicked();
    }

    public void OnButtonHomeClicked() {
        Hide();
        GameManager.Instance.GoHome(false);
    }

    public void OnButtonReplayClicked() {
        Hide();
        GameManager.Instance.GoHome(true);
    }

}
