/*
 * Reads commands from standard input until it ends or Engine.Quit is set, echoing each one before
 * its output. Do splits a line, skips lines starting with #, and runs Command inside Engine.Run
 * with any exception sent to Debug.LogException. For wait it then steps Engine.Frame the given
 * number of times and returns Screen's report in place of the command's output. Command maps
 * click, hold, release, set and key onto buttons, UI components and Input, with Find and Set
 * locating targets by object name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: loads the scene, turns typed commands into clicks, input and frames, and
/// prints the screen after each wait.
/// </summary>
public class Host
{
    public Host()
    {
        Engine.Run(() =>
        {
            // Register returns at once when its prefabs already exist, so a second Host does not
            // add the scene or the resources again.
            Scene.Register();
            Engine.Load(Scene.Name);
        });
    }

    public static void Main()
    {
        var host = new Host();
        string line;
        // Engine.Quit is checked before reading, so no line is consumed after the game quits.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Do(line));
        }
        Console.WriteLine(Engine.Quit ? "Application.Quit: the game has ended." : "End of input.");
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public string Do(string line)
    {
        // At most three parts: the third keeps the rest of the line, spaces included, so "set
        // NameField a b" sets "a b"; an empty line gives [""], which Command ignores.
        var words = line.Trim().Split(' ', 3);
        if (words[0].StartsWith("#"))
        {
            return "";
        }
        var output = "";
        try
        {
            // A failing command, such as "key Horizontal x", is logged and leaves the output
            // empty; a wait line is still stepped below.
            Engine.Run(() => output = Command(words, line));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (words[0] == "wait")
        {
            // Quitting mid-wait stops the stepping; a count of 0 runs no frame but still prints
            // the screen.
            for (var i = int.Parse(words[1]); i > 0 && !Engine.Quit; i--)
            {
                Engine.Frame();
            }
            output = Screen();
        }
        return output;
    }

    static string Command(string[] words, string line)
    {
        switch (words[0])
        {
            case "click":
            case "hold":
            case "release":
                // click presses, lifts and fires onClick; hold only presses; release only lifts,
                // so hold followed by release never fires the onClick listeners.
                var button = Find(words);
                if (button == null)
                {
                    // E.g. "click OkBtn Player" gives "no button OkBtn near Player on screen".
                    return $"no button {string.Join(" near ", words.Skip(1))} on screen\n";
                }
                if (words[0] != "release")
                {
                    button.OnPointerDown(new PointerEventData());
                }
                if (words[0] != "hold")
                {
                    button.OnPointerUp(new PointerEventData());
                }
                if (words[0] == "click")
                {
                    button.onClick.Invoke();
                }
                break;
            case "set":
                // With no value "" is passed: a field is cleared, a toggle goes off, and a slider
                // or dropdown parse throws, which Do logs.
                return Set(words[1], words.Length > 2 ? words[2] : "");
            case "key" when words[1] == "Jump":
                Input.SetButton("Jump", words[2] == "down");
                break;
            case "key":
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
            case "":
                break;
            default:
                return $"unknown command: {line}\n";
        }
        return "";
    }

    static string Set(string name, string value)
    {
        var owner = GameObject.Find(name);
        // Components are tried in this order and the first one found is set; an unknown name
        // leaves owner null and falls through to the message.
        if (owner?.GetComponent<InputField>() is InputField field)
        {
            field.text = value;
        }
        else if (owner?.GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.isOn = value == "on";
        }
        else if (owner?.GetComponent<Slider>() is Slider slider)
        {
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else if (owner?.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            dropdown.value = int.Parse(value);
        }
        else
        {
            return $"nothing to set named {name} on screen\n";
        }
        return "";
    }

    /// <summary>The button named by the second word; with a third, the one of them nearest the object of that name.</summary>
    static Button Find(string[] words)
    {
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == words[1]);
        if (words.Length < 3)
        {
            return buttons.FirstOrDefault();
        }
        var near = GameObject.Find(words[2])?.transform.position;
        // A missing reference object yields no button even when named buttons exist; otherwise the
        // one at the smallest 3D distance wins.
        return near == null ? null : buttons.OrderBy(b => Vector3.Distance(b.transform.position, near.Value)).FirstOrDefault();
    }

    /// <summary>The screen: mode, timer, player, monsters, open panels, texts and the sounds since the last print.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        screen.AppendLine($"--- frame {Engine.FrameCount}, mode {GameMgr.GameMode}, time scale {Time.timeScale}, timer {UIMgr.Timer:0.00}, player turn {PlayerCtrl.PlayerTurn}, camera y {Camera.main.transform.position.y}");
        foreach (var combatant in UnityEngine.Object.FindObjectsOfType<CombatantGeneric>())
        {
            var kind = combatant.name == "Player" ? "Player" : combatant.MonsterType.ToString();
            screen.AppendLine($"{kind} at {(Vector2)combatant.transform.position} HP {combatant.CurHP}/{combatant.MaxHP}");
        }
        // Needs an object named MonsterList; its children without a MonsterInfoTab are skipped.
        var tabs = GameObject.Find("MonsterList").transform.Cast<Transform>().Select(c => c.GetComponent<MonsterInfoTab>()).Where(t => t != null).Select(t => $"{t.InfoBtn.GetComponent<Image>().sprite?.name} {t.MonsterCurHP}/{t.MonsterMaxHP}");
        screen.AppendLine("monster tabs: " + string.Join(", ", tabs));
        var open = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.name)
            .Where(n => n.EndsWith("Panel") || n.EndsWith("Page") || n.StartsWith("BuffChoice") || n == "InfoPopup" || n == "Door_1");
        screen.AppendLine("shown: " + string.Join(", ", open));
        // Empty texts are dropped and newlines written as a backslash and n, so each section stays
        // on one line.
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => (t.name, t.text))
            .Concat(UnityEngine.Object.FindObjectsOfType<TMP_Text>().Select(t => (t.name, t.text)))
            .Where(t => t.text != "").Select(t => $"{t.name}: {t.text.Replace("\n", "\\n")}");
        screen.AppendLine("texts: " + string.Join(" | ", texts));
        if (AudioSource.Played.Count > 0)
        {
            screen.AppendLine("sounds: " + string.Join(", ", AudioSource.Played));
            // Cleared after printing, so each sound appears in one report only.
            AudioSource.Played.Clear();
        }
        return screen.ToString();
    }
}
