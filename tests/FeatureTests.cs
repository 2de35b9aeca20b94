using System.Linq;
using System.Threading.Tasks;
using Firebase.Auth;
using Firebase.Database;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each feature, run from the start as the host runs it.</summary>
public class FeatureTests
{
    [Fact]
    public async Task RegisterMakesTheAccountAndReturnsToLogIn()
    {
        var play = new Play();
        play.Register();

        Assert.Equal("Login To Start", Play.Text("InfoTxt"));
        Assert.NotNull(Play.Get("LoginPage"));
        Assert.Null(Play.Get("RegisterPage"));
        var user = await FirebaseAuth.DefaultInstance.SignInWithEmailAndPasswordAsync(play.Email, "secret1");
        Assert.Equal(play.User, user.DisplayName);
        var saved = await FirebaseDatabase.DefaultInstance.RootReference.Child(play.User).GetValueAsync();
        Assert.Equal(play.User, saved.Child("username").Value);
    }

    [Fact]
    public void LogInShowsTheUserAndTheStartButton()
    {
        var play = new Play();
        play.Register();
        play.LogIn();

        Assert.Equal("Login Successful", Play.Text("InfoTxt"));
        Assert.Equal(play.User, NetworkMgr.LocalUsername);
        Assert.Equal(play.User, Play.Text("localUsername"));
        Assert.Equal("No Record", Play.Text("localRecord"));
        Assert.Equal(play.User, Play.Text("UsernameTxt"));
        Assert.NotNull(Play.Get("StartBtn"));
        Assert.NotNull(Play.Get("loginsuccess"));
    }

    [Fact]
    public void LeaderboardListsRecordsFastestFirst()
    {
        var players = Enumerable.Range(0, 3).Select(_ => new Play()).ToArray();
        var root = FirebaseDatabase.DefaultInstance.RootReference;
        foreach (var (play, record) in players.Zip(new int?[] { 3725, 65, null }))
        {
            root.Child(play.User).Child("username").SetValueAsync(play.User);
            root.Child(play.User).Child("Record").SetValueAsync(record);
        }
        var last = players[2];
        last.Do("click RefreshBtn", "wait 2");

        last.Do("click SettingsBtn", "wait 2", "click RecordsBtn", "wait 2");
        foreach (var board in new[] { "GlobalRecords", "SettingsRecords" })
        {
            var rows = Play.Get(board).transform.Cast<Transform>().Select(r => r.GetComponent<ScoreElement>())
                .Where(r => players.Any(p => p.User == r.usernametxt.text)).ToList();
            Assert.Equal(new[] { players[1].User, players[0].User }, rows.Select(r => r.usernametxt.text));
            Assert.Equal(new[] { "0h 1m 5s", "1h 2m 5s" }, rows.Select(r => r.recordtxt.text));
        }
    }

    [Fact]
    public void StartGameOpensDoorOnesBuffAndConfirmGoesToAction()
    {
        var play = new Play();
        Assert.Equal(GameMode.Ready, GameMgr.GameMode);
        Assert.NotNull(Play.Get("StartPanel"));
        play.Register();
        play.LogIn();
        play.Do("click StartBtn", "wait 2");

        Assert.Null(Play.Get("StartPanel"));
        Assert.NotNull(Play.Get("Door_1"));
        Assert.NotNull(Play.Get("BuffChoice1"));
        Assert.Null(Play.Get("BuffChoice2"));
        play.Do("set Buff1 on", "set Buff2 on", "click ConfirmBtn", "wait 10");
        Assert.Equal(GameMode.Action, GameMgr.GameMode);
        Assert.Equal((30, 30, 10), (Play.Player.EMRes, Play.Player.BCRes, Play.Player.Armor));
        Assert.Null(Play.Get("BuffPanel"));
        Assert.True(UIMgr.Timer > 0);
    }

