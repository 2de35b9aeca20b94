/*
 * Register does its work once: it sets two layer-collision exclusions, adds an AudioClip for each
 * name in Clips to Resources, builds the prefabs kept in static fields or in Resources, and hands
 * Build to SceneManager.AddScene under Name. Build makes the live objects (camera, player, four
 * floors with stairs, four monsters, hazards and the whole UI tree) and fills each component's
 * fields with the objects and prefabs it needs, so it relies on Register having set those fields
 * first. Make, Label, Field, Btn, Ground, Body and Box wrap object creation; Btn wires onClick by
 * method name and Serialize fills private fields by reflection.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's scene, built in code as the editor would hold it: objects, names, tags, layers and
/// inspector references, prefabs and the assets in Resources.
/// </summary>
public static class Scene
{
    public const string Name = "Main";
    /// <summary>
    /// Prefabs made by Register and read by Build; Bullet also marks that Register has already run.
    /// </summary>
    static GameObject Bullet, Bomb, SlimeShot, ZombieShot, Missile, DroneShot, SelectBtn, InfoTab, DmgText, AlertMark;
    /// <summary>
    /// Each name is added to Resources as an AudioClip carrying that same name.
    /// </summary>
    static readonly string[] Clips = { "ExploringSpace3", "gun", "Zap_C_04", "Hurt_C_06", "BloodDripping_4", "Z1-V1-Attacking-Free-1", "Zombie_Attack_5", "Boom_C_08_8-Bit_11025Hz", "Boom_C_02_8-Bit_11025Hz" };

    public static void Register()
    {
        if (Bullet != null)
        {
            return;
        }
        // Layer matrix: monsters ignore their own shots, the player ignores its own skills.
        Physics2D.IgnoreLayerCollision(7, 9);
        Physics2D.IgnoreLayerCollision(6, 8);
        foreach (var clip in Clips)
        {
            Resources.Add(clip, new AudioClip { name = clip });
        }
        // Layer 8 holds the player's skills, so by the rule above the bullet passes through the
        // player on layer 6; shots with a body also get DestroyInvisible.
        Bullet = Shot("Bullet", 8, 100, DmgType.Phy, RigidbodyType2D.Dynamic);
        // Built by hand rather than with Shot: the bomb carries no SkillGeneric here and falls
        // with gravity scale 1, unlike the weightless shots.
        Bomb = Engine.Prefab(new GameObject("Bomb") { layer = 8 });
        Body(Bomb, RigidbodyType2D.Dynamic, 1);
        Box(Bomb, 0.3f, 0.3f, true);
        Bomb.AddComponent<SpriteRenderer>();
        Bomb.AddComponent<BombCtrl>();
        // A null body leaves the gas with no Rigidbody2D and no DestroyInvisible; its box grows
        // from Shot's 0.2 to 1.5, and it is reached through Resources by name rather than a field.
        var gas = Shot("GasPrefab", 8, 80, DmgType.BC, null);
        gas.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        gas.AddComponent<GasCtrl>().Gas = gas.AddComponent<SpriteRenderer>();
        Resources.Add("GasPrefab", gas);
        // The claw has no collider or layer set here; only ZombieShot's ZombieProjectileScript
        // refers to it.
        var claw = Engine.Prefab(new GameObject("Claw"));
        claw.AddComponent<SpriteRenderer>();
        claw.AddComponent<ClawScript>();
        // Monster shots use layer 9, which the monsters on layer 7 ignore.
        SlimeShot = Shot("SlimeShot", 9, 50, DmgType.BC, RigidbodyType2D.Dynamic);
        ZombieShot = Shot("ZombieShot", 9, 80, DmgType.Phy, RigidbodyType2D.Dynamic);
        ZombieShot.AddComponent<ZombieProjectileScript>().ZombieClaw = claw;
        // Kinematic, so unlike the dynamic shots neither forces nor gravity move the missile.
        Missile = Shot("MissilePrefab", 9, 60, DmgType.EM, RigidbodyType2D.Kinematic);
        Missile.AddComponent<MissileCtrl>();
        DroneShot = Shot("DroneShot", 9, 40, DmgType.Phy, RigidbodyType2D.Dynamic);
        SelectBtn = Engine.Prefab(new GameObject("SelectBtn"));
        SelectBtn.AddComponent<Button>();
        SelectBtn.AddComponent<MonsterSelectBtnCtrl>();
        DmgText = Engine.Prefab(new GameObject("DamageText"));
        DmgText.AddComponent<TextMeshProUGUI>();
        DmgText.AddComponent<DamageText>();
        AlertMark = Engine.Prefab(new GameObject("AlertMark"));
        AlertMark.AddComponent<SpriteRenderer>();
        AlertMark.AddComponent<Alarmed>();
        var aim = Engine.Prefab(new GameObject("SelectAim"));
        aim.AddComponent<SpriteRenderer>();
        aim.AddComponent<AimeSelect>();
        Resources.Add("SelectAim", aim);
        // Only the info tab stays in a field for Build; the score row and settings panel are
        // reachable only through Resources.
        InfoTab = MonsterTab();
        Resources.Add("ScoreElement", ScoreRow());
        Resources.Add("SettingsPanel", SettingsPanel());
        // Build is handed over, not called here; Host loads the scene named Name right after
        // Register.
        SceneManager.AddScene(Name, Build);
    }

    /// <summary>
    /// Every shot gets tag SkillShot, its layer, a SkillGeneric with damage and type, and a 0.2
    /// trigger box; with a body it also gets gravity scale 0 and DestroyInvisible.
    /// </summary>
    static GameObject Shot(string name, int layer, float dmg, DmgType type, RigidbodyType2D? body)
    {
        var shot = Engine.Prefab(new GameObject(name) { tag = "SkillShot", layer = layer });
        var skill = shot.AddComponent<SkillGeneric>();
        skill.Dmg = dmg;
        skill.DmgType = type;
        Box(shot, 0.2f, 0.2f, true);
        if (body != null)
        {
            Body(shot, body.Value, 0);
            shot.AddComponent<DestroyInvisible>();
        }
        return shot;
    }

    /// <summary>
    /// InfoBtn's click calls MonsterPopupOpenClose on this tab's own MonsterInfoTab; the InfoPopup
    /// starts inactive and holds the eight stat labels.
    /// </summary>
    static GameObject MonsterTab()
    {
        var tab = Engine.Prefab(new GameObject("MonsterInfoTab"));
        var info = tab.AddComponent<MonsterInfoTab>();
        var button = Make("InfoBtn", tab.transform);
        button.AddComponent<Image>();
        button.AddComponent<Button>().onClick.AddPersistentListener(info, nameof(MonsterInfoTab.MonsterPopupOpenClose));
        info.InfoBtn = button.GetComponent<Button>();
        info.HPBar = Make("HPBar", tab.transform).AddComponent<Image>();
        info.MonsterPopup = Make("InfoPopup", tab.transform, false);
        var popup = info.MonsterPopup.transform;
        info.DmgTxt = Label("MonsterDmgTxt", popup);
        info.HPTxt = Label("MonsterHPTxt", popup);
        info.ArmorTxt = Label("MonsterArmorTxt", popup);
        info.EMResTxt = Label("MonsterEMResTxt", popup);
        info.BCResTxt = Label("MonsterBCResTxt", popup);
        info.ArmorPenTxt = Label("MonsterArmorPenTxt", popup);
        info.EMPenTxt = Label("MonsterEMPenTxt", popup);
        info.BCPenTxt = Label("MonsterBCPenTxt", popup);
        // Listed in the same order as MonsterType's members.
        info.MonsterSprite = new[] { new Sprite { name = "Slime" }, new Sprite { name = "Zombie" }, new Sprite { name = "Robot" }, new Sprite { name = "Drone" } };
        return tab;
    }

    static GameObject ScoreRow()
    {
        var row = Engine.Prefab(new GameObject("ScoreElement"));
        var score = row.AddComponent<ScoreElement>();
        score.usernametxt = Label("ScoreUsername", row.transform);
        score.recordtxt = Label("ScoreRecord", row.transform);
        return row;
    }

    /// <summary>
    /// Only TeleportBtn and RecordsBackBtn get listeners here; RecordsBtn, CloseBtn and
    /// SettingsRefreshBtn are handed to ConfigBox without any.
    /// </summary>
    static GameObject SettingsPanel()
    {
        var panel = Engine.Prefab(new GameObject("SettingsPanel"));
        var config = panel.AddComponent<ConfigBox>();
        config.MyRecords = Label("MyRecords", panel.transform);
        config.RecordsBtn = Btn("RecordsBtn", panel.transform);
        config.m_Close_Btn = Btn("CloseBtn", panel.transform);
        Btn("TeleportBtn", panel.transform, (config, nameof(ConfigBox.PlayerTeleport)));
        config.m_Sound_Toggle = Make("SoundToggle", panel.transform).AddComponent<Toggle>();
        config.m_Sound_Slider = Make("SoundSlider", panel.transform).AddComponent<Slider>();
        // Starts at 1, the same value AudioMgr's MasterVolume starts at.
        config.m_Sound_Slider.value = 1;
        config.RecordPanel = Make("RecordPanel", panel.transform);
        config.RefreshBtn = Btn("SettingsRefreshBtn", config.RecordPanel.transform);
        Btn("RecordsBackBtn", config.RecordPanel.transform, (config, nameof(ConfigBox.BackBtnClick)));
        config.GlobalRecordsContent = Make("SettingsRecords", config.RecordPanel.transform).transform;
        return panel;
    }

    static void Build()
    {
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        // At z -10 the camera is in front of the scene's objects at z 0; Screen prints its y.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var cameraCtrl = camera.AddComponent<CameraCtrl>();
        var player = Make("Player");
        player.tag = "Combatant";
        player.layer = 6;
        // The 0.3 box scaled by 3 is 0.9 tall, so its bottom sits at -3.55 - 0.45 = -4.0, exactly
        // on Floor_1's top.
        player.transform.position = new Vector3(-7, -3.55f);
        player.transform.localScale = new Vector3(3, 3, 1);
        // The player is dynamic with gravity 5; the monsters below are kinematic with none.
        Body(player, RigidbodyType2D.Dynamic, 5);
        Box(player, 0.3f, 0.3f, false);
        player.AddComponent<Animator>();
        var ui = Make("UI");
        // 1000 HP, armor and both resistances 10, no penetration; MaxE is set for the player only.
        var stats = Combatant(player, ui, 1000, 10, 0);
        stats.MaxE = 100;
        var projectiles = Make("ProjectileParent");
        var projectileParent = projectiles.AddComponent<ProjectileParent>();
        var playerCtrl = player.AddComponent<PlayerCtrl>();
        playerCtrl.BulletPrefab = Bullet;
        playerCtrl.CBRNPrebab = Bomb;
        playerCtrl.BulletPosition = Make("BulletPosition", player.transform).transform;
        cameraCtrl.PlayerLocation = player.transform;

        // Each floor leaves a gap over the wall where its steps come up; the steps go from a wall to the middle
        // and back, one charged jump apart.
        var tops = new[] { -4f, 29, 57, 85 };
        for (var floor = 0; floor < 4; floor++)
        {
            // Floors span x -10..10, -4..10, -10..5 and -4..10, so floors 2 to 4 each leave a gap
            // at the left, right and left in turn; e.g. Floor_2 at y 29 lacks x -10..-4.
            Ground("Floor_" + (floor + 1), new[] { -10, -4, -10, -4 }[floor], new[] { 10, 10, 5, 10 }[floor], tops[floor]);
        }
        for (var flight = 0; flight < 3; flight++)
        {
            for (var step = 1; step < 5; step++)
            {
                // Odd steps sit at x 0, even ones at x -7, or 7 on the second flight, below that
                // flight's gap. Heights split the rise into fifths: the first flight rises 33,
                // giving tops 2.6, 9.2, 15.8 and 22.4, and its last step, x -10..-4, lies under
                // Floor_2's gap at 29.
                var x = step % 2 == 1 ? 0 : flight == 1 ? 7 : -7;
                Ground("Step", x - 3, x + 3, tops[flight] + (tops[flight + 1] - tops[flight]) * step / 5);
            }
        }
        var doorSpawn = Make("DoorSpawn").AddComponent<DoorSpawn>();
        var gameMgrObject = Make("GameMgr");
        var gameMgr = gameMgrObject.AddComponent<GameMgr>();
        gameMgr.Player = player;
        // At y -10 it sits below Floor_1, whose box reaches down to -5.
        var indicator = Make("MonsterTurnIndicator");
        indicator.transform.position = new Vector3(0, -10);
        indicator.AddComponent<SpriteRenderer>();
        indicator.AddComponent<MonsterTurnIndicator>();
        // Each 1-unit box rests on a floor top (Slime at 29.5 over 29, Zombie and Robot at -3.5
        // over -4), except the Drone, 6 units above Floor_3's 57.
        Monster("Slime", MonsterType.Slime, new Vector3(-3, 29.5f), SlimeShot, 300, ui, projectiles, indicator);
        Monster("Zombie", MonsterType.Zombie, new Vector3(3, -3.5f), ZombieShot, 400, ui, projectiles, indicator);
        Monster("Robot", MonsterType.Robot, new Vector3(-1, -3.5f), Missile, 500, ui, projectiles, indicator);
        Monster("Drone", MonsterType.Drone, new Vector3(7, 63), DroneShot, 200, ui, projectiles, indicator);
        // Trigger boxes 3.5 units to either side of the Zombie's start at x 3.
        foreach (var x in new[] { -0.5f, 6.5f })
        {
            var edge = Make("ZombieEdge");
            edge.layer = 1;
            edge.transform.position = new Vector3(x, -3.5f);
            Box(edge, 1, 1, true);
        }
        var platform = Make("ElectricPlatform");
        platform.transform.position = new Vector3(-3, -3.5f);
        Box(platform, 2, 1, true);
        platform.AddComponent<ElectricuteTrigger>();
        // Starts inactive; its 2×2 trigger at x -1 spans -2..0 and so covers the Robot's start,
        // and on layer 8 it does not collide with the player's layer 6.
        var shock = Make("ElecticuteTrigger", platform.transform, false);
        shock.tag = "SkillShot";
        shock.layer = 8;
        shock.transform.position = new Vector3(-1, -3.5f);
        Box(shock, 2, 2, true);
        var shockSkill = shock.AddComponent<SkillGeneric>();
        shockSkill.Dmg = 150;
        shockSkill.DmgType = DmgType.EM;
        shock.AddComponent<ShockPenApply>();

        var uiMgr = ui.AddComponent<UIMgr>();
        var start = Make("StartPanel", ui.transform);
        var network = Make("NetworkMgr").AddComponent<NetworkMgr>();
        network.InfoTxt = Make("InfoTxt", start.transform).AddComponent<TextMeshProUGUI>();
        // The login page and the success area start active; the register page starts inactive.
        network.InfoTxt.text = "Login To Start";
        network.LoginPage = Make("LoginPage", start.transform);
        network.IDInputField = Field("IDField", network.LoginPage.transform);
        network.PWInputField = Field("PWField", network.LoginPage.transform);
        network.LoginBtn = Btn("LoginBtn", network.LoginPage.transform);
        network.CreateNewBtn = Btn("CreateNewBtn", network.LoginPage.transform);
        network.RegisterPage = Make("RegisterPage", start.transform, false);
        network.emailRegisterField = Field("EmailField", network.RegisterPage.transform);
        network.passwordRegisterField = Field("PasswordField", network.RegisterPage.transform);
        network.passwordRegisterVerifyField = Field("PasswordVerifyField", network.RegisterPage.transform);
        network.usernameRegisterField = Field("UsernameField", network.RegisterPage.transform);
        network.RegisterBtn = Btn("RegisterBtn", network.RegisterPage.transform);
        network.BackBtn = Btn("BackBtn", network.RegisterPage.transform);
        network.loginsuccess = Make("loginsuccess", start.transform);
        network.localUsername = Label("localUsername", network.loginsuccess.transform);
        network.localRecord = Label("localRecord", network.loginsuccess.transform);
        // Of the network buttons only StartBtn gets a listener here, calling GameMgr.StartGame.
        network.StartBtn = Btn("StartBtn", start.transform, (gameMgr, nameof(GameMgr.StartGame)));
        network.RefreshBtn = Btn("RefreshBtn", start.transform);
        network.GlobalRecordsContent = Make("GlobalRecords", start.transform).transform;
        gameMgr.StartPanel = start;

        var buffPanel = Make("BuffPanel", ui.transform, false);
        var buff = buffPanel.AddComponent<BuffCtrl>();
        buff.PlayerStats = stats;
        buff.StartPanel = start;
        buff.ConfirmBtn = Btn("ConfirmBtn", buffPanel.transform);
        var choices = new GameObject[3];
        var toggles = new Toggle[6];
        // Even i makes a new choice before its first toggle, so choice n holds toggles 2n-1 and
        // 2n; e.g. BuffChoice2 holds Buff3 and Buff4.
        for (var i = 0; i < 6; i++)
        {
            if (i % 2 == 0)
            {
                choices[i / 2] = Make("BuffChoice" + (i / 2 + 1), buffPanel.transform);
            }
            toggles[i] = Make("Buff" + (i + 1), choices[i / 2].transform).AddComponent<Toggle>();
            toggles[i].isOn = false;
        }
        (buff.Buff1, buff.Buff2, buff.Buff3, buff.Buff4, buff.Buff5, buff.Buff6) = (toggles[0], toggles[1], toggles[2], toggles[3], toggles[4], toggles[5]);
        var doors = new Transform[3];
        for (var i = 0; i < 3; i++)
        {
            var door = Make("Door_" + (i + 1));
            // Doors stand 0.5 above floors 1 to 3, at (-7, -3.5), (4.5, 29.5) and (-4.5, 57.5),
            // and all share one buff panel and its three choices.
            door.transform.position = new Vector3(new[] { -7, 4.5f, -4.5f }[i], tops[i] + 0.5f);
            Box(door, 1, 2, true);
            var script = door.AddComponent<DoorScript>();
            (script.BuffPanel, script.BuffChoice1, script.BuffChoice2, script.BuffChoice3) = (buffPanel, choices[0], choices[1], choices[2]);
            doors[i] = door.transform;
        }
        // GameMgr and DoorSpawn take the first door as a GameObject; GameMgr takes the other two
        // as Transforms.
        gameMgr.Door1 = doors[0].gameObject;
        (gameMgr.Door2, gameMgr.Door3) = (doors[1], doors[2]);
        doorSpawn.Door1 = doors[0].gameObject;

        var clear = Make("GameClearPanel", ui.transform, false);
        uiMgr.GameClearPanel = clear;
        uiMgr.TimeText = Label("TimeText", clear.transform);
        uiMgr.RecordTxtGameObj = Label("RecordText", clear.transform).gameObject;
        // Listeners are added in the order given, RestartGame before ResetTimer.
        Btn("RestartBtn", clear.transform, (gameMgr, nameof(GameMgr.RestartGame)), (uiMgr, nameof(UIMgr.ResetTimer)));
        Btn("LogOutBtn", clear.transform, (network, nameof(NetworkMgr.LogOut)));
        Btn("ExitBtn", clear.transform, (gameMgr, nameof(GameMgr.ExitGame)));
        var endDoor = Make("EndDoor");
        // The 2×6 trigger at (5, 88) spans y 85..91 and x 4..6, standing on Floor_4's top at 85.
        endDoor.transform.position = new Vector3(5, 88);
        Box(endDoor, 2, 6, true);
        endDoor.AddComponent<EndDoor>().GameClearPanel = clear;

        var died = Make("YouDiedPanel", ui.transform, false);
        uiMgr.YouDiedPanel = died;
        // One panel is shared by UIMgr, PlayerCtrl and GameMgr.
        playerCtrl.PlayerDiedPanel = died;
        gameMgr.PlayerDiedPanel = died;
        Btn("ReviveBtn", died.transform, (gameMgr, nameof(GameMgr.PlayerRevive)), (projectileParent, nameof(ProjectileParent.DestroyProjectiles)));
        Btn("RestartBtn", died.transform, (gameMgr, nameof(GameMgr.RestartGame)), (uiMgr, nameof(UIMgr.ResetTimer)));

        var infoTab = Make("PlayerInfoTab", ui.transform);
        gameMgr.PlayerInfoTab = infoTab;
        var characterTab = infoTab.AddComponent<CharacterInfoTab>();
        // Named InfoPopup like the monster tabs' popups, so Screen's shown list prints the same
        // name for either.
        characterTab.CharacterPopup = Make("InfoPopup", infoTab.transform, false);
        Btn("PlayerInfoBtn", infoTab.transform, (characterTab, nameof(CharacterInfoTab.CharacterInfoPopUpOpenClose)));
        var popup = characterTab.CharacterPopup.transform;
        playerCtrl.PlayerHPBar = Make("PlayerHPBar", infoTab.transform).AddComponent<Image>();
        playerCtrl.PlayerEBar = Make("PlayerEBar", infoTab.transform).AddComponent<Image>();
        playerCtrl.DmgTxt = Label("DmgTxt", popup);
        playerCtrl.HPTxt = Label("HPTxt", popup);
        playerCtrl.ArmorTxt = Label("ArmorTxt", popup);
        playerCtrl.EMResTxt = Label("EMResTxt", popup);
        playerCtrl.BCResTxt = Label("BCResTxt", popup);
        playerCtrl.ArmorPenTxt = Label("ArmorPenTxt", popup);
        playerCtrl.EMPenTxt = Label("EMPenTxt", popup);
        playerCtrl.BCPenTxt = Label("BCPenTxt", popup);

        uiMgr.LeftBtn = Make("LeftBtn", ui.transform).AddComponent<LeftBtn>();
        uiMgr.RightBtn = Make("RightBtn", ui.transform).AddComponent<RightBtn>();
        uiMgr.JumpBtn = Make("JumpBtn", ui.transform).AddComponent<JumpBtn>();
        (gameMgr.LeftBtn, gameMgr.RightBtn, gameMgr.JumpBtn) = (uiMgr.LeftBtn.gameObject, uiMgr.RightBtn.gameObject, uiMgr.JumpBtn.gameObject);
        uiMgr.Jump = Make("JumpFill", ui.transform).AddComponent<Image>();
        uiMgr.Left = Make("LeftFill", ui.transform).AddComponent<Image>();
        uiMgr.Right = Make("RightFill", ui.transform).AddComponent<Image>();
        gameMgr.Skill1Btn = Btn("Skill1Btn", ui.transform, (playerCtrl, nameof(PlayerCtrl.BulletSkill))).gameObject;
        Btn("Skill2Btn", ui.transform, (playerCtrl, nameof(PlayerCtrl.CBRNSkill)));
        Btn("Skill3Btn", ui.transform, (playerCtrl, nameof(PlayerCtrl.ShockSkill)));
        // SettingsBtn only calls TimeManipulate; PauseBtn also calls UIMgr.PanelOpened.
        uiMgr.SettingsBtn = Btn("SettingsBtn", ui.transform, (gameMgr, nameof(GameMgr.TimeManipulate)));
        Btn("PauseBtn", ui.transform, (gameMgr, nameof(GameMgr.TimeManipulate)), (uiMgr, nameof(UIMgr.PanelOpened)));
        uiMgr.TimerText = Label("TimerText", ui.transform);
        uiMgr.UsernameTxt = Label("UsernameTxt", ui.transform);

        var turn = Make("TurnIndicator", ui.transform);
        turn.transform.position = new Vector3(-6, 4);
        var turnIndicator = turn.AddComponent<TurnIndicator>();
        turnIndicator.Camera = camera.transform;
        turnIndicator.TurnImage = turn.AddComponent<Image>();
        // Screen reads monster tabs from this object's children, so it must keep the name
        // MonsterList.
        var list = Make("MonsterList", ui.transform);
        var scroll = list.AddComponent<MonsterScrollView>();
        scroll.monsterInfoTabPrefab = InfoTab.GetComponent<MonsterInfoTab>();
        scroll.monsterGridLayout = list.AddComponent<GridLayoutGroup>();

        var dropdowns = Make("DropdownSample");
        var sample = dropdowns.AddComponent<DropdownSample>();
        // DropdownSample's fields are private, so Serialize sets them by name.
        Serialize(sample, "text", Make("DropdownText", dropdowns.transform).AddComponent<TextMeshProUGUI>());
        Serialize(sample, "dropdownWithoutPlaceholder", Make("DropdownWithoutPlaceholder", dropdowns.transform).AddComponent<TMP_Dropdown>());
        var withPlaceholder = Make("DropdownWithPlaceholder", dropdowns.transform).AddComponent<TMP_Dropdown>();
        withPlaceholder.value = -1;
        Serialize(sample, "dropdownWithPlaceholder", withPlaceholder);
        Btn("DropdownBtn", dropdowns.transform, (sample, nameof(DropdownSample.OnButtonClick)));
    }

    /// <summary>
    /// One value fills armor and both resistances, another all three penetrations: monsters get 5
    /// and 5, the player 10 and 0.
    /// </summary>
    static CombatantGeneric Combatant(GameObject owner, GameObject ui, int hp, int armor, int pen)
    {
        var combatant = owner.AddComponent<CombatantGeneric>();
        combatant.MaxHP = hp;
        (combatant.Armor, combatant.EMRes, combatant.BCRes) = (armor, armor, armor);
        (combatant.ArmorPen, combatant.EMPen, combatant.BCPen) = (pen, pen, pen);
        combatant.DmgText = DmgText.GetComponent<TextMeshProUGUI>();
        combatant.UI = ui;
        combatant.Alarmed = AlertMark;
        return combatant;
    }

    /// <summary>
    /// Monsters are tagged Combatant on layer 7, kinematic with no gravity and a 1×1 trigger; the
    /// type is written to both CombatantGeneric and MonsterCtrl.
    /// </summary>
    static void Monster(string name, MonsterType type, Vector3 position, GameObject shot, int hp, GameObject ui, GameObject projectiles, GameObject indicator)
    {
        var monster = Make(name);
        monster.tag = "Combatant";
        monster.layer = 7;
        monster.transform.position = position;
        Body(monster, RigidbodyType2D.Kinematic, 0);
        Box(monster, 1, 1, true);
        monster.AddComponent<Animator>();
        Combatant(monster, ui, hp, 5, 5).MonsterType = type;
        var ctrl = monster.AddComponent<MonsterCtrl>();
        ctrl.MonsterType = type;
        ctrl.projectilePrefab = shot;
        ctrl.shootForce = 5;
        ctrl.shootInterval = 2;
        ctrl.TurnBasedWaitTime = 1;
        ctrl.ProjectileParent = projectiles.transform;
        ctrl.Canvas = ui;
        ctrl.MonsterSelectBtnPrefab = SelectBtn.GetComponent<Button>();
        ctrl.MonsterTurnIndicator = indicator;
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var made = new GameObject(name);
        // A null parent leaves the object at the root; an object asked to be inactive is
        // deactivated right after creation.
        made.transform.SetParent(parent);
        made.SetActive(active);
        return made;
    }

    /// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
    static void Serialize(object owner, string field, object value) =>
        owner.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(owner, value);

    static Text Label(string name, Transform parent) => Make(name, parent).AddComponent<Text>();

    static InputField Field(string name, Transform parent) => Make(name, parent).AddComponent<InputField>();

    /// <summary>
    /// Each (target, method) pair becomes a persistent onClick listener, added in array order.
    /// </summary>
    static Button Btn(string name, Transform parent, params (UnityEngine.Object target, string method)[] calls)
    {
        var button = Make(name, parent).AddComponent<Button>();
        foreach (var (target, method) in calls)
        {
            button.onClick.AddPersistentListener(target, method);
        }
        return button;
    }

    static void Ground(string name, float left, float right, float top)
    {
        // The box's top edge lies at top: Ground(-10, 10, -4) centres a 20×1 box at (0, -4.5),
        // spanning y -5..-4.
        var ground = Make(name);
        ground.transform.position = new Vector3((left + right) / 2, top - 0.5f);
        Box(ground, right - left, 1, false);
    }

    static void Body(GameObject owner, RigidbodyType2D type, float gravity)
    {
        var body = owner.AddComponent<Rigidbody2D>();
        body.bodyType = type;
        body.gravityScale = gravity;
    }

    static void Box(GameObject owner, float width, float height, bool trigger)
    {
        var box = owner.AddComponent<BoxCollider2D>();
        // The size is in local units, so a scaled object's collider scales with it, as with the
        // player.
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }
}
