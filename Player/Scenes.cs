// The host's part of the scenes the scripts expect: the objects, tags, layers and prefabs that the
// Unity editor would hold, with plain values and blank sprites. Buttons call the same methods as
// the scene's buttons would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects when the engine loads that scene. Small helpers make objects,
/// prefabs and components. BuildRaid then wires the GameManager, party, boss list and UI to one
/// another.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used both to register the Raid scene and by Select's Raid button, which loads by index.
    /// </summary>
    public const int RaidIndex = 6;
    /// <summary>
    /// One sprite shared by every image and button that needs a sprite.
    /// </summary>
    static readonly Sprite blank = new Sprite("blank");

    // Registers every scene with the engine stand-in.
    public static void Register()
    {
        // Each scene gets a name and a build index. Only indices 0, 1, 2 and 6 are given here.
        Engine.RegisterScene("Logo", 0, BuildLogo);
        Engine.RegisterScene("Select", 1, BuildSelect);
        Engine.RegisterScene("Help", 2, BuildHelp);
        Engine.RegisterScene("Raid", RaidIndex, BuildRaid);
    }

    // ---- building blocks ----

    static GameObject Obj(string name, GameObject parent = null, string tag = null, int layer = 0, bool ui = false)
    {
        // UI objects get a RectTransform when created. SetParent with false keeps the child's
        // local values instead of its world position.
        var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        if (tag != null) g.tag = tag;
        g.layer = layer;
        return g;
    }

    /// <summary>
    /// Takes its object from Engine.Prefab instead of creating it in the scene, then applies the
    /// optional tag.
    /// </summary>
    static GameObject Prefab(string name, string tag = null)
    {
        var g = Engine.Prefab(name);
        if (tag != null) g.tag = tag;
        return g;
    }

    /// <summary>
    /// The set callback runs right after AddComponent, so the fields are filled before the caller
    /// uses the component.
    /// </summary>
    static T Add<T>(GameObject g, Action<T> set = null) where T : Component
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static Image Img(GameObject parent, string name) => Add<Image>(Obj(name, parent, ui: true), i => i.sprite = blank);

    static Text Txt(GameObject parent, string name, string text = "") => Add<Text>(Obj(name, parent, ui: true), t => t.text = text);

    /// <summary>
    /// A null onClick becomes an empty listener. The label is a child named "Text": Show prints it,
    /// and WindowText skips it because its parent has a Button.
    /// </summary>
    static GameObject Btn(GameObject parent, string name, string text, Action onClick)
    {
        var g = Obj(name, parent, ui: true);
        Add<Image>(g, i => i.sprite = blank);
        Add<Button>(g).onClick.AddListener(onClick ?? (() => { }));
        Txt(g, "Text", text);
        return g;
    }

    /// <summary>
    /// Makes one named sprite per name, in the same order.
    /// </summary>
    static Sprite[] Sprites(params string[] names) => Array.ConvertAll(names, n => new Sprite(n));

    // An object that removes itself after a while (particles, hit effects).
    static GameObject Effect(string name, float time = 1f)
    {
        // The time given here is stored on EffectDestroy.
        var g = Prefab(name);
        Add<SpriteRenderer>(g);
        Add<EffectDestroy>(g, e => e.time = time);
        return g;
    }

    /// <summary>
    /// Each tuple is copied field by field into an Animator.ClipEvent, in the order given.
    /// </summary>
    static Animator Anim(GameObject g, params (string whenTrue, float delay, string function, string receiverTag)[] events)
    {
        var a = Add<Animator>(g);
        foreach (var e in events)
            a.events.Add(new Animator.ClipEvent { whenTrue = e.whenTrue, delay = e.delay, function = e.function, receiverTag = e.receiverTag });
        return a;
    }

    /// <summary>
    /// Adds the collider, then returns the T component from the same object. With T as
    /// CircleCollider2D, that is the collider just added.
    /// </summary>
    static T Circle<T>(GameObject g, float radius, bool trigger) where T : Component
    {
        Add<CircleCollider2D>(g, c => { c.radius = radius; c.isTrigger = trigger; });
        return g.GetComponent<T>();
    }

    // ---- Logo, Help, Select ----

    static void BuildLogo()
    {
        // Show reads the MainBackGround image given to LogoManager to print the logo's alpha.
        var canvas = Obj("Canvas", ui: true);
        Add<Canvas>(canvas);
        var image = Img(canvas, "MainBackGround");
        Add<LogoManager>(Obj("LogoManager"), l => l.MainBackGround = image);
        AddCamera(false);
    }

    static void BuildHelp()
    {
        var canvas = Obj("Canvas", ui: true);
        Add<Canvas>(canvas);
        var image = Img(canvas, "MainBackGround");
        // There are three help pages. The Next and Back buttons call the manager directly.
        var help = Add<HelpManager>(Obj("HelpManager"), h => { h.MainBackGround = image; h.helps = Sprites("help1", "help2", "help3"); });
        Btn(canvas, "Next", "Next", help.ClickNext);
        Btn(canvas, "Back", "Back", help.ClickBack);
        AddCamera(false);
    }

    static void BuildSelect()
    {
        var canvas = Obj("Canvas", ui: true);
        Add<Canvas>(canvas);
        var mg = Obj("MGManager");
        Add<MGManager>(mg);
        // The ad manager is handed the MGManager object created just above.
        var ads = Add<AdsManager>(Obj("AdsManager"), a => a.MGmanager = mg);
        Btn(canvas, "Ad", "Watch an ad: new passives", ads.ShowRewardedAd);
        // Loads by build index, so RaidIndex must match the Raid registration.
        Btn(canvas, "Raid", "Raid", () => UnityEngine.SceneManagement.SceneManager.LoadScene(RaidIndex));
        Add<AnimateImage>(Img(canvas, "Banner").gameObject, a => { a.aniSpeed = 0.25f; a.aniSprite = Sprites("banner1", "banner2", "banner3"); });
        var list = Obj("EmployeeList", canvas, ui: true);
        // The cast to RectTransform holds because ui: true gave Content a RectTransform.
        Add<ScrollRect>(list, r => r.content = (RectTransform)Obj("Content", list, ui: true).transform);
        Add<ScrollViewPractice>(list);
        AddCamera(false);
    }

    /// <summary>
    /// Every scene gets a camera at z -10. Only the raid adds CameraMove and PixelPerfectCamera.
    /// </summary>
    static GameObject AddCamera(bool raid)
    {
        var cam = Obj("Main Camera", tag: "MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(cam, c => c.orthographicSize = 5.625f);
        if (raid)
        {
            Add<CameraMove>(cam, m => m.moveSpeed = 5f);
            Add<PixelPerfectCamera>(cam, p => { p.retroSnap = true; p.assetsPixelsPerUnit = 16; });
        }
        return cam;
    }

    // ---- Raid ----

    static void BuildRaid()
    {
        AddCamera(true);
        // The field's backdrop scrolls slowly behind everything.
        Add<Scroller>(Obj("Clouds"), s => { s.scrollSpeed = 0.05f; s.tileSizeZ = 1f; });

        // The GameManager is made before the UI, because the buttons below bind to its methods and
        // store objects on it.
        var gmObject = Obj("GameManager", tag: "GameManager");
        var gm = Add<GameManager>(gmObject);
        // Show finds the party through this GongDae tag.
        var gongDaeObject = Obj("GongDae", tag: "GongDae");
        var gongDae = Add<GongDae>(gongDaeObject);
        SetJobPrefabs(gongDae);

        var bossObject = Obj("BossObject");
        // Shares x -2.65 with gm.centerPos, which is set at the end of BuildRaid.
        bossObject.transform.position = new Vector3(-2.65f, 2.5f, 0);
        Add<BossObject>(bossObject, b => { b.boss = BossPrefabs(); b.KON_Trap = KonTrap(); });

        // Show looks for Servant components under the object with this Servant tag.
        var servantRoot = Obj("Servants", tag: "Servant");
        Add<ServantManager>(servantRoot);

        // The UI canvas stays hidden until the camera pan ends.
        var ui = Obj("UICanvas", tag: "UICanvas", ui: true);
        Add<Canvas>(ui);
        Add<UICanvas>(ui);

        // Each skill button gets a group value and an index within that group. Within each group
        // the indices run from 0 with no gaps: 0–2, 0, and 0–5.
        var skillContent = Obj("SkillContent", ui, "SkillContent", ui: true);
        Add<SkillContent>(skillContent, s =>
        {
            s.gongDaeOb = gongDaeObject;
            s.PainRelief = SkillButton("PainRelief", 0, 0, 30);
            s.Invincibility = SkillButton("Invincibility", 0, 1, 60);
            s.IntensiveCare = SkillButton("IntensiveCare", 0, 2, 45);
            s.Barrier = SkillButton("Barrier", 1, 0, 40);
            s.Celestial = SkillButton("Celestial", 2, 0, 50);
            s.Horn = SkillButton("Horn", 2, 1, 60);
            s.SmokeShell = SkillButton("SmokeShell", 2, 2, 50);
            s.Uplift = SkillButton("Uplift", 2, 3, 60);
            s.Detection = SkillButton("Detection", 2, 4, 50);
            s.TimeDistortion = SkillButton("TimeDistortion", 2, 5, 60);
        });
        SetRaidSkills(gm);

        // The Target and Stop buttons are also stored on the GameManager. 8M and Lump pass the
        // fixed values 1.8 and 0.6.
        gm.TargetBtn = Btn(ui, "Target", "Target", gm.ClickAgroChange);
        Btn(ui, "8M", "8M", () => gm.Click8M(1.8f));
        Btn(ui, "Lump", "Lump", () => gm.ClickLump(0.6f));
        Btn(ui, "Tank", "Tank", gm.ClickTankTakingOver);
        gm.StopBtn = Btn(ui, "Stop", "Stop", gm.ClickStop);
        gm.bossAgro = new Sprite("bossAgro");
        gm.servantAgro = new Sprite("servantAgro");
        gm.playSp = new Sprite("play");
        gm.stopSp = new Sprite("stop");

        // The Stop window is filled and then deactivated. Press ignores inactive objects, so
        // Cancel and GiveUp work only while the window is showing.
        var stopWindow = Obj("StopWindow", ui, ui: true);
        Btn(stopWindow, "Cancel", "Cancel", gm.ClickCancel);
        Btn(stopWindow, "GiveUp", "Give up", gm.ClickGiveUp);
        stopWindow.SetActive(false);
        gm.StopObject = stopWindow;

        AddRaidFrames(ui);
        Add<WidespeadBar>(Img(ui, "WidespreadBar").gameObject);

        // The start button and the briefing chat are outside the hidden canvas.
        var front = Obj("FrontCanvas", ui: true);
        Add<Canvas>(front);
        gm.StartBtn = Btn(front, "Start", "Start", gm.ClickStart);
        gm.StartChatBackground = Obj("ChatBackground", front, ui: true);
        gm.StartChat = Obj("Chat", gm.StartChatBackground, ui: true);
        // Each chat box made from this prefab carries a Text, which Report prints.
        var chatBox = Prefab("ChatBox");
        Add<Text>(chatBox);
        Add<Chat>(gm.StartChat, c => c.chatBox = chatBox);

        gm.clickFrame = Obj("ClickFrame");
        Add<ClickFrame>(gm.clickFrame);
        Add<SpriteRenderer>(gm.clickFrame);

        // Report and Show look up this window by its name, GameOver.
        gm.GameOverObject = GameOverWindow(front, gongDae);
        gm.centerPos = new Vector2(-2.65f, 0f);
    }

    /// <summary>
    /// Builds the result window. It is stored on GongDae as failWindow and returned for the
    /// GameManager, so both refer to the same object. The Exit button goes to GongDae, and OK and
    /// Retry go to the window's manager.
    /// </summary>
    static GameObject GameOverWindow(GameObject canvas, GongDae gongDae)
    {
        var window = Obj("GameOver", canvas, ui: true);
        var manager = Add<GameOverManager>(window, g =>
        {
            g.goldOpen = new Sprite("goldOpen");
            g.goldClose = new Sprite("goldClose");
            g.goldImage = Img(window, "GoldImage");
            g.goldText = Txt(window, "GoldText");
        });
        // Ten rows, one per party member, matching the ten heroes that PartyProblem requires. Each
        // row has Name, Arrow, Before and After texts.
        var rows = new GameObject[10];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = Obj("Row" + (i + 1), window, ui: true);
            foreach (var n in new[] { "Name", "Arrow", "Before", "After" }) Txt(rows[i], n);
        }
        manager.textObjects = rows;
        Btn(window, "OK", "OK", manager.ClickOK);
        Btn(window, "Retry", "Retry", manager.ClickRetry);
        Btn(window, "Exit", "Exit", gongDae.ClickExit);
        gongDae.failWindow = window;
        return window;
    }

    static void AddRaidFrames(GameObject ui)
    {
        // Ten frame buttons named "1" to "10" with empty labels, so Show lists them as 1[] to
        // 10[].
        var root = Obj("RaidFrame", ui, ui: true);
        var raidFrame = Add<RaidFrame>(root);
        raidFrame.selectImage = Img(root, "Select");
        raidFrame.frames = new Image[10];
        for (int i = 0; i < 10; i++)
        {
            // Copying i gives each listener its own value. The loop variable is one variable
            // shared by all the lambdas, and it ends at 10.
            int index = i;
            // FrameClass, FrameBuff and FrameDebuff read their member number from this name.
            var frame = Btn(root, (i + 1).ToString(), "", () => raidFrame.ClickFrame(index));
            // Press reaches a frame's button through this Image's gameObject.
            raidFrame.frames[i] = frame.GetComponent<Image>();
            var icons = Obj("Icons", frame, ui: true);
            Add<FrameClass>(Img(icons, "Class").gameObject, f =>
            {
                f.def = new Sprite("def"); f.melee = new Sprite("melee"); f.range = new Sprite("range");
                f.magic = new Sprite("magic"); f.heal = new Sprite("heal");
            });
            Add<FrameBuff>(Img(icons, "Buff").gameObject, f =>
            {
                f.goyangIcon = new Sprite("goyang"); f.painIcon = new Sprite("pain");
                f.barrierIcon = new Sprite("barrier"); f.invicibilityIcon = new Sprite("invincibility");
            });
            var debuff = Img(icons, "Debuff").gameObject;
            Txt(debuff, "Count");
            Add<FrameDebuff>(debuff, f => f.debuffIcon = new Sprite("overlap"));
        }
    }

    /// <summary>
    /// The Button gets no onClick listener, so PlayerHost.Press calls RaidSkillBtn.Click for it.
    /// The label is the skill name, so Show prints, for example, PainRelief[PainRelief].
    /// </summary>
    static GameObject SkillButton(string skill, int state, int num, float coolTime)
    {
        var g = Prefab(skill);
        Add<Image>(g, i => i.sprite = blank);
        Add<Button>(g);
        var text = new GameObject("Text", typeof(RectTransform));
        text.transform.SetParent(g.transform, false);
        Add<Text>(text, t => t.text = skill);
        Add<RaidSkillBtn>(g, r => { r.skillName = skill; r.skillState = state; r.skillNum = num; r.coolTime = coolTime; });
        return g;
    }

    // The objects the raid skills place in the field.
    static void SetRaidSkills(GameManager gm)
    {
        // The Barrier field is the only one here that gets its own trigger circle, with radius
        // 1.5.
        gm.Barrier = Prefab("BarrierField");
        Add<RaidSkill_Barrier>(gm.Barrier, b => { b.duration = 10f; b.barrierDefence = 0.4f; });
        Circle<CircleCollider2D>(gm.Barrier, 1.5f, true);

        gm.Celestial = Prefab("CelestialField");
        // Celestial's particle lasts 8 s, the same as its duration. The Smoke and Time particles
        // below likewise match their 10 s fields.
        Add<RaidSkill_Celestial>(gm.Celestial, c => { c.duration = 8f; c.tick = 1f; c.healDemage = 60f; c.particle = Effect("CelestialParticle", 8f); });

        gm.Horn = Prefab("HornField");
        Add<RaidSkill_Horn>(gm.Horn, h => { h.duration = 15f; h.upMaxHp = 0.25f; });

        gm.SmokeShell = Prefab("SmokeField");
        Add<RaidSkill_SmokeShell>(gm.SmokeShell, s => { s.duration = 10f; s.defence = 0.3f; s.smokeParticle = Effect("SmokeParticle", 10f); });

        // Uplift's field is the only one tagged, with the tag Uplift. Its effect object carries
        // GoYangEffect.
        gm.Uplift = Prefab("UpliftField", "Uplift");
        var goyang = Prefab("UpliftEffect");
        Add<GoYangEffect>(goyang);
        Add<RaidSkill_Uplift>(gm.Uplift, u => { u.duration = 15f; u.effect = goyang; });

        gm.Detection = Prefab("DetectionField");
        Add<RaidSkill_Detection>(gm.Detection, d => { d.duration = 10f; d.miss = 0.5f; });

        gm.TimeDistortion = Prefab("TimeField");
        Add<RaidSkill_TimeDistortion>(gm.TimeDistortion, t => { t.duration = 10f; t.speedUp = 0.7f; t.timeParticle = Effect("TimeParticle", 10f); });
    }

    // ---- heroes ----

    // job field, saved job name, script, damage type, hp, damage, range, minRange, attSpeed, bigAttSpeed
    static readonly (string division, string saved, char kind, string type, float hp, float damage, float range, float minRange, float att, float big)[] jobs =
    {
        ("Defencer", "Defencer", 'W', "tank", 900, 14, 1.6f, 0, 1.6f, 12),
        ("Judgment", "Judgement", 'W', "tank", 800, 15, 1.6f, 0, 1.6f, 10),
        ("Survival", "Survivor", 'W', "tank", 850, 14, 1.6f, 0, 1.6f, 12),
        ("Battle", "Battle", 'W', "sword", 450, 24, 1.9f, 0, 1.4f, 10),
        ("Anger", "Anger", 'W', "sword", 450, 20, 1.9f, 0, 1.5f, 10),
        ("Fight", "Fighter", 'W', "sword", 450, 22, 1.9f, 0, 1.4f, 9),
        ("Poison", "Poison", 'W', "sword", 430, 20, 1.9f, 0, 1.4f, 10),
        ("Assassination", "Assassination", 'W', "sword", 420, 26, 1.9f, 0, 1.3f, 10),
        ("Ice", "Ice", 'C', "cast", 380, 22, 6.5f, 1.5f, 1.6f, 8),
        ("Mental", "Mental", 'C', "cast", 380, 18, 6.5f, 1.5f, 1.4f, 6),
        ("Fire", "Fire", 'C', "cast", 380, 28, 6.5f, 1.5f, 1.6f, 3),
        ("Sniping", "Sniper", 'C', "range", 400, 24, 7.5f, 2f, 1.2f, 10),
        ("Jinny", "Jinny", 'P', "cast", 400, 35, 7f, 2f, 2f, 10),
        ("Holy", "Holy", 'P', "cast", 400, 45, 7f, 2f, 2.2f, 9),
        ("Medical", "Medical", 'P', "cast", 400, 40, 7f, 2f, 2f, 9),
    };

    /// <summary>
    /// Makes one prefab per table row, keyed by division. Each of the fifteen GongDae fields is
    /// then read by name, and a name missing from the table throws KeyNotFoundException here.
    /// </summary>
    static void SetJobPrefabs(GongDae g)
    {
        var made = new Dictionary<string, GameObject>();
        foreach (var j in jobs) made[j.division] = Hero(j);
        g.Defencer = made["Defencer"]; g.Judgment = made["Judgment"]; g.Survival = made["Survival"];
        g.Battle = made["Battle"]; g.Anger = made["Anger"]; g.Fight = made["Fight"]; g.Poison = made["Poison"];
        g.Assassination = made["Assassination"]; g.Ice = made["Ice"]; g.Mental = made["Mental"]; g.Fire = made["Fire"];
        g.Sniping = made["Sniping"]; g.Jinny = made["Jinny"]; g.Holy = made["Holy"]; g.Medical = made["Medical"];
    }

    /// <summary>
    /// Colors by damage type. Only Sniping uses "range", and the three priest divisions get white
    /// instead (see Hero).
    /// </summary>
    static readonly Dictionary<string, Color> jobColors = new Dictionary<string, Color>
    {
        ["tank"] = new Color(0.78f, 0.61f, 0.43f), ["sword"] = new Color(1f, 0.49f, 0.04f),
        ["cast"] = new Color(0.41f, 0.8f, 0.94f), ["range"] = new Color(0.67f, 0.83f, 0.45f),
    };

    /// <summary>
    /// Builds one hero prefab from a table row and tags it Charactor. The division names the prefab
    /// and the GongDae field. The saved name is stored as stats.job and can differ from the
    /// division, as with Judgment and Judgement or Fight and Fighter.
    /// </summary>
    static GameObject Hero((string division, string saved, char kind, string type, float hp, float damage, float range, float minRange, float att, float big) j)
    {
        var g = Prefab(j.division, "Charactor");
        Add<SpriteRenderer>(g);
        Anim(g);
        Circle<CircleCollider2D>(g, 0.3f, false);
        // W gives Warriors, C gives Casters, and any other kind gives Priests.
        Charactor c = j.kind == 'W' ? Add<Warriors>(g) : j.kind == 'C' ? Add<Casters>(g) : (Charactor)Add<Priests>(g);
        var s = c.stats;
        s.job = j.saved; s.jobDivision = j.division; s.damageType = j.type; s.state = "idle";
        s.raidSkill = ""; s.singleSkill = ""; s.specificity = ""; s.skill_Sprite = blank;
        s.jobColor = j.division == "Jinny" || j.division == "Holy" || j.division == "Medical" ? Color.white : jobColors[j.type];
        s.hp = j.hp; s.damage = j.damage; s.range = j.range; s.minRange = j.minRange;
        s.attSpeed = j.att; s.bigAttSpeed = j.big; s.castSpeed = 0.6f; s.moveSpeed = 2f;
        // Only tanks get 0.3 defence. Every hero gets a 10% critical chance at 1.5 times damage.
        s.criticalChance = 0.1f; s.criticalDamage = 1.5f; s.defence = j.type == "tank" ? 0.3f : 0f;
        s.evasionRate = 0.05f; s.vomiting = j.division == "Survival" ? 0.1f : 0f;
        // Starts at 1, which PlayerHost's Buffs reads as inactive.
        c.buffdebuff.timeDistortion = 1f;

        // The touch collider's radius of 0.35 is a little wider than the body's 0.3. It sits on
        // the touchColider layer.
        var touch = Obj("TouchColider", g, layer: LayerMask.NameToLayer("touchColider"));
        Circle<CircleCollider2D>(touch, 0.35f, false);
        c.castBar = Img(Obj("Bars", g, ui: true), "CastBar");
        c.castBar.fillAmount = 0;
        var back = Obj("BackEffect", g);
        Anim(back);
        Add<BackEffectChanger>(back);
        var buffIcon = Obj("BuffIcon", g, ui: true);
        // Both state icons, and the debuff count, start disabled.
        Img(buffIcon, "Icon").enabled = false;
        Add<StateBuffIconManager>(buffIcon, m =>
        {
            m.goyangIcon = new Sprite("goyang"); m.painIcon = new Sprite("pain");
            m.barrierIcon = new Sprite("barrier"); m.invicibilityIcon = new Sprite("invincibility");
        });
        var debuffIcon = Obj("DebuffIcon", g, ui: true);
        Img(debuffIcon, "Icon").enabled = false;
        Txt(debuffIcon, "Count").enabled = false;
        Add<StateDebuffIconManager>(debuffIcon, m => m.OverlapIcon = new Sprite("overlap"));
        Add<PixelSnap>(g);

        if (c is Warriors w) w.particleOb = Effect("HitEffect", 0.3f);
        if (c is Priests p) p.jinnyEffect = Effect("JinnyEffect", 0.5f);
        // Sniping is a C kind, so it also gets Magic and BigMagic shots. Only Fire gets the
        // FireBall.
        if (c is Casters caster)
        {
            caster.magicOb = Shot("Magic", 9f);
            caster.bigMagicOb = j.division == "Fire" ? FireBall() : Shot("BigMagic", 8f);
        }
        return g;
    }

    // A caster's shot: its clip starts it a moment after it appears.
    static GameObject Shot(string name, float speed, bool kon = false)
    {
        var g = Prefab(name);
        Add<SpriteRenderer>(g);
        // The clip event fires StartAttack 0.05 s after the shot appears. The hit effect is named
        // after the shot, such as MagicHit.
        Anim(g, ("", 0.05f, "StartAttack", ""));
        Circle<CircleCollider2D>(g, 0.15f, true);
        Add<Projectile>(g, p => { p.speed = speed; p.effect = Effect(name + "Hit", 0.3f); p.KONMode = kon; });
        return g;
    }

    static GameObject FireBall()
    {
        var g = Prefab("FireBall");
        Add<SpriteRenderer>(g);
        Anim(g, ("", 0.1f, "StartAttack", ""));
        Circle<CircleCollider2D>(g, 0.2f, true);
        // The fireball is slower than the other big shots (6 against 8) and splashes within 1.8.
        Add<Projectile_FireBall>(g, p => { p.speed = 6f; p.splashRange = 1.8f; p.effect = Effect("FireHit", 0.5f); });
        return g;
    }

    // ---- bosses and servants ----

    static GameObject Servant(string name, float hp, float damage, bool attack, Action<Servant> set = null)
    {
        // Servants carry the Enemy tag. Their attack clip event calls AttackDemage 0.2 s into an
        // attack.
        var g = Prefab(name, "Enemy");
        Add<SpriteRenderer>(g);
        Anim(g, ("attack", 0.2f, "AttackDemage", ""));
        Circle<CircleCollider2D>(g, 0.4f, false);
        Add<Servant>(g, s =>
        {
            s.stats.hp = hp; s.stats.damage = damage; s.stats.attSpeed = 2f; s.stats.moveSpeed = 1.2f; s.stats.level = 10;
            s.isAttack = attack; s.attRange = 0.8f;
            s.hpBar = Img(Obj("Bars", g, ui: true), "HpBar");
            s.castBar = Img(Obj("CastBars", g, ui: true), "CastBar");
            s.castBar.fillAmount = 0;
            s.deadEffect = Effect(name + "Dead", 0.5f);
            s.deadEffectScale = 1f;
            // set runs last, so callers can override the defaults above, as Soldier and
            // HeartOfTree's Flower do.
            set?.Invoke(s);
        });
        return g;
    }

    // A soldier whose death hurts its king.
    static GameObject Soldier(string name, float hp, float damage, float toBoss)
    {
        // The value given as toBoss is stored as dieToAttackBossDamage, and the object also gets
        // DieToDamagedBoss.
        var g = Servant(name, hp, damage, true, k => { k.skills.isDieToAttackBoss = true; k.skills.dieToAttackBossDamage = toBoss; });
        Add<DieToDamagedBoss>(g);
        return g;
    }

    static GameObject Trap<T>(string name, float radius, Action<T> set, float life = 0f, string tag = null) where T : MonoBehaviour
    {
        var g = Prefab(name, tag);
        Add<SpriteRenderer>(g);
        Circle<CircleCollider2D>(g, radius, true);
        // T comes from the set callback. A life of 0 adds no DestroyObject clip event.
        Add(g, set);
        if (life > 0) Anim(g, ("", life, "DestroyObject", ""));
        return g;
    }

    static GameObject Plate()
    {
        var g = Prefab("ThrowPlate");
        Add<SpriteRenderer>(g);
        Add<Projectile_BossToChar>(g, p =>
        {
            p.speed = 6f;
            p.effect = Effect("PlateHit", 0.5f);
            // On hit the plate projectile carries a Plate trap that deals 12 per 1 s tick. The
            // trap's EffectDestroy keeps its default time.
            p.plate = Trap<DotPlate>("Plate", 0.7f, d => { d.damage = 12f; d.dotTickTime = 1f; });
            p.plate.AddComponent<EffectDestroy>();
        });
        return g;
    }

    static GameObject Breath()
    {
        var g = Prefab("Breath", "Breath");
        Add<SpriteRenderer>(g);
        // A thin upright box, 1 by 9, dealing 25 every 0.5 s.
        Add<BoxCollider2D>(g, b => { b.size = new Vector2(1f, 9f); b.isTrigger = true; });
        Add<BreathTrap>(g, b => { b.damage = 25f; b.dotTickTime = 0.5f; });
        // The beam's clip tells the boss to hold the breath cast once it is out.
        Anim(g, ("", 0.3f, "BreathStart", "Boss"));
        return g;
    }

    static GameObject BossPrefab(int stage, string name, float hp, float damage, int level, Action<EnemySkill> skills, Action<GameObject> extra = null)
    {
        var g = Prefab(name, "Boss");
        // Bosses go on the boss layer. Scorpion's attack clip calls AttackScorpionDemage instead
        // of AttackDemage.
        g.layer = LayerMask.NameToLayer("boss");
        Add<SpriteRenderer>(g);
        Anim(g, ("attack", 0.3f, (BossName)stage == BossName.Scorpion ? "AttackScorpionDemage" : "AttackDemage", ""));
        Circle<CircleCollider2D>(g, 1.0f, false);
        var boss = Add<Boss>(g, b =>
        {
            b.bossNum = (BossName)stage;
            // Listed damage is multiplied by 2.5, so Slime's 34 becomes 85.
            b.stats.hp = hp; b.stats.damage = damage * 2.5f; b.stats.attSpeed = 2.4f; b.stats.level = level; b.stats.briefingCount = 5;
            b.skills.widespreadTime = 240f;
            b.hpBar = Img(Obj("Bars", g, ui: true), "HpBar");
            b.castBar = Img(Obj("CastBars", g, ui: true), "CastBar");
            b.castBar.fillAmount = 0;
            b.deadEffect = Effect(name + "Dead", 1f);
            b.deadEffectScale = 1.5f;
            b.targetEffect = Effect("TargetMark", 0.5f);
        });
        // skills runs after the Boss is added and filled, and extra then gets the whole object,
        // which SkeletonGate uses to add SkeletonEmpty.
        skills(boss.skills);
        extra?.Invoke(g);
        return g;
    }

    /// <summary>
    /// Entry i is built with stage i, covering the same 0–13 that Program's --stage accepts. The
    /// grave trap, wide effect and small slime are shared between entries.
    /// </summary>
    static GameObject[] BossPrefabs()
    {
        var circle = Trap<CircleTrap>("GraveTrap", 0.6f, t => t.damage = 60f, life: 1.5f);
        var wide = Effect("WideEffect", 1f);
        var slimes = new[] { Servant("SmallSlime", 260, 10, true) };
        return new[]
        {
            BossPrefab(0, "Slime", 6000, 34, 10, s => Overlap(s, 0, 20f)),
            BossPrefab(1, "BlueSlime", 7000, 36, 14, s => Servants(s, 0, 20f, 2, slimes)),
            BossPrefab(2, "KingSlime", 8000, 38, 18, s => { s.isThrowPlateSkill = true; s.throwPlatePhase = 1; s.throwPlateSpeed = 8f; s.throwPlateCastTime = 1f; s.throwPlateLongTime = 6f; s.throwPlateOb = Plate(); }),
            BossPrefab(3, "DarknessTree", 9000, 40, 22, s => Range(s, 0, 15f, circle)),
            BossPrefab(4, "Flower", 9000, 40, 26, s => Wide(s, 0, 15f, 40f, wide)),
            BossPrefab(5, "HeartOfTree", 10000, 42, 30, s =>
            {
                Range(s, 1, 15f, circle);
                // This Flower servant has 0 damage and does not attack. It instead calls one Bud
                // at a time.
                Servants(s, 0, 25f, 1, new[] { Servant("Flower", 300, 0, false, f => { f.skills.isServantSkill = true; f.skills.servantSpeed = 12f; f.skills.servantCastTime = 0.5f; f.skills.servantCount = 1; f.skills.ServantOb = new[] { Servant("Bud", 150, 8, true) }; }) });
            }),
            BossPrefab(6, "Ghost", 10000, 44, 34, s => { s.isGhostSkill = true; s.ghostSpeed = 15f; s.ghostCastTime = 0.5f; s.ghostOb = Trap<GhostTrap>("GhostTorch", 1.2f, t => { t.damage = 150f; t.destroyTime = 6f; t.isOverlap = true; }); Overlap(s, 1, 25f); Wide(s, 2, 20f, 45f, wide); }),
            BossPrefab(7, "Mimic", 11000, 46, 38, s => { s.isBreathSkill = true; s.breathSpeed = 15f; s.breathCastTime = 0.3f; s.breathOb = Breath(); Wide(s, 2, 20f, 45f, wide); }),
            BossPrefab(8, "SkeletonGate", 5000, 0, 40, s => s.isEmptyServantMode = true, g =>
                Add<SkeletonEmpty>(g, e => { e.boss = g.GetComponent<Boss>(); e.Servant = new[] { Servant("Skeleton", 500, 18, true), Servant("SkeletonArcher", 350, 22, true) }; })),
            BossPrefab(9, "SkeletonKing", 14000, 48, 44, s =>
            {
                // Soldier deals 600 to the king when it dies, and Guard deals 800.
                Servants(s, 0, 20f, 2, new[] { Soldier("Soldier", 400, 16, 600f), Soldier("Guard", 500, 18, 800f) });
                s.isBuffSkill = true; s.buffPhase = 2; s.buffSpeed = 20f; s.buffCastTime = 0.5f;
                s.buffEffectOb = Effect("KingBuff", 1f);
                // The buff effect given to servants carries BuffToServant, with 1.5 for damage and
                // 0.8 for speed.
                Add<BuffToServant>(s.buffEffectOb, b => { b.buffDamage = 1.5f; b.buffSpeed = 0.8f; });
            }),
            BossPrefab(10, "Lizard", 14000, 50, 48, s => { Range(s, 1, 10f, circle); Servants(s, 0, 20f, 2, new[] { Servant("Lizardling", 300, 14, true) }); s.isServantSkill = false; }),
            BossPrefab(11, "SandWorm", 15000, 52, 52, s =>
            {
                // SandWorm uses two skills. Its plate throw sets no phase here, unlike KingSlime's
                // phase 1.
                s.isSandWormSkill = true; s.SandWormPhase = 1; s.sandWormSpeed = 30f; s.sandWormCastTime = 0.3f;
                s.SandWormEffectOb = Trap<SandwormTrap>("SandwormMouth", 1f, t => t.damage = 200f, life: 1f);
                s.isThrowPlateSkill = true; s.throwPlateSpeed = 8f; s.throwPlateCastTime = 1f; s.throwPlateLongTime = 6f; s.throwPlateOb = Plate();
            }),
            BossPrefab(12, "Scorpion", 15000, 54, 56, s => { Overlap(s, 1, 20f); Wide(s, 2, 20f, 40f, wide); }),
            BossPrefab(13, "KingOfNature", 18000, 56, 60, s =>
            {
                // Same breath as the Mimic, but with speed 20.
                s.isBreathSkill = true; s.breathSpeed = 20f; s.breathCastTime = 0.3f; s.breathOb = Breath();
                Wide(s, 1, 20f, 40f, wide);
                s.overlapDamage = 1.2f; s.overlapTime = 10f;
                s.rangeSpeed = 15f; s.rangeCastTime = 0.5f; s.rangeOb = circle;
            }),
        };
    }

    /// <summary>
    /// Only phase and speed vary. Cast time 0.5, damage 1.2 and time 10 are the same for every
    /// caller.
    /// </summary>
    static void Overlap(EnemySkill s, int phase, float speed)
    {
        s.isOverlapSkill = true; s.overlapPhase = phase; s.overlapSpeed = speed; s.overlapCastTime = 0.5f;
        s.overlapDamage = 1.2f; s.overlapTime = 10f;
    }

    static void Wide(EnemySkill s, int phase, float speed, float damage, GameObject effect)
    {
        // The given damage is doubled, so Flower's 40 becomes 80.
        s.isWideSkill = true; s.widePhase = phase; s.wideSpeed = speed; s.wideCastTime = 0.4f; s.wideDamage = damage * 2f; s.wideEffect = effect;
    }

    static void Range(EnemySkill s, int phase, float speed, GameObject trap)
    {
        // Cast time is fixed at 0.5. The trap is the object the skill places.
        s.isRangeSkill = true; s.rangePhase = phase; s.rangeSpeed = speed; s.rangeCastTime = 0.5f; s.rangeOb = trap;
    }

    static void Servants(EnemySkill s, int phase, float speed, int count, GameObject[] servants)
    {
        s.isServantSkill = true; s.servantPhase = phase; s.servantSpeed = speed; s.servantCastTime = 0.5f;
        // Cast time is fixed at 0.5. count and the servant prefabs come from the caller.
        s.servantCount = count; s.ServantOb = servants;
    }

    // The last boss's tails: each click on one shoots poison at the boss.
    static GameObject KonTrap()
    {
        var trap = Prefab("KON_Trap");
        var poison = Shot("Poison", 4.5f, kon: true);
        // Two tails on the tail layer, at x -6.5 and 1.2. Each starts with lastClick 3, shown as
        // "x 3", and both share one KON-mode poison shot with speed 4.5.
        foreach (var (name, x) in new[] { ("TailLeft", -6.5f), ("TailRight", 1.2f) })
        {
            var tail = Obj(name, trap, layer: LayerMask.NameToLayer("tail"));
            tail.transform.position = new Vector3(x, 0.5f, 0);
            Circle<CircleCollider2D>(tail, 0.6f, false);
            Txt(Obj("Count", tail, ui: true), "Count", "x 3");
            Add<KON_Tail>(tail, t => { t.lastClick = 3; t.poison = poison; });
        }
        return trap;
    }
}
