using Host;
using Sydelio.CloudData;
using UnityEngine;
using Xunit;

public class Job26CloudSaveTests
{
    // The player's cloud record: its newest save, or null.
    static UserData CloudSave()
    {
        var raw = Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child(Social.localUser.id).GetValueAsync().Result.GetRawJsonValue();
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
        Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child(Social.localUser.id).SetRawJsonValueAsync(JsonUtility.ToJson(cloud));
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
}
