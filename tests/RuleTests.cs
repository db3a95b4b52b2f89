// The rules the game rests on, related cases grouped, each reached through the Player's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    // Damage a hero takes from a hit of 100 under each buff and debuff.
    [Theory]
    [InlineData("Fenn", "none", 100)]
    [InlineData("Fenn", "painRelief", 40)]
    [InlineData("Fenn", "painRelief ended", 100)]
    [InlineData("Fenn", "invincible", 0)]
    [InlineData("Fenn", "invincible ended", 100)]
    [InlineData("Fenn", "barrier", 60)]
    [InlineData("Fenn", "smokeShell", 70)]
    [InlineData("Fenn", "detection", 0)]
    [InlineData("Fenn", "3 stacks", 160)]
    [InlineData("Fenn", "2 stacks and painRelief", 56)]
    [InlineData("Fenn", "dead", 0)]
    public void DamageTakenWithEachBuffAndStacks(string name, string buffs, float taken)
    {
        // Each case builds its own Play with a fresh PlayerPrefs file and seed 7, so buffs set on
        // one hero never carry over between rows.
        using var p = new Play();
        p.Do("scene Raid");
        var hero = Play.Hero(name);
        var b = hero.buffdebuff;
        // Evasion is zeroed so the single hit below always lands; otherwise a miss would read as
        // zero damage taken.
        hero.stats.evasionRate = 0;
        // Timed buffs are measured against Time.time, so a start of now counts as active and a
        // start of now - 15 with a duration of 14 has already run out by one second.
        float now = Time.time;
        switch (buffs)
        {
            case "painRelief": b.painRelief = 0.6f; b.painRelief_startTime = now; b.painRelief_duration = 14; break;
            case "painRelief ended": b.painRelief = 0.6f; b.painRelief_startTime = now - 15; b.painRelief_duration = 14; break;
            case "invincible": b.Invincibility = 1; b.Invincibility_startTime = now; b.Invincibility_duration = 8; break;
            case "invincible ended": b.Invincibility = 1; b.Invincibility_startTime = now - 9; b.Invincibility_duration = 8; break;
            case "barrier": b.barrier = 0.4f; break;
            case "smokeShell": b.smokeShell = 0.3f; break;
            case "detection": b.detection = 1f; break;
            // The expected values fit 20% added per stack rather than multiplied: three stacks
            // give 100 × 1.6 = 160, and two stacks under painRelief give 100 × 1.4 × 0.4 = 56.
            case "3 stacks": for (int i = 0; i < 3; i++) hero.Debuff(new OverlapDebuff { overlapDamage = 1.2f, overlapTime = 10 }); break;
            case "2 stacks and painRelief":
                for (int i = 0; i < 2; i++) hero.Debuff(new OverlapDebuff { overlapDamage = 1.2f, overlapTime = 10 });
                b.painRelief = 0.6f; b.painRelief_startTime = now; b.painRelief_duration = 14; break;
            // A dead hero takes nothing from a later hit, so the row expects 0.
            case "dead": Play.Kill(hero); break;
        }
        float hp = hero.stats.hp;
        hero.Demaged(100);
        // The hp lost is compared to three decimal places to absorb float rounding from the
        // multipliers.
        Assert.Equal(taken, hp - hero.stats.hp, 3);
    }

    [Fact]
    public void StacksEndAfterTheLastOnesTime()
    {
        using var p = new Play();
        p.Do("scene Raid");
        var hero = Play.Hero("Fenn");
        // The first stack runs from 0 to 2 seconds and the second from 1.5 to 3.5, so a count of 2
        // at 3.0 seconds shows the first stack did not end on its own timer.
        hero.Debuff(new OverlapDebuff { overlapDamage = 1.2f, overlapTime = 2 });
        p.Do("wait 1.5");
        hero.Debuff(new OverlapDebuff { overlapDamage = 1.2f, overlapTime = 2 });
        p.Do("wait 1.5");
        Assert.Equal(2, hero.buffdebuff.overlapCount);
        p.Do("wait 0.6");
        // By 3.6 seconds, past the second stack's end at 3.5, both stacks are gone together.
        Assert.Equal(0, hero.buffdebuff.overlapCount);
    }

    [Fact]
    public void HealsStopAtMaxAndSkipTheDead()
    {
        using var p = new Play();
        p.Do("scene Raid");
        var fenn = Play.Hero("Fenn");
        float max = fenn.GetMaxHp();
        fenn.Demaged(100);
        fenn.Healed(30);
        // 100 damage followed by a 30 heal leaves max - 70.
        Assert.Equal(max - 100 + 30, fenn.stats.hp, 3);
        fenn.Healed(1e6f);
        Assert.Equal(max, fenn.stats.hp);
        // Healing through SendMessage goes through the same cap as a direct Healed call.
        fenn.SendMessage("Healed", 50f);
        Assert.Equal(max, fenn.stats.hp);
        // With hp at max, MaxHpUp(max - 80) leaves hp at exactly max - 80.
        fenn.MaxHpUp(max - 80);
        Assert.Equal(max - 80, fenn.stats.hp);
        Play.Kill(fenn);
        fenn.Healed(100);
        // A dead hero stays at 0 hp whatever it is healed.
        Assert.Equal(0, fenn.stats.hp);
    }

    // Passives scale their stat by rank: HPup and MovSpeed 10% a rank, Defence 0.05 a rank.
    [Fact]
    public void PassivesScaleByRank()
    {
        // Party gives hero Hi level 40 + i, so the ten rows here are H0 to H9 in the order
        // written.
        using var p = new Play(prefs: Play.Party("Defencer", "Defencer:Warrior:1", "Defencer:Warrior:3", "Defencer:Hardskin:3",
            "Battle", "Battle:A light foot:2", "Ice", "Ice:Underweight:3", "Ice:Execute:3", "Ice:Speach Skill:3"));
        p.Do("scene Raid");
        var h = Enumerable.Range(0, 10).Select(i => Play.Hero("H" + i)).ToArray();
        // From a 900 base for a Defencer, Warrior adds 10% a rank (990 at rank 1, 1170 at rank 3),
        // while Hardskin leaves max hp at 900.
        Assert.Equal(new[] { 900f, 990f, 1170f, 900f }, h.Take(4).Select(x => x.GetMaxHp()));
        // A Battle base speed of 2 rises 20% at A light foot rank 2, giving 2.4; values are
        // rounded to four places first.
        Assert.Equal(new[] { 2f, 2.4f }, new[] { h[4].stats.moveSpeed, h[5].stats.moveSpeed }.Select(v => MathF.Round(v, 4)));
        foreach (var x in h) x.stats.evasionRate = 0;
        float Taken(Charactor c) { float hp = c.stats.hp; c.Demaged(100); return MathF.Round(hp - c.stats.hp, 3); }
        // A Defencer takes 70 of 100, and Hardskin rank 3 adds 0.15 defence, giving 55; two Ice
        // heroes take the full 100, so Execute does not change damage taken.
        Assert.Equal(new[] { 70f, 55f, 100f, 100f }, new[] { Taken(h[0]), Taken(h[3]), Taken(h[6]), Taken(h[8]) });
        // Underweight raises the evasion chance by 0.05 a rank: 0 + 0.15.
        int missed = Enumerable.Range(0, 400).Count(_ => { float hp = h[7].stats.hp; h[7].Demaged(0.1f); return h[7].stats.hp == hp; });
        // At a 0.15 evasion chance, 400 tiny hits average 60 misses; the 35 to 85 range leaves
        // room for random spread.
        Assert.InRange(missed, 35, 85);
        // Speach Skill fills a cast bar 10% a rank faster.
        p.Do("press Start", "wait 8");
        float Fill(Charactor c)
        {
            // Frames are stepped until the hero is mid-cast with the bar between 0 and 0.9, so the
            // single 0.016-second step that follows is measured inside one cast; after 900 frames
            // the loop gives up.
            for (int i = 0; i < 900 && !(c.GetAnimator().GetBool("cast") && c.castBar.fillAmount > 0 && c.castBar.fillAmount < 0.9f); i++) p.Do("wait 0.016");
            float before = c.castBar.fillAmount;
            p.Do("wait 0.016");
            return c.castBar.fillAmount - before;
        }
        // Speach Skill rank 3 should fill the bar 30% faster than a plain Ice hero, to four
        // decimal places.
        Assert.Equal(Fill(h[6]) * 1.3f, Fill(h[9]), 4);
    }

    // Every saved job name spawns its hero with the saved level and passive, ordered tank, sword, cast, range.
    [Theory]
    [InlineData("Sniper:Execute:1,Defencer:Vanguard:2,Judgement:Deadly Dexterity:3,Survivor:Gifted Speed:1,Battle:Vampire:2,Anger:A light foot:3,Fighter:Clarity:1,Poison:Underweight:2,Assassination:Expert:3,Ice:Hardskin:1")]
    [InlineData("Mental:Warrior:2,Fire:Speach Skill:3,Jinny:Stab Wound:1,Holy:Unknown:2,Medical:None:3,Sniper:Warrior:1,Poison:Expert:1,Survivor:Hardskin:2,Defencer:Clarity:3,Fighter:Execute:1")]
    public void SavedRecordsSpawnTheirJobs(string party)
    {
        // Maps each saved job to the jobDivision name it spawns with and to its role, used to sort
        // tanks (0) before sword (1), cast (2) and range (3).
        var division = new Dictionary<string, (string job, int role)>
        {
            ["Defencer"] = ("Defencer", 0), ["Judgement"] = ("Judgment", 0), ["Survivor"] = ("Survival", 0),
            ["Battle"] = ("Battle", 1), ["Anger"] = ("Anger", 1), ["Fighter"] = ("Fight", 1), ["Poison"] = ("Poison", 1), ["Assassination"] = ("Assassination", 1),
            ["Ice"] = ("Ice", 2), ["Mental"] = ("Mental", 2), ["Fire"] = ("Fire", 2), ["Jinny"] = ("Jinny", 2), ["Holy"] = ("Holy", 2), ["Medical"] = ("Medical", 2),
            ["Sniper"] = ("Sniping", 3),
        };
        var passive = new Dictionary<string, RandomSkill>
        {
            ["Execute"] = RandomSkill.LastHit, ["Vanguard"] = RandomSkill.FirstHit, ["Deadly Dexterity"] = RandomSkill.CriChace,
            ["Gifted Speed"] = RandomSkill.AttSpeed, ["Vampire"] = RandomSkill.Vomiting, ["A light foot"] = RandomSkill.MovSpeed,
            ["Clarity"] = RandomSkill.CoolTime, ["Underweight"] = RandomSkill.Evasion, ["Expert"] = RandomSkill.NomalDamage,
            ["Hardskin"] = RandomSkill.Defence, ["Warrior"] = RandomSkill.HPup, ["Speach Skill"] = RandomSkill.CastSpeed,
            ["Stab Wound"] = RandomSkill.CriDamage, ["Unknown"] = RandomSkill.None, ["None"] = RandomSkill.None,
        };
        var saved = party.Split(',');
        using var p = new Play(prefs: Play.Party(saved));
        p.Do("scene Raid");
        // OrderBy is a stable sort, so heroes of the same role keep their saved order.
        var expected = saved.Select((s, i) => (name: "H" + i, f: s.Split(':'))).OrderBy(x => division[x.f[0]].role).ToList();
        var heroes = Play.Heroes;
        Assert.Equal(expected.Select(x => x.name), heroes.Select(h => h.stats.name));
        foreach (var (h, e) in heroes.Zip(expected))
        {
            Assert.Equal(division[e.f[0]].job, h.stats.jobDivision);
            // The hero's saved level is 40 plus the index taken from its name, as Party writes it.
            Assert.Equal(40 + int.Parse(e.name.Substring(1)), h.stats.itemLV);
            Assert.Equal(passive[e.f[1]], h.stats.subSkill.rs);
            // The saved rank number is cast straight to RandomSkillRank.
            Assert.Equal((RandomSkillRank)int.Parse(e.f[2]), h.stats.subSkill.rsrk);
        }
    }

    // A line is cut where its width (ASCII 1, others 2) reaches 37; the rest goes on, indented, in the next box.
    [Theory]
    [InlineData("Aria", "Aria : if you dont know, read the ba", "   sics..")]
    [InlineData("가나다", "가나다 : if you dont know, read the ", "   basics..")]
    public void ChatSplitsLongLinesByWidth(string leader, string first, string second)
    {
        // Only the leader's name changes, so the second row tests a name whose characters each
        // weigh 2.
        using var p = new Play(prefs: Play.Sample.Replace("Aria", leader));
        // Eight seconds give the leader's opening lines time to appear in the chat.
        p.Do("scene Raid", "wait 8");
        var boxes = Play.ChatLog.GetChat().Select(b => b.GetComponent<Text>()).ToList();
        Assert.Equal(leader + " : did you know how to do it?", boxes[0].text);
        Assert.Equal(first, boxes[1].text);
        // "Aria : " plus the text reaches width 36 at "ba"; "가나다" weighs 6 instead of 4, so the
        // first box ends two ASCII characters earlier and "ba" moves into the continuation box.
        Assert.Equal(second, boxes[2].text);
        // The third box sits two steps of 20 below the first, at -40.
        Assert.Equal(-40f, boxes[2].transform.localPosition.y);
    }

    [Fact]
    public void ChatKeepsElevenLinesAndScrollsUp()
    {
        using var p = new Play();
        p.Fight();
        var chat = Play.ChatLog;
        float y = chat.transform.localPosition.y;
        // Killing the boss outright makes the raid print a burst of chat lines.
        Play.Boss.Demaged(1e6f);
        p.Do("wait 6");
        int made = p.Text.Split('\n').Count(l => l.StartsWith("chat: "));
        Assert.True(made > 15);
        Assert.Equal(11, chat.GetChat().Count);
        // Each line beyond the eleven kept counts as one scroll, for example 16 lines give 5.
        Assert.Equal(made - 11, chat.GetUpCount());
        // Every scroll raises the chat panel by 20 units.
        Assert.Equal(y + 20 * (made - 11), chat.transform.localPosition.y);
    }

    // Gold by stage (upper bound exclusive), times 1 to 3 in hard mode, 20 for a loss; ClearStage only rises on a win.
    [Theory]
    [InlineData(0, false, false, 20, 29, "5")]
    [InlineData(12, false, false, 140, 179, "13")]
    [InlineData(13, true, false, 340, 627, "14")]
    [InlineData(5, false, true, 20, 20, "5")]
    public void ResultGoldLevelsAndClearStage(int stage, bool hard, bool lose, int least, int most, string cleared)
    {
        // ClearStage starts at 5, so a win at stage 0 leaves it at 5, while wins at stages 12 and
        // 13 raise it to 13 and 14.
        using var p = new Play(stage, hard, Play.Sample + "ClearStage=5\n");
        p.Fight();
        int gold = Global.gold, bossLevel = Play.Boss.stats.level;
        var levels = Play.Heroes.ToDictionary(h => h.stats.name, h => h.stats.itemLV);
        // The generator is reseeded after the fight so the reward rolls repeat from run to run.
        UnityEngine.Random.InitState(4);
        if (lose) foreach (var h in Play.Heroes) Play.Kill(h);
        else Play.Boss.Demaged(1e6f);
        // The first result line printed after 2.1 seconds is split on " | ", and the gold is its
        // first word.
        var result = p.Do("wait 2.1").Split('\n').Single(l => l.StartsWith("result: ")).Substring(8).Split(" | ");
        int won = int.Parse(result[0].Split(' ')[0]);
        Assert.InRange(won, least, most);
        var saved = p.Saved();
        Assert.Equal((gold + won).ToString(), saved["Gold"]);
        Assert.Equal(cleared, saved["ClearStage"]);
        foreach (var (name, level) in levels)
        {
            // The level is the third comma field of the hero's saved record.
            int after = int.Parse(saved[name].Split(',')[2]);
            int gap = lose ? 0 : Math.Max(0, bossLevel - level);
            // On a win, each hero rises by between gap/3 and gap/2 + 1 with integer division: a
            // boss at 50 and a hero at 42 give a gap of 8, so 44 to 47.
            Assert.InRange(after, level + gap / 3, level + gap / 2 + 1);
        }
    }

    // The boss hits the tank holding aggro, else the first living tank, else the top damage dealer.
    [Theory]
    [InlineData("first tank", "Aria")]
    [InlineData("Tank pressed", "Brom")]
    [InlineData("tanks dead", null)]
    public void BossTargetChoice(string how, string target)
    {
        using var p = new Play();
        p.Fight();
        if (how == "Tank pressed") p.Do("press Tank");
        if (how == "tanks dead") { Play.Kill(Play.Hero("Aria")); Play.Kill(Play.Hero("Brom")); }
        p.Do("wait 0.5");
        var living = Play.Heroes.Where(h => h.stats.state != "die");
        // With both tanks dead, the expected target is the living hero with the most cumulative
        // damage after half a second.
        target ??= living.OrderByDescending(h => h.GetCumulativeDamage()).First().stats.name;
        p.Do("wait 0.016");
        // One more frame passes before the boss's aggro position is compared with the target's
        // position.
        Assert.Equal(Play.Hero(target).transform.position, (Vector3)Play.Boss.GetAgroPosition());
    }

    // Each stage's boss brings its own skill; phase-gated ones after its health falls.
    [Theory]
    [InlineData(1, 1f, 20, "SmallSlime(Clone)")]
    [InlineData(2, 0.75f, 15, "Plate(Clone)")]
    [InlineData(3, 1f, 20, "GraveTrap(Clone)")]
    [InlineData(4, 1f, 20, "WideEffect(Clone)")]
    [InlineData(5, 1f, 25, "Flower(Clone)")]
    [InlineData(6, 1f, 20, "GhostTorch(Clone)")]
    [InlineData(7, 1f, 20, "Breath(Clone)")]
    [InlineData(9, 0.3f, 25, "KingBuff(Clone)")]
    [InlineData(11, 0.5f, 35, "SandwormMouth(Clone)")]
    public void EachStagesBossUsesItsSkill(int stage, float health, float within, string made)
    {
        using var p = new Play(stage);
        p.Fight();
        var boss = Play.Boss;
        // The damage lowers the boss to the given share of its max hp, for example 0.3 for the
        // stage 9 skill that waits for the boss's health to fall.
        boss.Demaged(boss.stats.hp - boss.GetMaxHP() * health);
        // The test polls every 0.25 seconds until the skill's object exists or the time limit for
        // that stage runs out.
        for (float t = 0; t < within && Play.Find(made) == null; t += 0.25f) p.Do("wait 0.25");
        Assert.NotNull(Play.Find(made));
    }

    // A plate hurts whoever stands in it once every dotTickTime, and stops when it goes.
    [Fact]
    public void APlateHurtsWhoStandsInItEachTick()
    {
        // Stage 2's boss carries the plate prefab; the last hero in the party is used as the one
        // standing in it.
        using var p = new Play(2, prefs: Play.Party("Defencer", "Judgement", "Battle", "Fighter", "Poison", "Ice", "Fire", "Mental", "Sniper", "Sniper"));
        p.Fight();
        var hero = Play.Heroes.Last();
        hero.stats.evasionRate = 0;
        var plate = Play.Boss.skills.throwPlateOb.GetComponent<Projectile_BossToChar>().plate;
        // Shortening the plate's lifetime to 2.5 seconds means two ticks land within the
        // 2.4-second wait.
        plate.GetComponent<EffectDestroy>().time = 2.5f;
        float hp = hero.stats.hp, damage = plate.GetComponent<DotPlate>().damage;
        UnityEngine.Object.Instantiate(plate, hero.transform.position, Quaternion.identity);
        p.Do("wait 2.4");
        Assert.Equal(hp - 2 * damage, hero.stats.hp, 2);
        p.Do("wait 2");
        Assert.Null(Play.Find("Plate(Clone)"));
        // After the plate is gone, the hero's hp stays where the two ticks left it.
        Assert.Equal(hp - 2 * damage, hero.stats.hp, 2);
    }

    // Anger's one roll lands on up to three targets: here the king's two soldiers and the king.
    [Fact]
    public void AngerHitsTwoSoldiersAndTheKingInOneSwing()
    {
        using var p = new Play(9, prefs: Play.Party("Anger", "Ice", "Ice", "Mental", "Mental", "Sniper", "Sniper", "Holy", "Jinny", "Medical"));
        p.Fight();
        // Sixteen seconds into the stage 9 fight, the king's two soldiers are present.
        p.Do("wait 16");
        var anger = Play.Hero("H0");
        var soldiers = Play.Servants;
        Assert.Equal(2, soldiers.Length);
        for (int i = 0; i < 300; i++)
        {
            float dealt = anger.GetCumulativeDamage(), king = Play.Boss.stats.hp;
            var hp = soldiers.Select(s => s.stats.hp).ToArray();
            p.Do("wait 0.016");
            // The soldiers' and king's health differ, so one roll shows in each to float precision.
            float swing = anger.GetCumulativeDamage() - dealt, roll = hp[0] - soldiers[0].stats.hp;
            // A frame counts only when the first soldier lost hp, the second lost the same amount,
            // and the king lost at least that much.
            if (swing > 0 && roll > 0 && Math.Abs(hp[1] - soldiers[1].stats.hp - roll) < 0.01f && king - Play.Boss.stats.hp >= roll - 0.01f)
            {
                // Anger is credited three times the roll, one share for each target.
                Assert.Equal(3 * roll, swing, 2);
                return;
            }
        }
        // If 300 frames pass without such a frame, the test fails.
        Assert.Fail("Anger never struck both soldiers at once");
    }

    // The skeleton gate: two waves of two, then four, then the final hit ends the boss.
    [Fact]
    public void SkeletonWavesThenTheFinalHit()
    {
        using var p = new Play(8);
        p.Fight();
        foreach (var wave in new[] { "Skeleton Skeleton", "SkeletonArcher SkeletonArcher", "SkeletonArcher SkeletonArcher Skeleton Skeleton" })
        {
            var servants = Play.Servants;
            Assert.Equal(wave, string.Join(" ", servants.Select(s => s.name.Replace("(Clone)", ""))));
            // While waves remain, the boss keeps its 5000 hp.
            Assert.Equal(5000f, Play.Boss.stats.hp);
            foreach (var s in servants) s.Demaged(1e6f);
            // A tenth of a second after a wave dies, the next wave is read.
            p.Do("wait 0.1");
        }
        // After the third wave, the boss object is gone and the result follows 2.1 seconds later.
        Assert.Null(Play.Boss);
        Assert.Contains("result: ", p.Do("wait 2.1"));
    }

    // A sandworm mouth that bit someone goes at the end of its clip, as the other traps do.
    [Fact]
    public void ASandwormMouthThatBitGoes()
    {
        using var p = new Play(11);
        p.Fight();
        var hero = Play.Heroes.First();
        hero.stats.evasionRate = 0;
        float hp = hero.stats.hp;
        // The mouth is placed on the first hero, whose evasion is zero, so the bite lands within
        // 0.1 seconds.
        UnityEngine.Object.Instantiate(Play.Boss.skills.SandWormEffectOb, hero.transform.position, Quaternion.identity);
        p.Do("wait 0.1");
        Assert.True(hero.stats.hp < hp);
        Assert.NotNull(Play.Find("SandwormMouth(Clone)"));
        p.Do("wait 1");
        // One second later the mouth is gone.
        Assert.Null(Play.Find("SandwormMouth(Clone)"));
    }

    // Without a target a Fighter's big skill only resets the cast: no damage dealt or credited.
    [Fact]
    public void FighterBigSkillWithoutTargetDoesNothing()
    {
        using var p = new Play(0, prefs: Play.Party("Defencer", "Fighter", "Fighter", "Fighter", "Ice", "Ice", "Holy", "Holy", "Sniper", "Sniper"));
        p.Fight();
        var fighter = (Warriors)Play.Hero("H1");
        // The fighter has already dealt damage, so an unchanged total below shows that nothing new
        // was credited.
        Assert.True(fighter.GetCumulativeDamage() > 0);
        UnityEngine.Object.Destroy(Play.Boss.gameObject);
        // Unity destroys objects at the end of the frame, so one frame passes before the boss
        // counts as absent.
        p.Do("wait 0.016");
        float dealt = fighter.GetCumulativeDamage();
        fighter.BigSkill("Fight");
        Assert.Equal(dealt, fighter.GetCumulativeDamage());
    }

    // Every way into the raid, the command or Select's button, refuses a short party in one line.
    [Fact]
    public void EveryWayIntoTheRaidChecksTheParty()
    {
        using var p = new Play(0, prefs: Play.Party("Defencer", "Ice", "Holy"));
        var lines = p.Do("scene Raid", "scene Select", "press Raid").Trim().Split('\n');
        // Only the text before each line's first colon is compared: both ways into the raid print
        // "no party", with the scene change in between.
        Assert.Equal(new[] { "no party", "scene Select", "no party" }, lines.Select(l => l.Split(':')[0]));
        Assert.Equal("Select", Engine.CurrentScene);
    }
}
