// One test per thing the game offers, each run through the Player's scenes as a player would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    [Fact]
    public void LogoFadesThenLoadsSelect()
    {
        using var p = new Play(null);
        p.Do("scene Logo", "wait 0.8");
        var logo = Play.Find("LogoManager").GetComponent<LogoManager>();
        Assert.Equal(1f, logo.MainBackGround.color.a);
        p.Do("wait 0.3");
        // At 1.1 s the fade is under way but the Logo scene is still loaded. The next 0.1 s,
        // ending near 1.2 s, must report the load of Select in Do's returned text.
        Assert.InRange(logo.MainBackGround.color.a, 0.2f, 0.9f);
        Assert.Equal("Logo", Engine.CurrentScene);
        Assert.Contains("scene Select", p.Do("wait 0.1"));
    }

    [Fact]
    public void HelpPagesAndLeavesAtEitherEnd()
    {
        using var p = new Play(null);
        // Next from the first page shows help2, and Back returns to help1. Back on the first page
        // leaves for Select, and three Nexts from a fresh Help leave past the last page the same
        // way.
        p.Do("scene Help", "press Next");
        Assert.Contains("help page help2", p.Do("show"));
        Assert.Contains("help page help1", p.Do("press Back", "show"));
        Assert.Contains("scene Select", p.Do("press Back"));
        Assert.Contains("scene Select", p.Do("scene Help", "press Next", "press Next", "press Next"));
    }

    [Fact]
    public void RaidLoadsPartyBossButtonsFramesAndBriefing()
    {
        // Stage 3 in hard mode. The 26 s wait leaves room for the whole briefing chat to be
        // written before the checks.
        using var p = new Play(3, hard: true);
        p.Do("scene Raid", "wait 26");
        var heroes = Play.Heroes;
        Assert.Equal("Aria Brom Cyra Dane Eske Fenn Gale Iven Juno Hana", string.Join(" ", heroes.Select(h => h.stats.name)));
        for (int i = 0; i < heroes.Length; i++)
        {
            // The heroes stand on an ellipse around (-2.65, -13.5) with radii 1.5 and 1.2,
            // starting at 45° and stepping 36° per hero, so ten of them close the circle. For
            // example, hero 0 at 45° sits near (-1.59, -12.65).
            float a = (45f + 36f * i) * Mathf.Deg2Rad;
            Play.Near(new Vector2(-2.65f + 1.5f * Mathf.Cos(a), -13.5f + 1.2f * Mathf.Sin(a)), heroes[i].transform.position);
        }
        // Stage 3 in hard mode: the DarknessTree with 3000 more health and 5 more levels than its prefab.
        var prefab = Play.Find("BossObject").GetComponent<BossObject>().boss[3].GetComponent<Boss>();
        Assert.Equal(BossName.DarknessTree, Play.Boss.bossNum);
        Assert.Equal(prefab.stats.hp + 3000, Play.Boss.GetMaxHP());
        Assert.Equal(prefab.stats.level + 5, Play.Boss.stats.level);
        // Skill names are sorted, so the check does not depend on the order of the buttons in
        // SkillContent.
        var skills = Play.Find("SkillContent").GetComponentsInChildren<RaidSkillBtn>().Select(b => b.skillName).OrderBy(n => n);
        Assert.Equal("Barrier Celestial Detection Horn PainRelief TimeDistortion Uplift", string.Join(" ", skills));
        // Frames are numbered from 1 in the order of Play.Heroes. Zip pairs frame i+1 with
        // heroes[i], so each class icon must carry its own hero's job colour.
        var icons = Enumerable.Range(1, 10).Select(n => Play.FrameIcon(n, "Class")).ToList();
        Assert.Equal("def def melee melee melee magic magic heal heal range", string.Join(" ", icons.Select(i => i.sprite.name)));
        Assert.All(icons.Zip(heroes), x => Assert.Equal(x.Second.stats.jobColor, x.First.color));

        string[] briefing = { "did you know how to do it?", "if you dont know, read the basics..", "we have to clear it in time.", "i'll trust your controls.", "Any questions?" };
        string[] questions = { "im pro!! let's get started fast!!", "ok lets do it!!", "when do we use our big skill?" };
        // The first five chat lines are Aria's briefing. The sixth is a question from someone
        // other than Aria, and the seventh is her reply.
        var chat = Play.Chat(p.Text);
        Assert.Equal(briefing.Select(b => "Aria : " + b), chat.Take(5));
        var asked = chat[5].Split(" : ");
        Assert.NotEqual("Aria", asked[0]);
        string[] replies = { $"hey {asked[0]}, if u die, \"no gold\"", "lets get it.", "actually, idk..:D  it is free." };
        // The reply is chosen by the question's index. For example, "ok lets do it!!" is index 1
        // and gets "lets get it.", and the first reply names the asker.
        Assert.Equal("Aria : " + replies[Array.IndexOf(questions, asked[1])], chat[6]);
    }

    [Fact]
    public void StartPansZoomsShowsUiAndSpreadsTheParty()
    {
        using var p = new Play();
        p.Do("scene Raid", "wait 1");
        // Time is read before Start is pressed. The boss's overlapStartTime must equal that exact
        // value.
        float started = Time.time;
        p.Do("press Start", "wait 1");
        var cam = Camera.main;
        // One second into the start, the camera is still panning, the UI canvas is hidden, the
        // Start object is gone and the chat box has moved.
        Assert.InRange(cam.transform.position.y, -8.5f, -6.5f);
        Assert.False(Play.Find("UICanvas").GetComponent<Canvas>().enabled);
        Assert.Null(Play.Find("Start"));
        Assert.Equal(new Vector3(457, 243, 0), Play.Find("ChatBackground").transform.localPosition);
        Assert.Equal(started, Play.Boss.skills.overlapStartTime);
        Assert.All(Play.Heroes, h => Assert.Equal("move", h.stats.state));
        p.Do("wait 3");
        // Four seconds after Start, the pan has ended at the camera's resting place and size, and
        // the canvas shows again.
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
        Assert.Equal(5.625f, cam.orthographicSize);
        Assert.True(Play.Find("UICanvas").GetComponent<Canvas>().enabled);
        p.Do("wait 4");
        // Tanks beside the boss, swords, casters and the ranged row below it (Spread with 1.6).
        Play.Near(new Vector2(-3.65f, 2f), Play.Hero("Aria").transform.position);
        Play.Near(new Vector2(-1.65f, 2f), Play.Hero("Brom").transform.position);
        Play.Near(new Vector2(-2.65f, 1f), Play.Hero("Dane").transform.position);
        Play.Near(new Vector2(-5.05f, -0.78f), Play.Hero("Fenn").transform.position);
        Play.Near(new Vector2(-3.45f, -0.98f), Play.Hero("Gale").transform.position);
        Play.Near(new Vector2(-1.85f, -1.02f), Play.Hero("Iven").transform.position);
        Play.Near(new Vector2(-0.25f, -0.9f), Play.Hero("Juno").transform.position);
        Play.Near(new Vector2(-2.65f, -2.3f), Play.Hero("Hana").transform.position);
    }

    [Fact]
    public void SelectAndMoveHeroes()
    {
        using var p = new Play();
        p.Fight();
        var frame = Play.Find("ClickFrame").GetComponent<ClickFrame>();
        var fenn = Play.Hero("Fenn");
        // Clicking a hero in the field turns the click frame on and binds it to that hero's
        // GameObject.
        p.Do(Play.Click(fenn.transform.position));
        Assert.True(frame.isOn);
        Assert.Same(fenn.gameObject, frame.pos);
        // A ground click sets the selected hero walking. It is still moving 0.3 s later and is
        // idle, exactly on the clicked point, by 1.8 s.
        p.Do("click -7 -1.5", "wait 0.3");
        Assert.Equal("move", fenn.stats.state);
        p.Do("wait 1.5");
        Assert.Equal("idle", fenn.stats.state);
        Assert.Equal(new Vector3(-7f, -1.5f, 0), fenn.transform.position);

        // A frame selects; a click on the boss stops the hero at the boss's edge.
        var dane = Play.Hero("Dane");
        // Frames follow party order (Aria, Brom, Cyra, Dane, …), so Frame 4 is Dane and Frame 7 is
        // Gale.
        p.Do("press Frame 4");
        Assert.True(Play.Find("RaidFrame").GetComponent<RaidFrame>().selectImage.enabled);
        p.Do(Play.Click(Play.Boss.transform.position), "wait 1");
        // A hero sent to the boss halts one unit from its centre, checked to two decimals.
        Assert.Equal(1f, Vector2.Distance(dane.transform.position, Play.Boss.transform.position), 2);

        // A click past the right edge cancels; clicking the selected hero again lets go.
        var gale = Play.Hero("Gale");
        var galeAt = gale.transform.position;
        p.Do("press Frame 7", "click 5 0", "wait 1");
        Assert.False(frame.isOn);
        Assert.Equal(galeAt, gale.transform.position);
        // The second click on Gale releases her, so the ground click that follows moves nobody.
        p.Do(Play.Click(gale.transform.position), Play.Click(gale.transform.position), "click -6 0", "wait 1");
        Assert.False(frame.isOn);
        Assert.Equal(galeAt, gale.transform.position);
        // Chosen in the field, let go by its own frame (7).
        p.Do(Play.Click(gale.transform.position), "press Frame 7", "click -6 0", "wait 1");
        Assert.False(frame.isOn);
        Assert.Equal(galeAt, gale.transform.position);
        // A click on another hero walks the selected one up to it, 0.2 of the way short.
        var iven = Play.Hero("Iven").transform.position;
        p.Do(Play.Click(galeAt), Play.Click(iven), "wait 1");
        // Gale stops 80% of the way to Iven. For example, if Iven is 5 units off, she ends 1 unit
        // short of him.
        Play.Near(iven - (iven - galeAt) * 0.2f, gale.transform.position);
    }

    [Fact]
    public void FormationsAggroAndTarget()
    {
        using var p = new Play();
        p.Fight();
        // 8M spreads the rows wider than the start (1.6): ranged 3 spacings below the boss, casters
        // 2.2 below, half a spacing off centre, rising 5% of their distance out per slot.
        p.Do("press 8M", "wait 3");
        var boss = (Vector2)Play.Boss.transform.position;
        // Hana, in the ranged row, sits 3 spacings below the boss, so her drop divided by 3
        // recovers the spacing 8M uses.
        float val = (boss.y - Play.Hero("Hana").transform.position.y) / 3f;
        Assert.True(val > 1.6f);
        Play.Near(new Vector2(boss.x, boss.y - 3 * val), Play.Hero("Hana").transform.position);
        // Fenn is 1.5 spacings left and two slots out, and Juno 1.5 right and one slot out. With a
        // spacing of 2, Fenn would sit 4.4 below the boss, less 2 × 3 × 0.05 = 0.3.
        Play.Near(new Vector2(boss.x - 1.5f * val, boss.y - 2.2f * val + 2 * 1.5f * val * 0.05f), Play.Hero("Fenn").transform.position);
        Play.Near(new Vector2(boss.x + 1.5f * val, boss.y - 2.2f * val + 1.5f * val * 0.05f), Play.Hero("Juno").transform.position);
        p.Do("press Lump", "wait 4");
        Play.Near(new Vector2(-3.95f, 0.3f), Play.Hero("Fenn").transform.position);
        Play.Near(new Vector2(-3.35f, -0.4f), Play.Hero("Hana").transform.position);
        // After Lump, the boss's aggro point is exactly Aria's position, so Aria holds aggro.
        Assert.Equal(Play.Hero("Aria").transform.position, (Vector3)Play.Boss.GetAgroPosition());
        p.Do("press Tank");
        Assert.True(Play.Hero("Brom").stats.haveAgro);
        Assert.False(Play.Hero("Aria").stats.haveAgro);
        Assert.Equal(Play.Hero("Brom").transform.position, (Vector3)Play.Boss.GetAgroPosition());
        // With the first tank dead, Tank keeps aggro on the living one.
        Play.Kill(Play.Hero("Aria"));
        // Tank moves aggro from one tank to the other. Here Aria is dead, so the press must leave
        // it on Brom rather than hand it back to her.
        p.Do("press Tank");
        Assert.False(Play.Hero("Aria").stats.haveAgro);
        Assert.True(Play.Hero("Brom").stats.haveAgro);
        var target = Play.Find("Target").GetComponent<Image>();
        // Each press of Target flips isTargetBoss and swaps the icon between two sprites.
        p.Do("press Target");
        Assert.True(Play.Gm.isTargetBoss);
        Assert.Equal("servantAgro", target.sprite.name);
        p.Do("press Target");
        Assert.False(Play.Gm.isTargetBoss);
        Assert.Equal("bossAgro", target.sprite.name);
    }

    /// <summary>
    /// Ten job divisions, one per hero, in party order.
    /// </summary>
    public const string MixedParty = "Survivor,Judgement,Battle,Anger,Poison,Assassination,Mental,Fire,Medical,Jinny";

    [Theory]
    [InlineData(Play.Sample)]
    [InlineData(MixedParty)]
    public void HeroesFightByJob(string party)
    {
        // A party holding '=' is already a saved-prefs text (Play.Sample holds "Gold=5000").
        // Otherwise the job list is turned into prefs by Play.Party.
        using var p = new Play(prefs: party.Contains('=') ? party : Play.Party(party.Split(',')));
        p.Fight();
        var heroes = Play.Heroes;
        var hurt = heroes.First(h => h.stats.damageType == "sword");
        float bossHp = Play.Boss.stats.hp;
        // The first sword hero is hurt by 200 and its hp noted, so the later check can prove
        // someone healed it.
        Play.Hurt(hurt, 200);
        float wounded = hurt.stats.hp;
        var damage = heroes.ToDictionary(h => h, h => h.stats.damage);
        p.Do("wait 8");
        Assert.True(Play.Boss.stats.hp < bossHp - 1000);
        var priests = new[] { "Holy", "Jinny", "Medical" };
        // The three priest jobs are exempt from the damage check, but every other job must have
        // dealt damage within 8 s.
        Assert.All(heroes.Where(h => !priests.Contains(h.stats.jobDivision)), h => Assert.True(h.GetCumulativeDamage() > 0, h.stats.jobDivision + " dealt nothing"));
        Assert.True(hurt.stats.hp > wounded, "nobody healed the wounded " + hurt.stats.jobDivision);
        // Battle's casts and Mental's stacks raise their damage.
        Assert.All(heroes.Where(h => h.stats.jobDivision == "Battle" || h.stats.jobDivision == "Mental"),
            h => Assert.True(h.stats.damage > damage[h], h.stats.jobDivision + " did not grow"));
    }

    [Fact]
    public void BossPhasesByHealthWithChatLines()
    {
        using var p = new Play();
        p.Fight();
        var boss = Play.Boss;
        // Passing hp − 0.65 × max leaves the boss at 65% of its maximum. For example, 10000 max
        // and 10000 hp leaves 6500, which brings phase 1.
        boss.Demaged(boss.stats.hp - boss.GetMaxHP() * 0.65f);
        p.Do("wait 3.6");
        Assert.Equal(1, boss.phase);
        Assert.Equal(2.1f, boss.stats.attSpeed);
        Assert.Contains("Aria : the slime is faster!!", Play.Chat(p.Text));
        // The same trick drops it to 30%, which brings phase 2.
        boss.Demaged(boss.stats.hp - boss.GetMaxHP() * 0.3f);
        p.Do("wait 3.6");
        Assert.Equal(2, boss.phase);
        Assert.Equal(17f, boss.skills.overlapSpeed);
        Assert.Contains("Aria : just a little more!!", Play.Chat(p.Text));
        // The enrage bar runs down over the boss's widespreadTime (240 s) from the start.
        Assert.Equal(1f - (Time.time - 1f / 60) / 240f, Play.Find("WidespreadBar").GetComponent<Image>().fillAmount, 2);
    }

    [Fact]
    public void ServantsSpawnHitAndDieWithTheBoss()
    {
        // Stage 9. After 16 s of fight, exactly two servants are up, and both have hit someone 4 s
        // later.
        using var p = new Play(9);
        p.Fight();
        p.Do("wait 16");
        var servants = Play.Servants;
        Assert.Equal(2, servants.Length);
        p.Do("wait 4");
        Assert.All(servants, s => Assert.True(s.GetCumulativeDamage() > 0));
        // A soldier's death hurts the king by its dieToAttackBossDamage, once, though a second hit
        // lands before it goes.
        var king = Play.Boss;
        float kingHp = king.stats.hp;
        // Both hits land in the same frame, before the servant is removed. The king must still
        // lose dieToAttackBossDamage only once.
        servants[0].Demaged(1e6f);
        servants[0].Demaged(1e6f);
        Assert.Equal(kingHp - servants[0].skills.dieToAttackBossDamage, king.stats.hp);
        king.Demaged(1e6f);
        // One frame after the king dies, every servant is dead and none is left in the scene.
        p.Do("wait 0.1");
        Assert.All(servants, s => Assert.True(s.GetIsDead()));
        Assert.Empty(Play.Servants);
    }

    /// <summary>
    /// Ten jobs for the heroes named H0 to H9, in the order h[] reads them below.
    /// </summary>
    public const string SkillParty = "Poison,Mental,Medical,Jinny,Holy,Battle,Assassination,Fighter,Sniper,Ice";

    [Fact]
    public void RaidSkillsAndTheirCooldowns()
    {
        using var p = new Play(prefs: Play.Party(SkillParty.Split(',')));
        p.Fight();
        var h = Enumerable.Range(0, 10).Select(i => Play.Hero("H" + i)).ToArray();
        // PainRelief on a clicked hero, Invincibility on a frame, IntensiveCare on a clicked hero.
        p.Do("press PainRelief", Play.Click(h[1].transform.position));
        Assert.Equal(0.6f, h[1].buffdebuff.painRelief);
        // Right after use, the button shows its 30 s countdown and cannot be pressed.
        Assert.Equal("30", Play.Label("PainRelief"));
        Assert.False(Play.Button("PainRelief").interactable);
        // Frames count from 1 in Play.Heroes order, so the frame number is the hero's index plus
        // one.
        int frame = Array.IndexOf(Play.Heroes, h[2]) + 1;
        p.Do("press Invincibility", "press Frame " + frame);
        Assert.Equal(1f, h[2].buffdebuff.Invincibility);
        Play.Hurt(h[3], 150);
        p.Do("press IntensiveCare", Play.Click(h[3].transform.position));
        Assert.Equal(h[3].GetMaxHp(), h[3].stats.hp);
        // Barrier where the player clicks; it shields those standing in it.
        p.Do("press Barrier", Play.Click(h[1].transform.position), "wait 0.1");
        // The barrier is placed where the click landed, and h[1] standing there gets its 0.4
        // barrier.
        Play.Near(h[1].transform.position, Play.Find("BarrierField(Clone)").transform.position);
        Assert.Equal(0.4f, h[1].buffdebuff.barrier);
        // The rest act at once.
        float maxHp = h[0].GetMaxHp();
        p.Do("press Celestial", "press Horn", "press SmokeShell", "press Uplift", "press Detection", "press TimeDistortion", "wait 0.1");
        // Celestial raises max hp by 25%. For example, 1000 becomes 1250, checked to two decimals.
        Assert.Equal(maxHp * 1.25f, h[0].GetMaxHp(), 2);
        Assert.All(h, x => Assert.Equal(0.3f, x.buffdebuff.smokeShell));
        Assert.All(h, x => Assert.Equal(0.5f, x.buffdebuff.detection));
        Assert.All(h, x => Assert.Equal(0.7f, x.buffdebuff.timeDistortion));
        Assert.NotNull(Play.Find("CelestialField(Clone)"));
        Play.Near(h[7].transform.position, Play.Find("UpliftEffect(Clone)").transform.position);
        // A second Horn is refused while its first use is cooling down.
        Assert.Contains("button Horn is not ready", p.Do("press Horn"));
        // The countdown runs, and the button comes back when it ends.
        p.Do("wait 10");
        // About 10.1 s after the press the label reads "19". About 30.6 s after, it shows the
        // skill's name again and the button is live.
        Assert.Equal("19", Play.Label("PainRelief"));
        p.Do("wait 20.5");
        Assert.Equal("PainRelief", Play.Label("PainRelief"));
        Assert.True(Play.Button("PainRelief").interactable);
        // A wiped job's button hides.
        Play.Kill(h[8]);
        // With h[8] dead, the Detection button is hidden, so pressing it reports no such button.
        Assert.Contains("no button Detection here", p.Do("press Detection"));
    }

    [Fact]
    public void HeroDeathIsCountedAndSaidWithIcons()
    {
        using var p = new Play();
        p.Fight();
        var aria = Play.Hero("Aria");
        // Frame 1 is Aria. PainRelief shows the "pain" icon both on her frame and above her.
        p.Do("press PainRelief", "press Frame 1", "wait 0.1");
        Assert.Equal("pain", Play.FrameIcon(1, "Buff").sprite.name);
        Assert.True(Play.FrameIcon(1, "Buff").enabled);
        var heroIcon = aria.transform.Find("BuffIcon").GetComponentInChildren<Image>();
        Assert.True(heroIcon.enabled);
        Assert.Equal("pain", heroIcon.sprite.name);
        p.Do("wait 16");
        // The slime's stacking debuff lands on its target: the frame and the hero show the count.
        Assert.Equal(1, aria.buffdebuff.overlapCount);
        Assert.True(Play.FrameIcon(1, "Debuff").enabled);
        Assert.Equal("x1", Play.FrameIcon(1, "Debuff").GetComponentInChildren<Text>().text);
        Assert.Equal("x1", aria.transform.Find("DebuffIcon").GetComponentInChildren<Text>().text);

        var gale = Play.Hero("Gale");
        Play.Kill(gale);
        Assert.Equal(0, gale.stats.hp);
        // Kill drops Gale to 0 hp and raises the party's death count to 1.
        Assert.Equal(1, Play.Gm.deadCount);
        p.Do("wait 4");
        string[] lines = { "im so sorry..", "it is a bug.. really!!", "Ah!! Because of the mouse!!", "WTF?", "i will get some chicken." };
        // Within 4 s, exactly one of Gale's five death lines appears in the chat, and her animator
        // is set to "die".
        Assert.Single(Play.Chat(p.Text), l => lines.Select(x => "Gale : " + x).Contains(l));
        Assert.True(gale.GetAnimator().GetBool("die"));
        // Fire's family still has Ice, so their button stays.
        Assert.True(Play.Button("TimeDistortion").gameObject.activeInHierarchy);
    }

    [Fact]
    public void KonTailShootsPoisonAtTheBoss()
    {
        // Stage 13 has the tails. A click on the left tail at (-6.5, 0.5) fires a poison shot
        // worth 500.
        using var p = new Play(13);
        p.Fight();
        var boss = Play.Boss;
        var tail = Play.Find("TailLeft");
        float bossHp = boss.stats.hp, dealt = Play.Heroes.Sum(h => h.GetCumulativeDamage());
        p.Do("click -6.5 0.5");
        Assert.Equal("x 2", tail.GetComponentInChildren<Text>().text);
        var shot = Engine.Objects.Select(o => o.GetComponent<Projectile>()).Single(s => s != null && s.KONMode);
        Assert.Equal(500f, shot.damage);
        p.Do("wait 1.5");
        Assert.False(shot);
        // Whatever the party dealt in those 1.5 s is taken out, so the check is that the shot cost
        // the boss exactly its 500, to whole units.
        float partyDealt = Play.Heroes.Sum(h => h.GetCumulativeDamage()) - dealt;
        Assert.Equal(bossHp - partyDealt - 500f, boss.stats.hp, 0);
        // The second and third clicks use the tail up, and the tail object is gone.
        p.Do("click -6.5 0.5", "click -6.5 0.5", "wait 0.1");
        Assert.Null(Play.Find("TailLeft"));
        // Three clicks spent the tail: a fourth shoots nothing.
        p.Do("click -6.5 0.5");
        // The two shots from the second and third clicks, fired 0.1 s earlier, are still flying. A
        // fourth click adds none, so the count stays 2.
        Assert.Equal(2, Engine.Objects.Count(o => o.GetComponent<Projectile>() is Projectile s && s.KONMode));
    }

    [Fact]
    public void PauseResumeAndGiveUp()
    {
        using var p = new Play();
        p.Fight();
        Assert.Contains("window Stop: paused", p.Do("press Stop", "show"));
        // With timeScale 0, each frame adds 0 to Time.time, so 2 s of waiting changes neither time
        // nor the boss's hp.
        Assert.Equal(0f, Time.timeScale);
        float now = Time.time, bossHp = Play.Boss.stats.hp;
        p.Do("wait 2");
        Assert.Equal(now, Time.time);
        Assert.Equal(bossHp, Play.Boss.stats.hp);
        p.Do("press Cancel");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Play.Find("StopWindow"));
        // GiveUp leaves for Select and must also put timeScale back to 1.
        Assert.Contains("scene Select", p.Do("press Stop", "press GiveUp"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("OK", "scene Select")]
    [InlineData("Retry", "scene Raid")]
    [InlineData("Exit", "application quit")]
    public void WinShowsGoldSavesLevelsAndLeaves(string button, string then)
    {
        // Stage 2, starting with 1200 gold instead of the sample's 5000.
        using var p = new Play(2, prefs: Play.Sample.Replace("Gold=5000", "Gold=1200"));
        p.Fight();
        var levels = Play.Heroes.ToDictionary(h => h.stats.name, h => h.stats.itemLV);
        Play.Boss.Demaged(1e6f);
        // The result line reads "result: " followed by cells split by " | ". The first cell starts
        // with the gold won, which must be 30 to 39.
        var result = p.Do("wait 2.1").Split('\n').Single(l => l.StartsWith("result: "));
        var cells = result.Substring(8).Split(" | ");
        int won = int.Parse(cells[0].Split(' ')[0]);
        Assert.InRange(won, 30, 39);
        var saved = p.Saved();
        // Gold saved is the old 1200 plus the gold won, e.g. 35 won saves "1235". ClearStage moves
        // to "3", the stage after this one.
        Assert.Equal((1200 + won).ToString(), saved["Gold"]);
        Assert.Equal("3", saved["ClearStage"]);
        // Each row: name, "->", level before, level after; the record keeps the level after.
        for (int i = 0; i < 10; i++)
        {
            // Row i spans cells 1 + 4i to 4 + 4i. Row 0 is cells 1 to 4: name, "->", the old level
            // with "LV", then the new level. Field 2 of the hero's saved record must equal that
            // new level.
            var row = cells.Skip(1 + 4 * i).Take(4).ToArray();
            Assert.Equal(levels[row[0]] + "LV", row[2]);
            Assert.Equal(row[3], saved[row[0]].Split(',')[2]);
        }
        var after = p.Do("press " + button);
        Assert.Contains(then, after);
        Assert.DoesNotContain("result:", after);
        if (button == "Retry")
            Assert.All(Play.Heroes, h => Assert.Equal(int.Parse(saved[h.stats.name].Split(',')[2]), h.stats.itemLV));
    }

    [Theory]
    [InlineData(ShowResult.Finished)]
    [InlineData(ShowResult.Skipped)]
    public void RewardedAdRedrawsThePassives(ShowResult result)
    {
        using var p = new Play(null);
        var before = p.Saved();
        // The ad result is forced for this test and put back to Finished in finally, even if the
        // presses throw, so later tests get the usual result.
        Advertisement.ResultForTests = result;
        try { p.Do("scene Select", "press Ad"); }
        finally { Advertisement.ResultForTests = ShowResult.Finished; }
        var after = p.Saved();
        var keys = before["SelectedEmployes"].Split(',');
        if (result != ShowResult.Finished)
        {
            // A skipped ad must leave every selected hero's record untouched.
            Assert.All(keys, k => Assert.Equal(before[k], after[k]));
            return;
        }
        string[] names = { "Execute", "Vanguard", "Deadly Dexterity", "Gifted Speed", "Vampire", "A light foot", "Clarity", "Underweight", "Expert", "Hardskin", "Warrior", "Speach Skill", "Stab Wound" };
        Assert.Contains(keys, k => before[k] != after[k]);
        foreach (var k in keys)
        {
            string[] b = before[k].Split(','), a = after[k].Split(',');
            // A finished ad keeps the first three fields of each record. It redraws field 3 as one
            // of the listed passives, field 4 as a level from 1 to 3, and changes at least one
            // record.
            Assert.Equal(b.Take(3), a.Take(3));
            Assert.Contains(a[3], names);
            Assert.InRange(int.Parse(a[4]), 1, 3);
        }
    }

    [Fact]
    public void SmallViews()
    {
        using var p = new Play(null);
        p.Do("scene Select");
        var banner = Play.Find("Banner").GetComponent<Image>();
        // Each 0.27 s wait shows the next banner, so four waits show banners 1, 2 and 3, then wrap
        // back to 1.
        var shown = Enumerable.Range(0, 4).Select(_ => { p.Do("wait 0.27"); return banner.sprite.name; });
        Assert.Equal("banner1 banner2 banner3 banner1", string.Join(" ", shown));

        p.Do("scene Raid", "press Start", "wait 2");
        var clouds = Play.Find("Clouds").transform;
        // The clouds move up 0.05 units a second and wrap at 1. At 2 s, for example, y is 0.1,
        // checked to four places.
        Assert.Equal(Mathf.Repeat(Time.time * 0.05f, 1f), clouds.position.y, 4);
        // PixelSnap snaps only while the camera renders: a walking hero keeps its exact position.
        var fenn = Play.Hero("Fenn");
        var at = fenn.transform.position;
        p.Do("wait 0.016");
        var step = fenn.transform.position - at;
        // One short wait must move Fenn by one frame of walking at 2.5 units a second, unsnapped,
        // checked to four places.
        Assert.Equal(2.5f / 60, step.magnitude, 4);
        p.Do("wait 6", "press Frame 6");
        // Frame 6 is Fenn, so the click frame jumps to his exact position.
        Assert.Equal(fenn.transform.position, Play.Find("ClickFrame").transform.position);
        // A hero's back effect mirrors its animator's "cast".
        var back = fenn.transform.Find("BackEffect").GetComponent<Animator>();
        p.Do("wait 0.1");
        // The loop waits up to 600 short steps for Fenn to start a cast. The back effect must
        // match his "cast" flag one step later.
        for (int i = 0; i < 600 && !fenn.GetAnimator().GetBool("cast"); i++) p.Do("wait 0.016");
        Assert.True(fenn.GetAnimator().GetBool("cast"));
        p.Do("wait 0.016");
        Assert.Equal(fenn.GetAnimator().GetBool("cast"), back.GetBool("cast"));
    }
}
