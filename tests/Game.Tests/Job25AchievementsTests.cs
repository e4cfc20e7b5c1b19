using Host;
using UnityEngine;
using Xunit;

// The game holds no achievement progress or claim code: the panel opens from the menu, and the
// home badge shows while a done tier waits to be claimed.
public class Job25AchievementsTests
{
    [Fact]
    public void Job25_Achievements_PanelAndClaimableBadge()
    {
        Assert.True(Play.ToHome());
        var badge = (GameObject)SceneBuild.Get(HomeScene.Instance, "achievementNoti");
        Menu.Instance.ShowAchievementPanel();
        Assert.True(Menu.Instance.AchievementPanel.gameObject.activeSelf);
        Menu.Instance.AchievementPanel.Hide();
        Assert.False(badge.activeSelf);

        // A tier done and not claimed: closing a panel lights the badge.
        var tier = DataManager.instance.AchievementData.lsAchievementInfor[1].lsState[0];
        tier.IsDone = true;
        Menu.Instance.ShowAchievementPanel();
        Menu.Instance.AchievementPanel.Hide();
        Assert.True(badge.activeSelf);

        // Claimed: the badge goes out.
        tier.IsClaimed = true;
        Menu.Instance.ShowAchievementPanel();
        Menu.Instance.AchievementPanel.Hide();
        Assert.False(badge.activeSelf);
    }
}
