using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the host's scene for each test, with the scripts' statics as a new run of the
/// program leaves them, and a new account name.
/// </summary>
public class Play
{
    public readonly Host Host;
    public readonly string User = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);

    public Play()
    {
        NetworkMgr.LocalUsername = null;
        NetworkMgr.LocalRecord = null;
        UIMgr.Record = null;
        GameMgr.isRestart = false;
        GameMgr.PlayerAttacked = false;
        GameMgr.MonsterAttacked = false;
        PlayerCtrl.JumpIntensity = 500;
        AudioMgr.CombatantCry = false;
        Engine.Quit = false;
        Time.time = 0;
        Input.SetAxis("Horizontal", 0);
        Input.SetButton("Jump", false);
        Host = new Host();
        AudioSource.Played.Clear();
        FirstScreen = Do("wait 1");
    }

    public string FirstScreen { get; }

    public string Email => User + "@mail.com";

    public string Do(params string[] lines) => string.Concat(lines.Select(Host.Do));

    public void Register(string password = "secret1", string verify = "secret1", string user = null) =>
        Do("click CreateNewBtn", $"set EmailField {Email}", $"set PasswordField {password}", $"set PasswordVerifyField {verify}",
            $"set UsernameField {user ?? User}", "click RegisterBtn", "wait 4");

    public void LogIn(string email = null, string password = "secret1") =>
        Do($"set IDField {email ?? Email}", $"set PWField {password}", "click LoginBtn", "wait 3");

    /// <summary>Registers, logs in, starts and takes door 1's buff with nothing ticked: action mode.</summary>
    public Play Run()
    {
        Register();
        LogIn();
        Do("click StartBtn", "wait 2", "click ConfirmBtn", "wait 1");
        return this;
    }

    /// <summary>Walks to the wall on the given side, then makes fully charged jumps away from it and back.</summary>
    public void Climb(int side, int jumps)
    {
        Do($"key Horizontal {side}", "wait 40", "key Horizontal 0");
        for (var jump = 0; jump < jumps; jump++)
        {
            side = -side;
            Do($"key Horizontal {side}", "key Jump down", "wait 100", "key Jump up", "wait 1", "key Horizontal 0", "wait 60");
        }
    }

    public static GameObject Get(string name) => GameObject.Find(name);

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static string Text(string name) => Get(name).GetComponent<Text>()?.text ?? Get<TMP_Text>(name).text;

    public static CombatantGeneric Player => Get<CombatantGeneric>("Player");

    public static void Place(string name, float x, float y) => Get(name).transform.position = new Vector3(x, y);

    /// <summary>Removes the named monsters from the scene.</summary>
    public static void Remove(params string[] monsters)
    {
        foreach (var monster in monsters)
        {
            UnityEngine.Object.DestroyImmediate(Get(monster));
        }
    }
}
