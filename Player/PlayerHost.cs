// The console host: turns typed commands into the player's clicks and presses, drives the frame
// loop, and prints what a player would see (scene loads, chat lines, the screen on `show`).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one run of the game for the console. The constructor sets up the engine and subscribes to
/// its events. Execute is then called once for each input line. Every command that acts on the game
/// advances the engine through Frames, and Frames calls Report after each step, so chat lines and
/// the result window print in the frame where they appear.
/// </summary>
public class PlayerHost
{
    /// <summary>
    /// Every printed line goes to this writer, including lines printed from the engine event
    /// handlers set up in the constructor.
    /// </summary>
    readonly TextWriter output;
    /// <summary>
    /// Holds the chat box objects already printed in the current scene. It is keyed by object, not
    /// by text, so two boxes with the same words both print. It is cleared on each scene load.
    /// </summary>
    readonly HashSet<GameObject> printedChat = new HashSet<GameObject>();
    /// <summary>
    /// Holds the error texts already printed. It is never cleared, so the same error message prints
    /// only once in the whole run, even across scene loads.
    /// </summary>
    readonly HashSet<string> printedErrors = new HashSet<string>();
    /// <summary>
    /// Set once the GameOver window's text has been printed. It is reset on each scene load, so a
    /// retried raid reports its result again.
    /// </summary>
    bool resultShown;

    public PlayerHost(TextWriter output, string prefsPath, int? stage, bool hard)
    {
        this.output = output;
        Engine.Reset();
        Engine.PrefsPath = prefsPath;
        // The stage is written only when --stage was given; otherwise Global.stage keeps the value
        // it already has.
        if (stage.HasValue) Global.stage = stage.Value;
        Global.isHardMode = hard;
        Scenes.Register();
        // On each scene load, clears the chat record and the result flag, then prints the scene
        // name.
        Engine.SceneLoaded += name => { printedChat.Clear(); resultShown = false; output.WriteLine("scene " + name); };
        // Only logs flagged as errors are printed. HashSet.Add returns false for a text already
        // seen, so a repeated error stays silent.
        Engine.Logged += (text, error) => { if (error && printedErrors.Add(text)) output.WriteLine("error: " + text); };
        // The engine asks this before a load.
        Engine.CanLoad = CanLoad;
        // The Select screen that would read the saved gold is not in the game's files.
        Global.gold = PlayerPrefs.GetInt("Gold", 5000);
    }

