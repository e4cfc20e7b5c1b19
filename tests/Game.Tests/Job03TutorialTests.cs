using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Hits;

public class Job03TutorialTests
{
    [Fact]
    public void Job03_IntroTutorialLevelAndGuidedHomeSteps()
    {
        Assert.True(Play.ToHome(returningPlayer: false));
        Assert.NotNull(Object.FindObjectOfType<CanvasIntro>());

        // The intro slides run out and the tutorial level starts, its gate closed.
        Assert.True(Play.Until(() => Object.FindObjectOfType<TutorialMap>() != null, 15));
        Assert.Equal(GameMode.Tutorial, Global.Instance.GameMode);
        var gate = (LevelGate)SceneBuild.Get(TutorialMap.instance, "gate");
        Play.Frames(2);
        Assert.False(gate.gameObject.activeSelf);

        // Sword hits bring the dummies down; the gate opens once the last one has faded.
        var dummies = (Enemy0[])SceneBuild.Get(TutorialMap.instance, "dummies");
        foreach (var dummy in dummies)
        {
            Assert.False(gate.gameObject.activeSelf);
            for (int i = 0; i < 200 && !dummy.IsDead(); i++) { Send(dummy, "OnTriggerEnter2D", Sword()); Play.Frames(1); }
            Assert.True(dummy.IsDead());
            Play.Seconds(0.5f);
        }
        Assert.True(gate.gameObject.activeSelf);

        // The hero walks into the gate: home, and the guide points at the mail box.
        GameManager.Instance.playerController.OnTriggerEnter2D(gate.GetComponent<Collider2D>());
        Play.Frames(2);
        Assert.Equal(GameState.HomeUIs, Global.Instance.GameState);
        var guide = TutorialControlUI.Instance;
        Assert.Equal(TutorialStep.DirectMailBox, guide.CurrentStep);
        var mailIcon = (Canvas)SceneBuild.Get(guide, "mailBoxIcon");
        Assert.True(mailIcon.overrideSorting);

        // Tapping the mail box opens it with the newbie gift.
        mailIcon.GetComponent<Button>().onClick.Invoke();
        Play.Frames(2);
        Assert.True(Menu.Instance.MailBoxPanel.gameObject.activeSelf);
        var items = Menu.Instance.MailBoxPanel.mailContent.listMailBoxItem;
        Assert.Single(items);
        Assert.False(PrefData.PlayedTutorial);

        // The last step (play) ends the tutorial for good.
        ((Canvas)SceneBuild.Get(guide, "btnplay")).GetComponent<Button>().onClick.Invoke();
        Play.Frames(2);
        Assert.True(PrefData.PlayedTutorial);
    }
}
