/*
 * Tests the rate popup reached from the home settings panel. Five stars open a store link, grant
 * gems once and show the refund panel. A player already rewarded still gets the store link but no
 * gems, and the popup closes. Low stars show a feedback panel whose send button opens a mail link
 * and grants the reward. OpenAndRate drives the settings button, the rate button and a star, then
 * waits. PanelShown reports which inner panel is active. Results are read from
 * Application.openedUrls and PrefData.
 */
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class Job30RatePopupTests
{
    // Opens the rate popup from the settings, as the player does, and taps a star (1..5).
    static RatePopup OpenAndRate(int star)
    {
        // Taps the settings button only while the panel is inactive, so a second call in one test
        // can reuse an open panel.
        if (!Menu.Instance.SettingPanel.IsActive) Levels.Tap("SettingButton");
        Play.Frames(1);
        ((ButtonBase)SceneBuild.Get(Menu.Instance.SettingPanel, "btnRate")).onClick.Invoke();
        Play.Frames(1);
        // The cast throws if the rate button left some other frame current.
        var popup = (RatePopup)Popup.Instance.CurrentFrame;
        ((MyToggle[])SceneBuild.Get(popup, "stars"))[star - 1].OnPointerClick(new PointerEventData(null));
        // Waits long enough for the popup's reaction to the star to finish before the asserts run.
        Play.Seconds(1.2f);
        return popup;
    }

    static bool PanelShown(RatePopup popup, string panel)
    {
        return ((RectTransform)SceneBuild.Get(popup, panel)).gameObject.activeSelf;
    }

    [Fact]
    public void Job30_RatePopup_FiveStarsToStoreOnceRewarded()
    {
        Levels.ToHome();
        var popup = OpenAndRate(5);
        // Assert.Single also proves that exactly one URL was opened.
        Assert.StartsWith("market://", Assert.Single(Application.openedUrls));
        Assert.Equal(10, PrefData.CurrentGem);
        Assert.True(PrefData.RatePopupDone);
        Assert.True(PanelShown(popup, "refundPanel"));
    }

    [Fact]
    public void Job30_RatePopup_RewardOnlyOnce()
    {
        // A player whose rating was rewarded in an earlier session rates again: store, no gems.
        Levels.ToHome();
        PrefData.RatePopupDone = true;
        var popup = OpenAndRate(5);
        Assert.StartsWith("market://", Assert.Single(Application.openedUrls));
        Assert.Equal(0, PrefData.CurrentGem);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void Job30_RatePopup_LowStarsSendFeedbackMail()
    {
        Levels.ToHome();
        var popup = OpenAndRate(2);
        Assert.Empty(Application.openedUrls);
        Assert.True(PanelShown(popup, "feedbPanel"));
        Assert.Equal(2, PrefData.LastStarsRate);

        ((TMPro.TMP_InputField)SceneBuild.Get(popup, "txtFeedb")).text = "too hard";
        ((ButtonBase)SceneBuild.Get(popup, "btnSendFb")).onClick.Invoke();
        Play.Seconds(0.6f);
        var mail = Assert.Single(Application.openedUrls);
        Assert.StartsWith("mailto:", mail);
        // The feedback text is URL-encoded in the mail link, so its space becomes %20.
        Assert.Contains("too%20hard", mail);
        Assert.Equal(10, PrefData.CurrentGem);
        Assert.True(PrefData.RatePopupDone);

        // Rated again at a later showing: five stars now go to the store.
        ((ButtonBase)SceneBuild.Get(popup, "confirmRefund")).onClick.Invoke();
        OpenAndRate(5);
        // Index 1, because the mail link from earlier in this test is still at index 0.
        Assert.StartsWith("market://", Application.openedUrls[1]);
    }
}