    // Runs one command line; false once the player quits or the game ends itself.
    public bool Execute(string line)
    {
        // Words are split on single spaces with empty entries dropped, so "click  3   4" gives
        // three words. Tabs are not treated as separators.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # run no frames and keep the loop going.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            // A missing argument throws IndexOutOfRangeException and a non-numeric one throws
            // FormatException. Both are caught below and printed as a bad command.
            switch (words[0])
            {
                case "scene": LoadScene(words[1]); break;
                case "press": Press(words[1], words.Length > 2 ? words[2] : null); break;
                case "click": Engine.Click(new Vector2(Number(words[1]), Number(words[2]))); Frames(1); break;
                // Converts seconds into whole fixed steps, rounding up. Subtracting 1e-4 stops
                // float noise from adding a step. With a step of 0.02, "wait 1" divides to about
                // 50.00001, which still rounds up to 50 instead of 51.
                case "wait": Frames((int)Math.Ceiling(Number(words[1]) / Engine.FixedStep - 1e-4)); break;
                case "show": Show(); break;
                // Returns at once, without the quit-request check below.
                case "quit": return false;
                default: output.WriteLine("unknown command: " + line.Trim()); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            output.WriteLine("bad command: " + line.Trim());
        }
        // Catches a quit the game asked for during this command's frames, such as from an Exit
        // button. Returning false ends the read loop in Program.Main.
        if (Engine.QuitRequested) output.WriteLine("application quit");
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same under any locale. Bad text throws
    /// FormatException, which Execute reports.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// When Engine.LoadScene returns false, no frame is stepped.
    /// </summary>
    void LoadScene(string name)
    {
        // The loaded scene shows its first frame before the player can act.
        if (Engine.LoadScene(name)) Frames(1);
    }

    // Every way into the raid (scene Raid, Select's Raid button, Retry) takes the party check.
    bool CanLoad(string scene)
    {
        // Only the scene named "Raid" is checked. Any other name gets a null problem and may load.
        string problem = scene == "Raid" ? PartyProblem() : null;
        if (problem != null) output.WriteLine("no party: " + problem);
        return problem == null;
    }

    // The raid reads ten saved heroes, "name,job,level,passive,rank" each, listed in SelectedEmployes.
    static string PartyProblem()
    {
        // An empty string splits into one element, so an empty list fails the ten-key count.
        string[] keys = PlayerPrefs.GetString("SelectedEmployes").Split(',');
        if (keys.Length < 10) return $"SelectedEmployes in {Engine.PrefsPath} must list ten hero keys";
        // Only the first ten keys are checked, and extra keys are ignored. A record such as
        // "n,Ice,12,p,3" passes: it has five fields, and the third (12) and fifth (3) parse as
        // integers.
        foreach (var key in keys.Take(10))
        {
            string[] f = PlayerPrefs.GetString(key).Split(',');
            if (f.Length < 5 || !int.TryParse(f[2], out _) || !int.TryParse(f[4], out _))
                return $"hero '{key}' needs a record name,job,level,passive,rank";
        }
        return null;
    }

    /// <summary>
    /// Stops early once the game requests quit, so no frame runs after that. Report follows every
    /// single step.
    /// </summary>
    void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++)
        {
            Engine.Step();
            Report();
        }
    }

    // Prints each new chat line, and the result window once it opens.
    void Report()
    {
        // Uses the first Chat component found among the engine's objects. Boxes that test false
        // are skipped.
        var chat = Engine.Objects.Select(o => o.GetComponent<Chat>()).FirstOrDefault(c => c != null);
        if (chat != null && chat.GetChat() != null)
            foreach (var box in chat.GetChat())
                if (box && printedChat.Add(box)) output.WriteLine("chat: " + box.GetComponent<Text>().text);
        var result = Engine.Find("GameOver");
        // Prints once per scene, and only after the window holds some non-button text. This keeps
        // an empty window from being reported as a blank result.
        if (result != null && result.GetComponent<GameOverManager>() && !resultShown && WindowText(result) != "")
        {
            resultShown = true;
            output.WriteLine("result: " + WindowText(result));
        }
    }

    /// <summary>
    /// "Frame" takes a 1-based member number. Any other name finds the first active object that has
    /// a Button and is named either the name or the name plus "(Clone)". The target must then pass
    /// three checks in this order: present and active, not hidden, interactable.
    /// </summary>
    void Press(string name, string arg)
    {
        GameObject target;
        if (name == "Frame")
        {
            var frames = Engine.Objects.Select(o => o.GetComponent<RaidFrame>()).FirstOrDefault(r => r != null);
            // "press Frame 1" selects frames[0]. A number outside 1 to the frame count leaves
            // target null.
            int n = int.Parse(arg);
            target = frames != null && n >= 1 && n <= frames.frames.Length ? frames.frames[n - 1].gameObject : null;
        }
        else
            target = Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Button>() && (o.name == name || o.name == name + "(Clone)"));
        if (target == null || !target.activeInHierarchy) { output.WriteLine($"no button {name} here"); return; }
        if (!Visible(target)) { output.WriteLine($"button {name} is hidden"); return; }
        var button = target.GetComponent<Button>();
        if (!button.interactable) { output.WriteLine($"button {name} is not ready"); return; }
        // Skill buttons built by Scenes.SkillButton have no onClick listener, so they are reached
        // through RaidSkillBtn.Click.
        var skill = target.GetComponent<RaidSkillBtn>();
        try
        {
            if (skill) skill.Click();
            else button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // As the engine's event system does, a failing handler is logged and play goes on.
            Debug.LogError($"{e.GetType().Name} in the {name} button: {e.Message}");
        }
        // One frame runs after the press even when the handler threw, so its effects are visible
        // before the next command.
        Frames(1);
    }

    /// <summary>
    /// Walks from the object up to the root. A disabled Canvas anywhere on that path hides the
    /// object. An object with no Canvas above it counts as visible.
    /// </summary>
    static bool Visible(GameObject g)
    {
        for (var t = g.transform; t != null; t = t.parent)
        {
            var canvas = t.gameObject.GetComponent<Canvas>();
            if (canvas && !canvas.enabled) return false;
        }
        return true;
    }

    /// <summary>
    /// World x and y, each with two decimals.
    /// </summary>
    static string Pos(Transform t) => $"({t.position.x.ToString("F2", CultureInfo.InvariantCulture)}, {t.position.y.ToString("F2", CultureInfo.InvariantCulture)})";
    /// <summary>
    /// Prints up to two decimals with trailing zeros dropped: 2 gives "2", 1.5 gives "1.5", 1.256
    /// gives "1.26".
    /// </summary>
    static string N(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>
    /// Joins the non-empty texts with " | ". Button labels are skipped because their parent has a
    /// Button. Returns "" when nothing is left, which Report reads as "not filled yet".
    /// </summary>
    static string WindowText(GameObject window) =>
        string.Join(" | ", window.GetComponentsInChildren<Text>().Where(t => t.text != "" && !t.transform.parent.GetComponent<Button>()).Select(t => t.text));

    /// <summary>
    /// Each section prints only if its object exists. "boss: gone" prints only when the party is
    /// there but no object is tagged Boss.
    /// </summary>
    void Show()
    {
        output.WriteLine($"== {Engine.CurrentScene}  time {N(Time.time)}s  timeScale {N(Time.timeScale)}");
        var logo = Engine.Objects.Select(o => o.GetComponent<LogoManager>()).FirstOrDefault(l => l != null);
        if (logo) output.WriteLine("logo alpha " + N(logo.MainBackGround.color.a));
        var help = Engine.Objects.Select(o => o.GetComponent<HelpManager>()).FirstOrDefault(h => h != null);
        if (help) output.WriteLine("help page " + help.MainBackGround.sprite?.name);

        // The party root carries the GongDae tag that Scenes.BuildRaid gives it, and the heroes
        // are found among its children.
        var party = GameObject.FindGameObjectWithTag("GongDae");
        if (party)
        {
            output.WriteLine("party:");
            foreach (var c in party.GetComponentsInChildren<Charactor>())
                output.WriteLine($"  {c.stats.name,-10} {c.stats.job,-13} {c.stats.damageType,-5} hp {N(c.stats.hp)}/{N(c.GetMaxHp())}  {c.stats.state,-4} {Pos(c.transform)}{Buffs(c)}");
        }
        var bossObject = GameObject.FindGameObjectWithTag("Boss");
        if (bossObject)
        {
            var boss = bossObject.GetComponent<Boss>();
            output.WriteLine($"boss: {boss.bossNum}  hp {N(boss.stats.hp)}/{N(boss.GetMaxHP())}  phase {boss.phase}  cast {N(boss.castBar.fillAmount)}  {Pos(boss.transform)}");
        }
        else if (party) output.WriteLine("boss: gone");
        var servantRoot = GameObject.FindGameObjectWithTag("Servant");
        if (servantRoot)
            foreach (var s in servantRoot.GetComponentsInChildren<Servant>())
                output.WriteLine($"servant: {s.name.Replace("(Clone)", "")}  hp {N(s.stats.hp)}/{N(s.GetMaxHP())}  {Pos(s.transform)}");
        // Uses the same activity and visibility tests as Press. Names are listed with "(Clone)"
        // removed, which Press accepts as well.
        var buttons = Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Button>() && Visible(o)).ToList();
        if (buttons.Count > 0)
            output.WriteLine("buttons: " + string.Join("  ", buttons.Select(b =>
                $"{b.name.Replace("(Clone)", "")}[{b.GetComponentInChildren<Text>()?.text}]{(b.GetComponent<Button>().interactable ? "" : " (not ready)")}")));
        var result = Engine.Find("GameOver");
        if (result && result.GetComponent<GameOverManager>()) output.WriteLine("window GameOver: " + WindowText(result));
        var stop = Engine.Find("StopWindow");
        if (stop) output.WriteLine("window Stop: paused");
    }

    /// <summary>
    /// Lists each buff that is away from its neutral value: nonzero for most, not 1 for
    /// timeDistortion (heroes start at 1), and above zero for the overlap count. Returns "" when
    /// none apply.
    /// </summary>
    static string Buffs(Charactor c)
    {
        var b = c.buffdebuff;
        var on = new List<string>();
        if (b.Invincibility != 0) on.Add("invincible");
        if (b.painRelief != 0) on.Add("painRelief");
        if (b.barrier != 0) on.Add("barrier");
        if (b.smokeShell != 0) on.Add("smokeShell");
        if (b.detection != 0) on.Add("detection");
        if (b.timeDistortion != 1) on.Add("timeDistortion");
        if (b.overlapCount > 0) on.Add("overlap x" + b.overlapCount);
        return on.Count > 0 ? "  [" + string.Join(", ", on) + "]" : "";
    }
}