    [Fact]
    public void PlayerWalksJumpsAndTheCameraFollows()
    {
        var play = new Play().Run();
        var player = Play.Get("Player").transform;
        play.Do("key Horizontal 1", "wait 10");
        Assert.Equal(-5, player.position.x, 0.3);
        Assert.Equal(3, player.localScale.x);
        play.Do("key Horizontal -1", "wait 40");
        Assert.Equal(CameraCtrl.m_ScreenWMin.x, player.position.x, 0.01);
        Assert.Equal(-3, player.localScale.x);

        play.Do("key Horizontal 0", "key Jump down", "wait 120");
        Assert.Equal(1, Play.Get<Image>("JumpFill").fillAmount);
        play.Do("key Jump up", "wait 30");
        Assert.True(player.position.y > 5);
        Assert.Equal(10, Camera.main.transform.position.y);
        play.Do("wait 60");
        Assert.Equal(0, Camera.main.transform.position.y);
    }

    [Fact]
    public void SkillsHitMonstersAndKillAtZero()
    {
        var play = new Play().Run();
        var robot = Play.Get<CombatantGeneric>("Robot");
        play.Do("click Skill1Btn", "wait 15");
        Assert.Equal(500 - 94, robot.CurHP);
        var number = Play.Get<TextMeshProUGUI>("DamageText(Clone)");
        Assert.Equal(("94", Color.white.r), (number.text, number.color.r));
        play.Do("wait 20");
        Assert.Null(Play.Get("DamageText(Clone)"));

        Play.Place("Player", -3, -3.55f);
        play.Do("click Skill3Btn", "wait 3");
        Assert.Equal(406 - 144, robot.CurHP);
        play.Do("click Skill2Btn", "wait 40");
        Assert.Equal(262 - 74, robot.CurHP);

        robot.CurHP = 50;
        play.Do("click Skill1Btn", "wait 15");
        Assert.Null(Play.Get("Robot"));
    }

    [Fact]
    public void MonstersActWhileInView()
    {
        var play = new Play().Run();
        var zombie = Play.Get<MonsterCtrl>("Zombie");
        var drone = Play.Get("Drone").transform;
        play.Do("wait 30");
        Assert.Equal(-1, zombie.FallPrevent);
        Assert.Equal(63, drone.position.y);

        play.Do("wait 80");
        var missile = Play.Get("MissilePrefab(Clone)").transform;
        Assert.Equal("ProjectileParent", missile.parent.name);
        var before = missile.position.x;
        play.Do("wait 5");
        Assert.True(missile.position.x < before);
        play.Do("wait 120");
        Assert.True(Play.Player.CurHP < 1000);

        Play.Place("Player", -8, 57.45f);
        play.Do("wait 110");
        Assert.NotEqual(63, drone.position.y);
        Assert.NotNull(Play.Get("DroneShot(Clone)"));
    }

    [Fact]
    public void TouchingAMonsterStartsATurnBasedBattle()
    {
        var play = new Play().Run();
        Play.Place("Player", -1.8f, -3.55f);
        play.Do("wait 2");
        Assert.Equal(GameMode.TurnBase, GameMgr.GameMode);
        Assert.NotNull(Play.Get("AlertMark(Clone)"));
        Assert.Null(Play.Get("LeftBtn"));
        var tabs = Play.Get("MonsterList").transform.Cast<Transform>().Select(t => t.GetComponent<MonsterInfoTab>()).ToList();
        Assert.Equal(2, tabs.Count);
        Assert.Equal("Robot", tabs[0].InfoBtn.GetComponent<Image>().sprite.name);
        Assert.Equal("SelectedMonster", Play.Get("Robot").tag);
        Assert.NotNull(Play.Get("SelectAim(Clone)"));

        play.Do("click SelectBtn(Clone) Zombie", "wait 1", "click Skill1Btn", "wait 20");
        Assert.False(PlayerCtrl.PlayerTurn);
        Assert.Equal((306, 500), (Play.Get<CombatantGeneric>("Zombie").CurHP, Play.Get<CombatantGeneric>("Robot").CurHP));
        Assert.Equal(Play.Get("Robot").transform.position.y + 2, Play.Get("MonsterTurnIndicator").transform.position.y);
        play.Do("wait 100");
        Assert.True(PlayerCtrl.PlayerTurn);
        Assert.Equal(1000 - 54, Play.Player.CurHP);

        Play.Place("Player", -6, 20);
        play.Do("wait 2");
        Assert.Equal(GameMode.Action, GameMgr.GameMode);
        Play.Place("Player", -6, -3.55f);
        play.Do("wait 2");
        Play.Place("Player", Play.Get("Zombie").transform.position.x, -3.55f);
        play.Do("wait 2");
        Assert.Equal(GameMode.TurnBase, GameMgr.GameMode);
        Assert.NotNull(Play.Get("SelectBtn(Clone)"));

        Play.Remove("Zombie", "Robot");
        play.Do("wait 2");
        Assert.Equal(GameMode.Action, GameMgr.GameMode);
    }

