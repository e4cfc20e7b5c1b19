using System.Linq;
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

        // The intro slides run out and the tutorial level starts: the hero can only move, the gate is closed.
        Assert.True(Play.Until(() => Object.FindObjectOfType<TutorialMap>() != null, 15));
        Assert.Equal(GameMode.Tutorial, Global.Instance.GameMode);
        var gate = (LevelGate)SceneBuild.Get(TutorialMap.instance, "gate");
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 10));
        var controls = GameManager.Instance.ButtonController;
        Assert.False(gate.gameObject.activeSelf);
        Assert.False(controls.ButtonAttack1.gameObject.activeSelf);

        // The hero walks right with its own button up to a sign and meets it (the trigger the physics would send).
        var hero = PlayerController.Instance;
        var signs = Object.FindObjectsOfType<TutorialBoard>();
        void Meet(TutorialType type)
        {
            var sign = signs.Single(s => s.type == type);
            Levels.WalkTo(sign);
            Send(sign, "OnTriggerEnter2D", hero._thisCollider);
            Play.Frames(1);
        }
        Meet(TutorialType.Move);
        Meet(TutorialType.Attack1);
        Assert.True(controls.ButtonAttack1.gameObject.activeSelf);

        // The hero walks to each dummy and swings the sword (its hits as the physics would report them);
        // the gate opens once the last one has faded, and shows when the end sign enables the finish gate.
        var dummies = (Enemy0[])SceneBuild.Get(TutorialMap.instance, "dummies");
        foreach (var dummy in dummies)
        {
            Assert.False(gate.gameObject.activeSelf);
            Levels.WalkTo(dummy);
            for (int i = 0; i < 50 && !dummy.IsDead(); i++)
            {
                Assert.True(Play.Until(() => !controls.IsSlot1CoolDown(), 5));
                controls.OnButtonAttack1Clicked();
                controls.OnButtonAttack1Up();
                Send(dummy, "OnTriggerEnter2D", Sword());
                Play.Frames(1);
            }
            Assert.True(dummy.IsDead());
            Play.Seconds(0.5f);
        }
        Assert.True(gate.gameObject.activeSelf);
        Meet(TutorialType.Jump);
        Assert.True(controls.ButtonJump.gameObject.activeSelf);
        Assert.False(gate.gameObject.activeInHierarchy);
        Meet(TutorialType.End);
        Assert.True(gate.gameObject.activeInHierarchy);
        Levels.WalkTo(gate);

        // The hero walks into the gate: home, and the guide points at the mail box.
        GameManager.Instance.playerController.OnTriggerEnter2D(gate.GetComponent<Collider2D>());
        Play.Frames(2);
        Assert.Equal(GameState.HomeUIs, Global.Instance.GameState);
        var guide = TutorialControlUI.Instance;
        Assert.Equal(TutorialStep.DirectMailBox, guide.CurrentStep);
        var mailIcon = (Canvas)SceneBuild.Get(guide, "mailBoxIcon");
        Assert.True(mailIcon.overrideSorting);

        // Each step's target is tapped as the player would, then the guide's wait runs out.
        void Tap(string target, float wait = 0.2f)
        {
            ((Component)SceneBuild.Get(guide, target)).GetComponent<Button>().onClick.Invoke();
            Play.Seconds(wait);
        }
        bool Raised(string target) { return ((Canvas)SceneBuild.Get(guide, target)).overrideSorting; }

        // The mail box opens with the newbie gift; claiming it grants its coins and materials.
        Tap("mailBoxIcon");
        Assert.True(Menu.Instance.MailBoxPanel.gameObject.activeSelf);
        Assert.Single(Menu.Instance.MailBoxPanel.mailContent.listMailBoxItem);
        Tap("mailItem");
        Assert.True(Raised("claimGiftIcon"));
        int coin = PrefData.CurrentCoin;
        Tap("claimGiftIcon");
        Assert.Equal(coin + 3000, PrefData.CurrentCoin);
        Assert.Equal(10, DataManager.instance.GetOwnedMaterialCount("m1-1"));
        Assert.True(Menu.Instance.MailBoxPanel.mailContent.listMailBoxItem[0].MailInfo.IsClaim);
        Tap("closeMailBox");
        Assert.False(Menu.Instance.MailBoxPanel.gameObject.activeSelf);
        Assert.Equal(TutorialStep.DirectBag, guide.CurrentStep);

        // The material bag: the ten m1-1 go to the extract field and come out as sword spells.
        Random.InitState(3);
        Tap("bagIcon", 1.2f);
        Tap("material11");
        Tap("extractDetail");
        Tap("btnWeaponSpells");
        Tap("extractField");
        Assert.Equal(0, DataManager.instance.GetOwnedMaterialCount("m1-1"));
        Assert.InRange(PrefData.CurrentSpellsSword, 1, 1000);
        Assert.True(PrefData.CurrentCoin < coin + 3000);
        Tap("closeRefund", 2.2f);
        Tap("closeMaterialBag");
        Assert.False(Menu.Instance.MaterialBagPanel.gameObject.activeSelf);
        Assert.Equal(TutorialStep.CraftBommerang, guide.CurrentStep);

        // The weapon bag opens on the boomerang (weapon 6), crafted from the gift's other materials.
        Tap("weaponBagIcon", 0.6f);
        Tap("craftWeapon");
        Assert.True(PrefData.HasWeaponCrafting(6));
        Assert.Equal(0, DataManager.instance.GetOwnedMaterialCount("m3-2"));
        // The craft's 3 s pass on the clock it reads, and the guide's wait runs out.
        PrefData.SetWeaponCrafting(6, Utilities.GetCurrentUnixTime() - 4);
        Play.Seconds(3.4f);
        Assert.True(DataManager.instance.IsOwnedWeapon(6));
        Tap("closeWeaponBag");
        Assert.True(Raised("btnLevel11"));

        // Level 1-1 is picked and played: the tutorial is over, saved here and in the cloud.
        Tap("btnLevel11");
        Assert.True(Raised("btnplay"));
        Assert.False(PrefData.PlayedTutorial);
        Tap("btnplay", 1f);
        Assert.True(PrefData.PlayedTutorial);
        Assert.Equal(1, PrefData.CurrentZone);
        Assert.Equal(1, PrefData.CurrentLevel);
        var raw = Firebase.Database.FirebaseDatabase.GetInstance("https://game-main.example").RootReference.Child(Social.localUser.id).GetValueAsync().Result.GetRawJsonValue();
        Assert.True(new Sydelio.CloudData.CloudData().FromJson(raw).MaxVersion.PlayedTut);

        // Home from the level by the pause button: the mail icon, tapped twice, shows the one Newbie Gift.
        Assert.True(Play.Until(() => !GameManager.Instance.IsUIBusy, 10));
        Levels.Leave();
        Tap("mailBoxIcon");
        Tap("closeMailBox");
        Tap("mailBoxIcon");
        Assert.Equal("Newbie Gift", Assert.Single(Menu.Instance.MailBoxPanel.mailContent.listMailBoxItem).MailInfo.Title);
    }
}
