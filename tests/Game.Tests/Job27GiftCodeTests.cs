using Host;
using UnityEngine;
using Xunit;

public class Job27GiftCodeTests
{
    // The settings' second tab holds the gift-code form.
    internal static PanelGiftCode Form()
    {
        Levels.ToHome();
        Levels.Tap("SettingButton");
        Play.Frames(1);
        ((ButtonBase)SceneBuild.Get(Menu.Instance.SettingPanel, "btnTab2")).onClick.Invoke();
        Play.Frames(1);
        var form = Object.FindObjectOfType<PanelGiftCode>();
        Assert.NotNull(form);
        return form;
    }

    static string Notice() { return NotificationText.Instance.Text.text; }

    // Types a code and sends it.
    internal static void Send(PanelGiftCode form, string code)
    {
        ((TMPro.TMP_InputField)SceneBuild.Get(form, "inputCode")).text = code;
        ((ButtonBase)SceneBuild.Get(form, "btnOK")).onClick.Invoke();
    }

    // The game-server stand-in answers from its code table: the reward code gives its popup and
    // reward once, then "already used"; an unknown code is invalid. The loading icon goes away.
    [Fact]
    public void Job27_GiftCode()
    {
        var form = Form();
        int coin = PrefData.CurrentCoin;
        Send(form, "GIFT2026");
        Assert.True(LoadingIcon.Instance.gameObject.activeSelf);
        Assert.True(Play.Until(() => Object.FindObjectOfType<GiftCodeRewardPopup>() != null, 5f));
        Assert.False(LoadingIcon.Instance.gameObject.activeSelf);
        Assert.Equal(coin + 500, PrefData.CurrentCoin);
        Assert.Equal(string.Empty, ((TMPro.TMP_InputField)SceneBuild.Get(form, "inputCode")).text);
        ((ButtonBase)SceneBuild.Get(Object.FindObjectOfType<GiftCodeRewardPopup>(), "closeButton")).onClick.Invoke();
        Play.Frames(1);

        Send(form, "GIFT2026");
        Assert.True(Play.Until(() => Notice() == "This code already used!", 5f));
        Assert.Equal(coin + 500, PrefData.CurrentCoin);
        Send(form, "NOCODE");
        Assert.True(Play.Until(() => Notice() == "Invalid GiftCode", 5f));
        Assert.Equal(Color.red, NotificationText.Instance.Text.color);
    }

    // An empty field sends nothing: no loading icon, no answer.
    [Fact]
    public void Job27_EmptyField_NothingSent()
    {
        Send(Form(), string.Empty);
        Assert.False(LoadingIcon.Instance.gameObject.activeSelf);
        Play.Seconds(1f);
        Assert.NotEqual("Invalid GiftCode", Notice());
    }
}