    [Fact]
    public async Task DoorsGiveTheirBuffsAndTheEndDoorRecordsTheClear()
    {
        var play = new Play().Run();
        play.Climb(-1, 5);
        play.Do("key Horizontal 1", "wait 30", "key Horizontal 0");
        Assert.Equal((false, true, false), (Play.Get("BuffChoice1") != null, Play.Get("BuffChoice2") != null, Play.Get("BuffChoice3") != null));
        play.Do("set Buff3 on", "click ConfirmBtn", "wait 1");
        Assert.Equal(30, Play.Player.Armor);
        Play.Player.CurHP = 40;
        play.Do("wait 200", "click ReviveBtn", "wait 1");
        Assert.Equal((1000, 4.5f), (Play.Player.CurHP, Play.Get("Player").transform.position.x));

        play.Climb(1, 5);
        play.Do("key Horizontal -1", "wait 30", "key Horizontal 0");
        Assert.NotNull(Play.Get("BuffChoice3"));
        Assert.Null(Play.Get("BuffChoice2"));
        play.Do("click ConfirmBtn", "wait 1");
        play.Climb(-1, 5);
        play.Do("key Horizontal 1", "wait 30", "key Horizontal 0");
        Assert.NotNull(Play.Get("GameClearPanel"));
        Assert.Equal("First Time Clear !", Play.Text("RecordText"));
        var record = FirebaseDatabase.DefaultInstance.RootReference.Child(play.User).Child("Record");
        Assert.Equal((int)UIMgr.Timer, (await record.GetValueAsync()).Value);

        play.Do("click RestartBtn", "wait 3", "click ConfirmBtn", "wait 1");
        Play.Place("Player", 5, 90);
        play.Do("wait 3");
        Assert.Equal("Record : 0h 0m 0s", Play.Text("RecordText"));
        Assert.Equal(0, (await record.GetValueAsync()).Value);
    }

    [Fact]
    public void DeathShowsThePanelAndReviveRestoresAtTheDoor()
    {
        var play = new Play().Run();
        var robot = Play.Get<CombatantGeneric>("Robot");
        robot.CurHP = 7;
        Play.Player.CurHP = 0;
        play.Do("wait 1");
        Assert.NotNull(Play.Get("YouDiedPanel"));
        Assert.Equal(GameMode.Ready, GameMgr.GameMode);
        Assert.True(PlayerCtrl.playeranimator.GetBool("IsDead"));

        Play.Place("Player", 0, 10);
        play.Do("click ReviveBtn", "wait 1");
        Assert.Equal((1000, 500), (Play.Player.CurHP, robot.CurHP));
        Assert.Equal(-7, Play.Get("Player").transform.position.x);
        Assert.Equal(GameMode.Action, GameMgr.GameMode);
        Assert.Null(Play.Get("YouDiedPanel"));
    }

