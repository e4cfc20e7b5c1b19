using Host;
using Sydelio.CloudData;
using UnityEngine;
using Xunit;

public class Job26CloudSaveTests
{
    // The game's database, and the legacy one a new player is looked up in.
    static Firebase.Database.DatabaseReference Db(string url = "https://game-main.example")
    {
        return Firebase.Database.FirebaseDatabase.GetInstance(url).RootReference;
    }

    // The player's cloud record: its newest save, or null.
    static UserData CloudSave()
    {
        var raw = Db().Child(Social.localUser.id).GetValueAsync().Result.GetRawJsonValue();
        return raw == null ? null : new CloudData().FromJson(raw).MaxVersion;
    }

    // Puts a save with the given coins and data version in the cloud; the local data starts
    // empty but for the finished tutorial and the local data version.
    static void Prepare(int cloudCoin, int cloudVersion, int localCoin, int localVersion)
    {
        Play.Boot();
        PrefData.PlayedTutorial = true;
        PrefData.UpdateCoin(cloudCoin);
        var save = PrefData.SaveLocalToCloud();
        save.DVerion = cloudVersion;
        var cloud = new CloudData { aName = Social.localUser.userName, Data = new CloudData.DataVersion { Version = new System.Collections.Generic.List<UserData> { save } } };
        Db().Child(Social.localUser.id).SetRawJsonValueAsync(JsonUtility.ToJson(cloud));
        PrefData.ResetAllData();
        PrefData.PlayedTutorial = true;
        PrefData.UpdateCoin(localCoin);
        PrefData.DataVersion = localVersion;
    }

    [Fact]
    public void Job26_SignInCloudSaveAndRestore()
    {
        // The cloud holds a newer save than this device: it is restored at launch.
        Prepare(777, 5, 10, 2);
        Assert.True(Play.ToSplashReady());
        Assert.Equal(777, PrefData.CurrentCoin);
        Assert.Equal("Restore data successfully", NotificationText.Instance.Text.text);

        // Leaving the app on the home screen backs the local data up as a new version.
        Assert.True(Play.TapToPlay());
        PrefData.UpdateCoin(100);
        Engine.Pause(true);
        var saved = CloudSave();
        Assert.Equal(877, saved.Coin);
        Assert.Equal(PrefData.DataVersion, saved.DVerion);
    }

    [Fact]
    public void Job26_CloudOlderThanLocal_KeepsLocal()
    {
        Prepare(999, 3, 100, 5);
        Assert.True(Play.ToSplashReady());
        Assert.Equal(100, PrefData.CurrentCoin);
    }

    [Fact]
    public void Job26_NoCloudRecord_StartsNewAndBacksUp()
    {
        Play.Boot();
        PrefData.PlayedTutorial = true;
        PrefData.UpdateCoin(50);
        Assert.True(Play.ToSplashReady());
        // A signed-in player the cloud doesn't know starts as new, and that start is saved.
        Assert.Equal(0, PrefData.CurrentCoin);
        Assert.False(PrefData.PlayedTutorial);
        var saved = CloudSave();
        Assert.NotNull(saved);
        Assert.Equal(PrefData.DataVersion, saved.DVerion);
    }

    [Fact]
    public void Job26_LegacyUser_RefundedOnFirstLaunch()
    {
        // A player the game's database doesn't know, found in the legacy database with a level-2
        // sword: the refund table in the game's database pays 30 sword spells for it.
        Play.Boot();
        var old = new UserData { PlayedTut = true, Coin = 100, Gem = 5, WData = "{\"Weapons\":[{\"n_Id\":1,\"currentLevel\":2}]}" };
        Db("https://game-legacy.example/").Child(Social.localUser.id).SetRawJsonValueAsync(JsonUtility.ToJson(old));
        Db().Child("_OldUserDataReturn").SetRawJsonValueAsync("{\"SkinBonus\":[],\"WeaponBonus\":[{\"ID\":1,\"Value\":[10,20,30]}],\"PackBonus\":[]}");
        Assert.True(Play.ToSplashReady());
        Assert.True(PrefData.PlayedTutorial);
        Assert.Equal(100, PrefData.CurrentCoin);
        Assert.Equal(5, PrefData.CurrentGem);
        Assert.Equal(30, PrefData.CurrentSpellsSword);
    }

    [Fact]
    public void Job26_LegacyUser_NoRefundTable_StillStarts()
    {
        // Found in the legacy database while the game's database holds no refund table: the start
        // goes on as a new player's, and that start is saved.
        Play.Boot();
        var old = new UserData { PlayedTut = true, Coin = 100, WData = "{\"Weapons\":[]}" };
        Db("https://game-legacy.example/").Child(Social.localUser.id).SetRawJsonValueAsync(JsonUtility.ToJson(old));
        Assert.True(Play.ToSplashReady());
        Assert.NotNull(CloudSave());
    }
}
