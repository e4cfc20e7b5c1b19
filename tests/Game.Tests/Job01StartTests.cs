using Host;
using Xunit;

public class Job01StartTests
{
    [Fact]
    public void Job01_Start_LogoSplashDataLoadTapToPlay()
    {
        Play.Boot();
        Play.SetReturningPlayer();
        Assert.True(Play.ToSplashReady());
        Assert.NotNull(DataManager.instance.CharacterData);
        Assert.True(Play.TapToPlay());
        Assert.True(Menu.Instance.gameObject.activeInHierarchy);
    }
}