    [Fact]
    public void PauseRestartLogOutAndExit()
    {
        var play = new Play().Run();
        play.Do("click PauseBtn", "wait 5");
        var timer = UIMgr.Timer;
        play.Do("wait 5");
        Assert.Equal((0f, timer), (Time.timeScale, UIMgr.Timer));
        play.Do("click PauseBtn", "wait 5");
        Assert.True(UIMgr.Timer > timer);

        var manager = GameMgr.Instance;
        Play.Player.CurHP = 0;
        play.Do("wait 1", "click RestartBtn", "wait 2");
        Assert.NotSame(manager, GameMgr.Instance);
        Assert.NotNull(Play.Get("Door_1"));
        Assert.Equal(1000, Play.Player.CurHP);

        Play.Place("Player", 5, 90);
        play.Do("click ConfirmBtn", "wait 3", "click LogOutBtn", "wait 2");
        Assert.Null(NetworkMgr.LocalUsername);
        Assert.Null(UIMgr.Record);
        Assert.NotNull(Play.Get("StartPanel"));

        play.LogIn();
        Play.Place("Player", 5, 90);
        play.Do("click StartBtn", "wait 3", "click ExitBtn");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void SettingsPanelSavesSoundAndTeleports()
    {
        var play = new Play().Run();
        play.Do("click SettingsBtn", "wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("UI", Play.Get("SettingsPanel(Clone)").transform.parent.name);
        Assert.Equal("No Record", Play.Text("MyRecords"));
        play.Do("click RecordsBtn", "wait 2");
        Assert.NotNull(Play.Get("RecordPanel"));
        play.Do("click RecordsBackBtn", "set SoundToggle off", "set SoundSlider 0.4", "wait 1");
        Assert.Null(Play.Get("RecordPanel"));
        Assert.Equal((0, 0.4f), (PlayerPrefs.GetInt("SoundOnOff"), PlayerPrefs.GetFloat("SoundVolume")));

        play.Do("click TeleportBtn", "click CloseBtn", "wait 1");
        Assert.Null(Play.Get("SettingsPanel(Clone)"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(5, Play.Get("Player").transform.position.x);
        PlayerPrefs.SetInt("SoundOnOff", 1);
        PlayerPrefs.SetFloat("SoundVolume", 1);
    }

    [Fact]
    public void InfoPopupsOpenOneAtATimeAndStatsFollow()
    {
        var play = new Play().Run();
        play.Do("click PlayerInfoBtn", "wait 1");
        Assert.Equal("Hp ( 1000 / 1000 )", Play.Text("HPTxt"));
        Play.Player.CurHP = 250;
        play.Do("click InfoBtn", "wait 1");
        Assert.Null(Play.Get("HPTxt"));
        Assert.Single(Object.FindObjectsOfType<Text>(), t => t.name == "MonsterHPTxt");
        Assert.Equal(0.25f, Play.Get<Image>("PlayerHPBar").fillAmount);
        play.Do("click InfoBtn", "wait 1");
        Assert.Null(Play.Get("InfoPopup"));
    }

    [Fact]
    public void SoundsPlayByNameAtTheirVolume()
    {
        var play = new Play();
        Assert.Same(G_Util.G_Singleton<AudioMgr>.Instance, AudioMgr.Instance);
        Assert.Contains("sounds: ExploringSpace3 0.50 (loop)", play.FirstScreen);
        play.Run();
        Assert.Contains("sounds: gun 0.30\n", play.Do("click Skill1Btn", "click SettingsBtn", "wait 1"));
        var shown = play.Do("set SoundSlider 0.5", "click Skill1Btn", "set SoundToggle off", "click Skill1Btn", "wait 1");
        Assert.Contains("sounds: gun 0.15, gun muted\n", shown);
        PlayerPrefs.SetInt("SoundOnOff", 1);
        PlayerPrefs.SetFloat("SoundVolume", 1);
    }

    [Fact]
    public void DestroyProjectilesRemovesOnlyThoseUnderItsParent()
    {
        var play = new Play().Run();
        play.Do("wait 100");
        Assert.NotEqual(0, Play.Get("ProjectileParent").transform.childCount);
        play.Do("click Skill1Btn");
        Play.Player.CurHP = 0;
        play.Do("wait 1", "click ReviveBtn", "wait 1");
        Assert.Equal(0, Play.Get("ProjectileParent").transform.childCount);
        Assert.NotNull(Play.Get("Bullet(Clone)"));
    }

    [Fact]
    public void DropdownSampleShowsTheSelectionOrAnError()
    {
        var play = new Play();
        play.Do("click DropdownBtn");
        Assert.Equal("Error: Please make a selection", Play.Text("DropdownText"));
        play.Do("set DropdownWithoutPlaceholder 1", "set DropdownWithPlaceholder 2", "click DropdownBtn");
        Assert.Equal("Selected values:\n1 - 2", Play.Text("DropdownText"));
    }
}
