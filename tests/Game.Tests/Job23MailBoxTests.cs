using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

public class Job23MailBoxTests
{
    const string Gift = "{\"ID\":\"g1\",\"Title\":\"Gift\",\"Time\":\"01-10-2026\",\"Description\":\"A gift\",\"Type\":0,\"Data\":{\"Currencies\":[{\"Currency\":0,\"Amount\":100}]}}";
    const string News = "{\"ID\":\"n1\",\"Title\":\"News\",\"Time\":\"05-12-2026\",\"Description\":\"Hello\",\"Type\":1}";
    const string Old = "{\"ID\":\"n2\",\"Title\":\"Old\",\"Time\":\"20-11-2026\",\"Description\":\"Older\",\"Type\":1}";

    // Server mail in the player's database record, fetched as the game does on coming home: level 1-1
    // is started, then left by the pause button and the pause panel's Home button.
    static void ServerMail(params string[] mails)
    {
        var uid = GameCenter.Instance.GetUserId();
        Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child(uid + "/message")
            .SetRawJsonValueAsync("{\"Data\":[" + string.Join(",", mails) + "]}");
        Levels.Start(1);
        Levels.Leave();
    }

    // The home mail icon (the guide's mail box target) opens the mail box.
    static MailContentPanel Open()
    {
        Levels.Tap("mailBoxIcon");
        Play.Frames(1);
        return Menu.Instance.MailBoxPanel.mailContent;
    }

    static void Click(object o, string field) { ((ButtonBase)SceneBuild.Get(o, field)).onClick.Invoke(); }
    static string Text(object o, string field) { return ((TMPro.TMP_Text)SceneBuild.Get(o, field)).text; }
    static List<MessageInfo> Saved() { return JsonUtility.FromJson<ServerMessageData>(PrefData.MailBox).Data; }

    static void Yes()
    {
        Play.Frames(1);
        Click(SceneBuild.Get(Popup.Instance, "ConfirmPopup"), "yesBtn");
        Play.Frames(1);
    }

    [Fact]
    public void Job23_MailBox()
    {
        Levels.ToHome();
        var badge = (GameObject)SceneBuild.Get(HomeScene.Instance, "mailboxNoti");
        Assert.False(badge.activeSelf);
        // New mail lights the home badge.
        ServerMail(Gift, News);
        Assert.True(badge.activeSelf);
        var mail = Open();
        Assert.Equal(2, mail.listMailBoxItem.Count);
        Assert.Equal("YOU'VE GOT EMAIL!", Text(mail, "txtMailBoxTitle"));
        Assert.Equal("A gift", Text(mail, "txtMailContent"));

        // Claim the selected gift: its coins, once.
        int coin = PrefData.CurrentCoin;
        Click(mail, "btnClaimGift");
        Play.Frames(1);
        Assert.Equal(coin + 100, PrefData.CurrentCoin);
        Assert.Equal("Successfully", NotificationText.Instance.Text.text);
        Assert.True(Saved()[0].IsClaim);
        Assert.False(((ButtonBase)SceneBuild.Get(mail, "btnClaimGift")).interactable);

        // Claim all: the rest is claimed, the gift not granted again.
        Click(mail, "btnClaimAll");
        Play.Frames(1);
        Assert.Equal(coin + 100, PrefData.CurrentCoin);
        Assert.True(Saved().TrueForAll(m => m.IsClaim));

        // The same mail sent again is not added twice; new mail is, the list rebuilt in its order.
        Levels.Close("MailBoxPanel");
        ServerMail(Gift, Old);
        Open();
        Assert.Equal(3, Saved().Count);
        Assert.Equal("Gift,News,Old", Order(mail));
    }

    // Sort shows newest first and back; claim all while sorted grants each mail once; delete one
    // and delete all, each after the confirm.
    [Fact]
    public void Job23_SortAndDelete()
    {
        Levels.ToHome();
        ServerMail(Gift, News, Old);
        var mail = Open();
        Click(mail, "btnSort");
        Assert.Equal("News,Old,Gift", Order(mail));
        int coin = PrefData.CurrentCoin;
        Click(mail, "btnClaimAll");
        Play.Frames(1);
        Assert.Equal(coin + 100, PrefData.CurrentCoin);
        Assert.True(Saved().TrueForAll(m => m.IsClaim));
        Click(mail, "btnSort");
        Assert.Equal("Gift,News,Old", Order(mail));

        Click(mail, "btnDeleteSelected");
        Yes();
        Assert.Equal(2, mail.listMailBoxItem.Count);
        Assert.DoesNotContain(Saved(), m => m.ID == "g1");
        Assert.Equal("Hello", Text(mail, "txtMailContent"));

        Click(mail, "btnDeleteAll");
        Yes();
        Assert.Equal("NO EMAIL TODAY!", Text(mail, "txtMailBoxTitle"));
        Assert.Empty(Saved());
    }

    // Deleting the only mail leaves the empty box; mail that comes later is shown as usual.
    [Fact]
    public void Job23_DeleteOnlyMail()
    {
        Levels.ToHome();
        ServerMail(News);
        var mail = Open();
        Click(mail, "btnDeleteSelected");
        Yes();
        Assert.Equal("NO EMAIL TODAY!", Text(mail, "txtMailBoxTitle"));
        Levels.Close("MailBoxPanel");
        ServerMail(Old);
        Open();
        Assert.Equal("Older", Text(mail, "txtMailContent"));
    }

    // Level 1-3 started: its listed trigger key goes to the trigger server, which accepts it; the
    // key leaves the queue, and the gift the server put in the player's record is fetched.
    [Fact]
    public void Job23_TriggerGift()
    {
        Levels.Home(3);
        Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child(GameCenter.Instance.GetUserId() + "/message")
            .SetRawJsonValueAsync("{\"Data\":[" + Gift + "]}");
        Levels.Start(3);
        Assert.True(Play.Until(() => PrefData.PushedTrigger.Contains("lv1.3"), 5));
        Assert.Empty((List<string>)SceneBuild.Get(DataManager.instance, "queueTriggers"));
        Assert.True(Play.Until(() => PrefData.UnreadMail.Contains("\"g1\""), 1));
    }

    // The mail titles in the list's shown order.
    static string Order(MailContentPanel mail)
    {
        var container = (RectTransform)SceneBuild.Get(mail, "mailBoxContainter");
        var titles = new List<string>();
        for (int i = 0; i < container.childCount; i++)
        {
            var item = container.GetChild(i).GetComponent<MailBoxItem>();
            if (item != null) titles.Add(item.MailInfo.Title);
        }
        return string.Join(",", titles);
    }
}
