// Shared helpers: each test plays through the Player's own host and scenes (Player/PlayerHost.cs,
// Player/Scenes.cs) with a PlayerPrefs file of its own, typing commands as a player does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    // The ten heroes of Player/sample-party.txt.
    public const string Sample = @"SelectedEmployes=Aria,Brom,Cyra,Dane,Eske,Fenn,Gale,Hana,Iven,Juno
Aria=Aria,Defencer,42,Hardskin,2
Brom=Brom,Judgement,40,Warrior,1
Cyra=Cyra,Battle,41,Expert,2
Dane=Dane,Fighter,39,Gifted Speed,1
Eske=Eske,Poison,40,Deadly Dexterity,3
Fenn=Fenn,Ice,42,Clarity,2
Gale=Gale,Fire,38,Stab Wound,1
Hana=Hana,Sniper,41,Vanguard,2
Iven=Iven,Holy,43,Speach Skill,3
Juno=Juno,Jinny,40,A light foot,1
Gold=5000
";

    // A party of heroes named H0..H9 with the given saved jobs, each "job" or "job:passive:rank".
    public static string Party(params string[] heroes)
    {
        var lines = new List<string> { "SelectedEmployes=" + string.Join(",", heroes.Select((_, i) => "H" + i)) };
        for (int i = 0; i < heroes.Length; i++)
        {
            var f = (heroes[i] + "::").Split(':');
            lines.Add($"H{i}=H{i},{f[0]},{40 + i},{(f[1] == "" ? "None" : f[1])},{(f[2] == "" ? "1" : f[2])}");
        }
        return string.Join("\n", lines) + "\nGold=5000\n";
    }

    readonly StringWriter output = new StringWriter();
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "raid-test-" + Guid.NewGuid().ToString("N") + ".txt");
    public readonly PlayerHost Host;

    public Play(int? stage = 0, bool hard = false, string prefs = Sample, int seed = 7)
    {
        File.WriteAllText(Prefs, prefs);
        Host = new PlayerHost(output, Prefs, stage, hard);
        UnityEngine.Random.InitState(seed);
    }

    // Runs command lines as a player types them; returns what they printed.
    public string Do(params string[] lines)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var line in lines) Host.Execute(line);
        return output.ToString().Substring(start);
    }

    public string Text => output.ToString();

    // The raid after Start, once the camera pan has ended and the party stands in formation.
    public Play Fight()
    {
        Do("scene Raid", "press Start", "wait 8");
        return this;
    }

    // The saved PlayerPrefs, as the file holds them.
    public Dictionary<string, string> Saved() => File.ReadAllLines(Prefs).Select(l => l.Split('=', 2)).ToDictionary(f => f[0], f => f[1]);

    // Printed chat lines, with each continuation box joined back to its line.
    public static List<string> Chat(string text) =>
        Regex.Matches(text.Replace("\nchat:    ", ""), "^chat: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

    public static Charactor[] Heroes => GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
    public static Charactor Hero(string name) => Heroes.Single(c => c.stats.name == name);
    public static Boss Boss => GameObject.FindGameObjectWithTag("Boss")?.GetComponent<Boss>();
    public static GameManager Gm => GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    public static Chat ChatLog => Engine.Objects.Select(o => o.GetComponent<Chat>()).First(c => c != null);
    public static Servant[] Servants => GameObject.FindGameObjectWithTag("Servant").GetComponentsInChildren<Servant>();
    public static GameObject Find(string name) => Engine.Find(name);
    public static Button Button(string name) => Engine.Objects.First(o => o.name == name || o.name == name + "(Clone)").GetComponent<Button>();
    public static string Label(string button) => Button(button).GetComponentInChildren<Text>().text;
    // An icon image of raid frame n (1..10): "Class", "Buff" or "Debuff".
    public static Image FrameIcon(int n, string icon) =>
        Find("RaidFrame").GetComponent<RaidFrame>().frames[n - 1].transform.Find("Icons").Find(icon).GetComponent<Image>();

    public static string Click(Vector3 p) => FormattableString.Invariant($"click {p.x} {p.y}");

    // Hits until the hero dies (a hit may miss by evasion).
    public static void Kill(Charactor c)
    {
        for (int i = 0; i < 100 && c.stats.state != "die"; i++) c.Demaged(1e6f);
        Assert.Equal("die", c.stats.state);
    }

    // Hits until the hit lands (a hit may miss by evasion).
    public static void Hurt(Charactor c, float deal)
    {
        float hp = c.stats.hp;
        for (int i = 0; i < 100 && c.stats.hp == hp; i++) c.Demaged(deal);
    }

    public static void Near(Vector2 expected, Vector3 actual, float within = 0.01f) =>
        Assert.True(Vector2.Distance(expected, actual) <= within, $"expected {expected}, was {(Vector2)actual}");

    public void Dispose() => File.Delete(Prefs);
}
