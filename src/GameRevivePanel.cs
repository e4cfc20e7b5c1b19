/*
 * Offers a revive after a loss, paid with gems or by watching a rewarded video. Show sets the
 * Reviving state, prices the gem option from StaticParam.CountRevive and starts a five-second
 * countdown that drains both progress rings. If the countdown ends, the player backs out or the
 * video fails, the game-over panel is shown. Hide stops the countdown, restores normal time and
 * refills the rings.
 */
using Sydelio.Common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameRevivePanel : MonoFrame
{
    #region Inspector Fields

    [SerializeField] private ButtonBase btnVideoAds;
    [SerializeField] private ButtonBase btnGem;

    [SerializeField] private Image imageVideoProgress;
    [SerializeField] private Image imageGemProgress;

    [SerializeField, Header("Text References")]
    private TMPro.TMP_Text txtGemValue;

    [SerializeField] private TMPro.TMP_Text txtCurrentGemValue;

    #endregion

    protected override void Start()
    {
        base.Start();
        RegisterButtonEvents();
        Reset();
    }

    public override void Show(object arrayData = null, bool aninate = true)
    {
        // The panel is always shown without animation and with no data.
        base.Show(null, false);

        if (arrayData != null)
        {
            // Data of false shows the panel without setting up a revive offer or starting the
            // countdown.
            bool io = (bool) arrayData;
            if (io == false)
            {
                return;
            }
        }

        Global.Instance.SetGameState(GameState.Reviving);
        GameManager.Instance.ButtonController.Hide();

        txtCurrentGemValue.text = string.Format("You have: {0}{1}",
        "<sprite=\"text_icon\" name=\"gem\"/>", PrefData.CurrentGem);

        // With CountRevive 0 the gem revive costs 5 and is enabled only with at least 5 gems; with
        // CountRevive 1 it costs 15, its button is enabled even with fewer gems, and the video
        // button is disabled.
        if (StaticParam.CountRevive==0)
        {
            txtGemValue.text = string.Format("Revive {0}{1}",
                "<sprite=\"text_icon\" name=\"gem\"/>", 5);
            btnGem.SetState(PrefData.CurrentGem >= 5);
            btnVideoAds.SetState(true);
        }
        else if (StaticParam.CountRevive <= 1)
        {
            btnGem.SetState(true);
            btnVideoAds.SetState(false);
            txtGemValue.text = string.Format("Revive {0}{1}",
                "<sprite=\"text_icon\" name=\"gem\"/>", 15);
        }

        StartCoroutine(IECountdown());
    }

    /// <summary>
    /// Runs on scaled time, so it advances only while Time.timeScale is above zero.
    /// </summary>
    IEnumerator IECountdown()
    {
        float dt = Time.deltaTime;

        float seconds = 0;
        while (seconds < 5f)
        {
            seconds += Time.deltaTime;
            
            // Fill goes from 1 to 0 over five seconds; at 2.5 seconds it is 1 - 0.5 = 0.5.
            float percent = 1f - Mathf.Clamp(seconds / 5f, 0, 1);

            imageVideoProgress.fillAmount = percent;
            imageGemProgress.fillAmount = percent;
            yield return null;
        }

        // Shown when the player lets the timer run out.
        MenuEndGame.Instance.ShowGameOverPanel();
    }

    public override void Hide(bool animate = true)
    {
        StopAllCoroutines();
        Time.timeScale = 1;
        Reset();
        base.Hide(animate);
    }

    public override void Back(bool animate = true)
    {
        MenuEndGame.Instance.ShowGameOverPanel();
    }

    /// <summary>
    /// CountRevive of 2 or more goes back to 0, so the pricing in Show falls into the first case
    /// again.
    /// </summary>
    private void Reset()
    {
        if (StaticParam.CountRevive >= 2)
        {
            StaticParam.CountRevive= 0;
        }
        imageVideoProgress.fillAmount = 1;
        imageGemProgress.fillAmount = 1;
    }

    private void RegisterButtonEvents()
    {
        btnGem.onClick.AddListener(OnButtonGemClicked);
        btnVideoAds.onClick.AddListener(OnButtonVideoClicked);
    }

    private void OnButtonGemClicked()
    {
        // Hide runs before the charge; its Reset only changes CountRevive at 2 or more, so the
        // price below matches what Show displayed for CountRevive 0 or 1.
        Hide();
        // With CountRevive 0 this deducts 5 gems, otherwise 15.
        PrefData.UpdateGem(-(StaticParam.CountRevive == 0 ? 5 : 15), SMScene.Revive, true);
        GameManager.Instance.Revive(100);
    }

    private void OnButtonVideoClicked()
    {
        // Stops the countdown so game over cannot fire while the video plays.
        StopAllCoroutines();
        
        Ads.ShowRewardVideo("revive",
            () =>
            {
                Hide();
                GameManager.Instance.Revive(100);
                Tracking.LogRewardAds(Tracking.AdsType.Revive, true);
            },
            () =>
            {
                // A failed or skipped video ends the run with the game-over panel.
                Hide();
                MenuEndGame.Instance.ShowGameOverPanel();
                Tracking.LogRewardAds(Tracking.AdsType.Revive, false);
            }
        );
    }
}
