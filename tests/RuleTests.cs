/*
 * Checks the game's rules through the Play harness: damage and skill arithmetic, record keeping
 * and its save to Firebase, registration and login errors, monster turn order, revive doors and
 * camera steps. Most tests start a fresh Play, and many call Run() to reach action mode before
 * they move objects or set statics and wait frames with Do.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the features rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Each row gives damage, defence and penetration, and the expected HP loss from 1000; null
    /// damage and defence above damage both leave HP at 1000, so a hit never heals.
    /// </summary>
    [Theory]
    [InlineData(1000f, 200, 50, 719)]
    [InlineData(10f, 200, 0, 0)]
    [InlineData(300f, 0, 0, 300)]
    [InlineData(null, 0, 0, 0)]
    public void TakeDmgSubtractsDefenceLessPenetrationAndNeverHeals(float? dmg, float def, float pen, int loss)
    {
        var hp = 1000;
        SkillGeneric.TakeDmg(ref hp, dmg, DmgType.Phy, CCType.stun, 1, 1, def, pen);
        Assert.Equal(1000 - loss, hp);
    }

    [Fact]
    public void PenetrationAndAmplifierFollowTheDamageType()
    {
        // Builds a new skill per call with base damage 100 and penetration 7, then applies
        // penetration and amplifier values in the same order: physical, EM, BC, then one last
        // value.
        SkillGeneric Skill(DmgType type)
        {
            var skill = new GameObject("Skill").AddComponent<SkillGeneric>();
            (skill.DmgType, skill.Dmg, skill.Pen) = (type, 100, 7);
            skill.SendMessage("ApplyPenetration", 10, 20, 30, 50);
            skill.SendMessage("ApplyAmplifier", 20, 40, 60, 10);
            return skill;
        }

        var phy = Skill(DmgType.Phy);
        // Physical takes the first penetration value (10) and gets crit 50 with damage 195.
        Assert.Equal((10, 50f), (phy.Pen, phy.Crit));
        Assert.Equal(195, phy.Dmg, 0.01);
        var em = Skill(DmgType.EM);
        // EM takes the second penetration value (20) and has no crit.
        Assert.Equal((20, 150f, 0f), (em.Pen, em.Dmg, em.Crit));
        Assert.Equal((30, 170f), (Skill(DmgType.BC).Pen, Skill(DmgType.BC).Dmg));
        var pure = Skill(DmgType.True);
        // True damage keeps its own penetration 7, and the last amplifier value (10) raises 100 to
        // 110.
        Assert.Equal((7, 110f), (pure.Pen, pure.Dmg));
        // A second 10 on 110 gives 121, so that amplifier multiplies the current damage and
        // repeated calls compound.
        pure.ApplyAmplifier(0, 0, 0, 10);
        Assert.Equal(121, pure.Dmg, 0.01);
    }

    /// <summary>
    /// 100.7 s is stored as 100; 100.4 s also floors to 100, no better, so the text switches to the
    /// saved record; 99.7 s gives 99, which beats it.
    /// </summary>
    [Fact]
    public async Task ApplyRecordKeepsTheBestWholeSeconds()
    {
        var play = new Play().Run();
        UIMgr.Timer = 100.7f;
        UIMgr.ApplyRecord();
        Assert.Equal((100, "First Time Clear !"), (UIMgr.Record, UIMgr.Instance.RecordTxtGameObj.GetComponent<UnityEngine.UI.Text>().text));
        UIMgr.Timer = 100.4f;
        UIMgr.ApplyRecord();
        Assert.Equal((100, "Record : 0h 1m 40s"), (UIMgr.Record, UIMgr.Instance.RecordTxtGameObj.GetComponent<UnityEngine.UI.Text>().text));
        UIMgr.Timer = 99.7f;
        UIMgr.ApplyRecord();
        // Two frames let the database write finish before it is read back under the user's name.
        play.Do("wait 2");
        Assert.Equal((99, "Record : 0h 1m 39s"), (UIMgr.Record, UIMgr.Instance.RecordTxtGameObj.GetComponent<UnityEngine.UI.Text>().text));
        var saved = await Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference.Child(play.User).Child("Record").GetValueAsync();
        Assert.Equal(99, saved.Value);
    }

    [Fact]
    public void ScoreElementWithoutRecordRemovesItself()
    {
        var play = new Play();
        // A row given a null record is expected to be destroyed within one frame; Unity's == null
        // is true for destroyed objects.
        var row = Object.Instantiate((GameObject)Resources.Load("ScoreElement"), Play.Get("GlobalRecords").transform);
        row.GetComponent<ScoreElement>().NewScoreElement("nobody", null);
        play.Do("wait 1");
        Assert.True(row == null);
    }

    /// <summary>
    /// Each row makes one mistake; the shown message must match and the register page must stay
    /// open.
    /// </summary>
    [Theory]
    [InlineData("", "secret1", "secret1", "Missing Username")]
    [InlineData("name", "secret1", "secret2", "Password Does Not Match!")]
    [InlineData("name", "abc", "abc", "Weak Password")]
    [InlineData("name", "", "", "Missing Password")]
    public void RegisterMistakesAreShown(string user, string password, string verify, string message)
    {
        var play = new Play();
        play.Register(password, verify, user);
        Assert.Equal(message, Play.Text("InfoTxt"));
        Assert.NotNull(Play.Get("RegisterPage"));
    }

    [Fact]
    public void RegisteringAnEmailOrAUsernameTwiceIsRefused()
    {
        var play = new Play();
        play.Register();
        play.Register(user: "other" + play.User);
        Assert.Equal("Email Already In Use", Play.Text("InfoTxt"));
        // Now the email is new but the username repeats the first account's.
        play.Do("set EmailField other" + play.Email, $"set UsernameField {play.User}", "click RegisterBtn", "wait 4");
        Assert.Equal("Username Already In Use", Play.Text("InfoTxt"));
    }

    /// <summary>
    /// A null email falls back to the registered address, so only the password is wrong.
    /// </summary>
    [Theory]
    [InlineData(null, "wrong11", "Wrong Password")]
    [InlineData("nobody@mail.com", "secret1", "Account does not exist")]
    [InlineData("", "secret1", "Missing Email")]
    [InlineData("not-an-email", "secret1", "Invalid Email")]
    public void LogInMistakesAreShown(string email, string password, string message)
    {
        var play = new Play();
        play.Register();
        play.LogIn(email, password);
        Assert.Equal(message, Play.Text("InfoTxt"));
        Assert.Null(NetworkMgr.LocalUsername);
    }

    [Fact]
    public void MonsterListOrdersByDistanceAndGivesTheTurnToTheSecond()
    {
        var play = new Play().Run();
        Play.Place("Player", -1.8f, -3.55f);
        play.Do("wait 2");
        // A counter of 1 on the Robot should hand the turn to the second monster in the
        // distance-sorted list.
        Play.Get<MonsterCtrl>("Robot").TurnBasedAtkCounter = 1;
        play.Do("wait 2");

        var tabs = Play.Get("MonsterList").transform.Cast<Transform>().Select(t => t.GetComponent<MonsterInfoTab>().InfoBtn.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal(new[] { "Zombie", "Robot" }, tabs);
        Assert.True(Play.Get<CombatantGeneric>("Zombie").MyTurn);
        Assert.False(Play.Get<CombatantGeneric>("Robot").MyTurn);
    }

    /// <summary>
    /// A height of 28 still counts as the first floor, 30 as the second, and 60 as the third.
    /// </summary>
    [Theory]
    [InlineData(60, "Door_3")]
    [InlineData(30, "Door_2")]
    [InlineData(28, "Door_1")]
    public void ReviveReturnsToTheDoorOfTheFloor(float height, string door)
    {
        new Play().Run();
        Play.Place("Player", 0, height);
        GameMgr.Instance.PlayerRevive();
        Assert.Equal(Play.Get(door).transform.position.y, Play.Get("Player").transform.position.y);
    }

    /// <summary>
    /// The camera snaps to the nearest ten: 14 gives 10 and 15 gives 20, while 200 is held at 80
    /// and -8 at 0.
    /// </summary>
    [Theory]
    [InlineData(14, 10)]
    [InlineData(15, 20)]
    [InlineData(200, 80)]
    [InlineData(-8, 0)]
    public void CameraStepsByTenWithinItsRange(float height, float cameraHeight)
    {
        var play = new Play();
        // Without gravity the player stays at the placed height for the frame.
        Play.Get<Rigidbody2D>("Player").gravityScale = 0;
        Play.Place("Player", 5, height);
        play.Do("wait 1");
        Assert.Equal(cameraHeight, Camera.main.transform.position.y);
    }
}
