using Host;
using UnityEngine;
using Xunit;

public class Job27GiftCodeTests
{
    // The settings' second tab holds the gift-code form.
    static PanelGiftCode Form()
    {
        Assert.True(Play.ToHome());
        Menu.Instance.ShowSettingPanel();
        Play.Frames(1);
        ((ButtonBase)SceneBuild.Get(Menu.Instance.SettingPanel, "btnTab2")).onClick.Invoke();
        Play.Frames(1);
        var form = Object.FindObjectOfType<PanelGiftCode>();
        Assert.NotNull(form);
        return form;
    }

    static string Notice() { return NotificationText.Instance.Text.text; }

    // A code goes to the gift-code server; it isn't there, so the game's network-error path
    // shows "Invalid GiftCode" and the loading icon goes away.
    [Fact]
    public void Job27_GiftCode()
    {
        var form = Form();
        ((TMPro.TMP_InputField)SceneBuild.Get(form, "inputCode")).text = "GIFT2026";
        ((ButtonBase)SceneBuild.Get(form, "btnOK")).onClick.Invoke();
        Assert.True(LoadingIcon.Instance.gameObject.activeSelf);
        Assert.True(Play.Until(() => Notice() == "Invalid GiftCode", 30f));
        Assert.False(LoadingIcon.Instance.gameObject.activeSelf);
        Assert.Equal(Color.red, NotificationText.Instance.Text.color);
    }

    // An empty field sends nothing: no loading icon, no answer.
    [Fact]
    public void Job27_EmptyField_NothingSent()
    {
        var form = Form();
        ((TMPro.TMP_InputField)SceneBuild.Get(form, "inputCode")).text = string.Empty;
        ((ButtonBase)SceneBuild.Get(form, "btnOK")).onClick.Invoke();
        Assert.False(LoadingIcon.Instance.gameObject.activeSelf);
        Play.Seconds(1f);
        Assert.NotEqual("Invalid GiftCode", Notice());
    }
}
