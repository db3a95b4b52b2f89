/*
 * Drives a boss each frame. Pattern turns the health bar's fill into a phase and retunes stats or
 * skill cooldowns. Update then advances at most one cast bar, and when no cast is running, Attack
 * picks a target and either starts the first ready skill or triggers the basic attack animation.
 * Each skill is gated by values held in skills: an enabled flag, a minimum phase, and a start
 * timestamp plus cooldown. agroIndex, chosen by Attack, is shared with the damage methods and with
 * the tracked position and facing of the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boss : Enemy
{
    /// <summary>
    /// Selects the Pattern branch, the servant spawn mode and the breath animation for
    /// KingOfNature, and is passed to several effect-spawning calls.
    /// </summary>
    public BossName bossNum;
    /// <summary>
    /// Recomputed from the health bar by Pattern every active frame, so a value set in the
    /// Inspector is overwritten; Attack compares it with each skill's minimum phase.
    /// </summary>
    public int phase;
    /// <summary>
    /// Post-incremented when a ghost trap is made, so the first trap gets 0, the next 1, and so on.
    /// </summary>
    private int ghostCount;
    private void Start()
    {
        // maxHP is copied from stats.hp here, so a spawner's changes to stats.hp made right after
        // instantiation still count toward full health.
        maxHP = stats.hp;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        ani = gameObject.GetComponent<Animator>();
        sr = gameObject.GetComponent<SpriteRenderer>();
        // The party array is fetched once; agroIndex indexes into it, so its order is the order
        // targeting walks through.
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        servantsParentGameObject = GameObject.FindGameObjectWithTag("Servant");
        if (targetEffect)
        {
            Instantiate(targetEffect, transform);
        }
        // Every skill timestamp starts at spawn, so no skill can start until its full cooldown has
        // passed after the boss appears.
        skills.overlapStartTime = Time.time;
        skills.breathStartTime = Time.time;
        skills.rangeStartTime = Time.time;
        skills.servantStartTime = Time.time;
        skills.wideStartTime = Time.time;
        skills.throwPlateStartTime = Time.time;
        skills.ghostStartTime = Time.time;
        skills.buffStartTime = Time.time;
        skills.sandWormStartTime = Time.time;
    }
    private void Update()
    {
        // Nothing below runs, not even phase checks or dot pain, until both game-manager flags are
        // true.
        if (gm.GetIsStartGame() && gm.GetIsStartMove())
        {
            Pattern(bossNum);
            // The cast animation is switched on first and only the final else branch turns it off,
            // so it stays on for every frame a cast bar is filling.
            ani.SetBool("cast", true);
            // The flags are tested in a fixed order and only the first set one advances, so a cast
            // queued behind another waits until that one fires.
            if (skills.isOverlapCast)
            {

                // The cast time acts as a fill rate per second: with overlapCastTime 0.5 the bar
                // gains 0.5 each second and fires after about 2 seconds, so larger values cast
                // faster. When the bar fires, the effect is applied, the flag is cleared and the
                // bar is emptied.
                castBar.fillAmount += skills.overlapCastTime * Time.deltaTime;
                // Image.fillAmount is clamped to 1, so the bar stops at exactly 1 and this test
                // fires.
                if (castBar.fillAmount >= 1.0f)
                {
                    Debuff(skills.overlapDamage, skills.overlapTime, skills.isOverlapWide);
                    skills.isOverlapCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else if (skills.isWideCast)
            {
                castBar.fillAmount += skills.wideCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    WideAttack(skills.wideDamage, bossNum);
                    skills.isWideCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else if (skills.isRangeCast)
            {
                castBar.fillAmount += skills.rangeCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    MakeTrap(skills.rangeOb);
                    skills.isRangeCast = false;
                    castBar.fillAmount = 0;

                }
            }
            else if (skills.isThrowPlateCast)
            {
                castBar.fillAmount += skills.throwPlateCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    MakeThrowPlate(skills.throwPlateOb, skills.throwPlateLongTime, bossNum);
                    skills.isThrowPlateCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else if (skills.isBreathCast)
            {
                // Only KingOfNature holds the breath animation on while its bar fills, and it is
                // switched off just before BreathEnd.
                if (bossNum == BossName.KingOfNature)
                {
                    ani.SetBool("breath", true);
                }
                castBar.fillAmount += skills.breathCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    if (bossNum == BossName.KingOfNature)
                    {
                        ani.SetBool("breath", false);
                    }
                    skills.isBreathCast = false;
                    castBar.fillAmount = 0;
                    BreathEnd();
                }
            }
            else if (skills.isServantCast)
            {
                castBar.fillAmount += skills.servantCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    // BlueSlime and Lizard spawn from the first servant prefab in side-up mode.
                    // SkeletonKing picks one of the first two prefabs, since the integer
                    // Random.Range excludes 2. Every other boss spawns the first prefab in random
                    // mode.
                    if (bossNum == BossName.BlueSlime || bossNum == BossName.Lizard)
                    {
                        MakeServant(skills.ServantOb[0], servantIndex, skills.servantCount, MakeSevantMode.SideUp, bossNum);
                    }
                    else if (bossNum == BossName.SkeletonKing)
                    {
                        MakeServant(skills.ServantOb[Random.Range(0, 2)], servantIndex, skills.servantCount, MakeSevantMode.Random, bossNum);
                    }
                    else
                    {
                        MakeServant(skills.ServantOb[0], servantIndex, skills.servantCount, MakeSevantMode.Random, bossNum);
                    }
                    // servantIndex grows after every summon, so each wave receives a distinct
                    // index.
                    servantIndex++;
                    skills.isServantCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else if (skills.isGhostCast)
            {
                castBar.fillAmount += skills.ghostCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    MakeGhostTrap(skills.ghostOb, ghostCount++);
                    skills.isGhostCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else if (skills.isBuffCast)
            {
                castBar.fillAmount += skills.buffCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    MakeBuffEffect(skills.buffEffectOb);
                    skills.isBuffCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else if (skills.isSandWormCast)
            {
                castBar.fillAmount += skills.sandWormCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    MakeSandWormEffect(skills.SandWormEffectOb);
                    skills.isSandWormCast = false;
                    castBar.fillAmount = 0;
                }
            }
            else
            {
                // Attack runs only on frames with no cast in progress, so a casting boss neither
                // chooses skills nor swings.
                ani.SetBool("cast", false);
                Attack();
            }
            // Runs on every active frame, whether or not a cast is in progress.
            DotPain();
            // The target's position and flipX are copied each frame; when Attack found no living
            // target, the last copied values stay.
            if (agroIndex != -1)
            {
                agroPosition = charactors[agroIndex].transform.position;
                agroFlipX = charactors[agroIndex].GetComponent<SpriteRenderer>().flipX;
            }
        }
    }
    private void Attack()
    {
        float max = 0f;
        bool haveAgro = false;
        agroIndex = -1;
        if (isDead)
        {
            return;
        }
        // Among living members a tank beats any non-tank. The first living tank is taken, and a
        // later tank replaces it only if its stats.haveAgro is set. Without a tank, the non-tank
        // with the highest cumulative damage wins. Example: dealers with 0, 40 and 25 damage give
        // index 0, then 1, and 1 stays.
        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.state != "die")
            {
                if (charactors[i].stats.damageType == "tank")
                {
                    if (charactors[i].stats.haveAgro)
                    {
                        agroIndex = i;
                        haveAgro = true;
                    }
                    if(!haveAgro)
                    {
                        agroIndex = i;
                        haveAgro = true;
                    }
                }
                else if (max < charactors[i].GetCumulativeDamage())
                {
                    if (!haveAgro)
                    {
                        agroIndex = i;
                        max = charactors[i].GetCumulativeDamage();
                    }
                }
                else if (agroIndex == -1)
                {
                    agroIndex = i;
                }
            }
        }
        // With no living member, agroIndex stays -1 and no skill or attack starts.
        if (agroIndex == -1)
        {
            return;
        }
        // The basic-attack interval varies by ±3% each frame; with attSpeed 2.0 it lies between
        // 1.94 and 2.06 seconds, and isWidespread halves it.
        float attSpeed = Random.Range(stats.attSpeed * 0.97f, stats.attSpeed * 1.03f);
        if (skills.isWidespread)
        {
            attSpeed *= 0.5f;
        }

        // Skills are checked in a fixed priority. The first one that is enabled, allowed in the
        // current phase and off cooldown wins and ends this frame's decision, so a ready
        // high-priority skill delays the others and the basic attack. Starting a skill resets its
        // timestamp, so its cooldown counts from the start of the cast, not its end.
        if (skills.isOverlapSkill && skills.overlapPhase <= phase && skills.overlapStartTime + skills.overlapSpeed < Time.time)
        {
            skills.isOverlapCast = true;
            skills.overlapStartTime = Time.time;
            return;
        }
        else if (skills.isWideSkill && skills.widePhase <= phase && skills.wideStartTime + skills.wideSpeed < Time.time)
        {
            skills.isWideCast = true;
            skills.wideStartTime = Time.time;
            return;
        }
        else if (skills.isBreathSkill && skills.breathPhase <= phase && skills.breathStartTime + skills.breathSpeed < Time.time)
        {
            // The breath is spawned at once by MakeBreath instead of setting isBreathCast, so it
            // has no cast bar on this path.
            MakeBreath(skills.breathOb, bossNum);
            skills.breathStartTime = Time.time;
            return;
        }
        else if (skills.isRangeSkill && skills.rangePhase <= phase && skills.rangeStartTime + skills.rangeSpeed < Time.time)
        {
            skills.isRangeCast = true;
            skills.rangeStartTime = Time.time;
            return;
        }
        else if (skills.isThrowPlateSkill && skills.throwPlatePhase <= phase && skills.throwPlateStartTime + skills.throwPlateSpeed < Time.time)
        {
            skills.isThrowPlateCast = true;
            skills.throwPlateStartTime = Time.time;
            return;
        }
        else if (skills.isServantSkill && skills.servantPhase <= phase && skills.servantStartTime + skills.servantSpeed - skills.servantMinTime < Time.time)
        {
            // servantMinTime shortens only the next servant cooldown: with servantSpeed 30 and
            // servantMinTime 10, the summon starts 20 seconds after the last one. servantMinTime
            // is then zeroed, so later cooldowns are the full 30.
            skills.isServantCast = true;
            skills.servantStartTime = Time.time;
            skills.servantMinTime = 0;
            return;
        }
        else if (skills.isGhostSkill && skills.ghostPhase <= phase && skills.ghostStartTime + skills.ghostSpeed < Time.time)
        {
            skills.isGhostCast = true;
            skills.ghostStartTime = Time.time;
            return;
        }
        else if (skills.isBuffSkill && skills.buffPhase <= phase && skills.buffStartTime + skills.buffSpeed < Time.time)
        {
            skills.isBuffCast = true;
            skills.buffStartTime = Time.time;
            return;
        }
        else if (skills.isSandWormSkill && skills.SandWormPhase <= phase && skills.sandWormStartTime + skills.sandWormSpeed < Time.time)
        {
            skills.isSandWormCast = true;
            skills.sandWormStartTime = Time.time;
            return;
        }
        else if (attackStartTime + attSpeed < Time.time)
        {
            // Only the animation flags change here; damage is applied by AttackDemage or
            // AttackScorpionDemage.
            ani.SetBool("attack", true);
            ani.SetBool("cast", false);
            attackStartTime = Time.time;
        }
        else
        {
            // The attack flag is lowered again on the next frame in which no skill starts and the
            // interval has not passed.
            ani.SetBool("attack", false);
        }
    }
    /// <summary>
    /// Rolls damage within ±5% of stats.damage, five times larger while isWidespread is on: damage
    /// 100 gives 95 to 105, or 475 to 525. CumulativeDamage grows even when there is no living
    /// target.
    /// </summary>
    public void AttackDemage()
    {
        float Damage = Random.Range(stats.damage * 0.95f, stats.damage * 1.05f);
        if (skills.isWidespread)
            Damage *= 5f;

        CumulativeDamage += Damage;
        // agroIndex is -1 once the boss or the whole party has died; the hit then lands on nobody.
        if(agroIndex != -1 && charactors[agroIndex].stats.state != "die")
            charactors[agroIndex].SendMessage("Demaged", Damage, SendMessageOptions.DontRequireReceiver);
    }   
    /// <summary>
    /// Counts every party member within 2 units of the boss, dead ones included. With six or more
    /// in range, each living one in range is hit, CumulativeDamage grows once per member in range,
    /// and the wide skill's cooldown restarts. Otherwise only the current target is hit. Example:
    /// six members at 1.5 units take six hits, and the wide skill waits its full wideSpeed again.
    /// </summary>
    public void AttackScorpionDemage()
    {
        int cnt = 0;
        float Damage = Random.Range(stats.damage * 0.95f, stats.damage * 1.05f);
        if (skills.isWidespread)
            Damage *= 5f;

        for (int i = 0; i < charactors.Length; i++)
        {
            if (Vector2.Distance(transform.position, charactors[i].transform.position) <= 2.0f)
            {
                cnt++;
            }
        }
        if (cnt >= 6)
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                if (Vector2.Distance(transform.position, charactors[i].transform.position) <= 2.0f)
                {
                    if(charactors[i].stats.state != "die")
                        charactors[i].SendMessage("Demaged", Damage, SendMessageOptions.DontRequireReceiver);
                    CumulativeDamage += Damage;
                }
            }
            skills.wideStartTime = Time.time;
        }

        else
        {
            if (agroIndex != -1 && charactors[agroIndex].stats.state != "die")
                charactors[agroIndex].SendMessage("Demaged", Damage, SendMessageOptions.DontRequireReceiver);
            CumulativeDamage += Damage;
        }

    }
    /// <summary>
    /// Runs every active frame: it maps the health-bar fill to a phase using per-boss thresholds,
    /// then writes phase-specific values. A value written in one phase is not restored when the
    /// phase changes, so Slime keeps attSpeed 2.1 from phase 1 after entering phase 2. These writes
    /// replace the spawner's hard-mode values; for example, KingSlime's hard-mode throwPlateSpeed 6
    /// becomes 5 in phase 2.
    /// </summary>
    private void Pattern(BossName bossName)
    {
        switch (bossName)
        {
            case BossName.Slime:
                // For Slime, a fill of 0.55 is below 0.7 but at least 0.4, so phase 1; a fill of
                // 0.2 gives phase 2. The last test (>= 0) catches any remaining fill, since
                // fillAmount never drops below 0.
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.4f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.stats.attSpeed = 2.1f;
                }
                else if (phase == 2)
                {
                    this.skills.overlapSpeed = 17f;
                }
                break;
            case BossName.BlueSlime:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.4f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.stats.attSpeed = 2f;
                }
                else if (phase == 2)
                {
                    // In phase 2, BlueSlime summons 4 servants per wave in hard mode and 3
                    // otherwise, replacing the spawner's hard-mode count.
                    if (Global.isHardMode == true)
                    {
                        this.skills.servantCount = 4;
                    }
                    else
                    {
                        this.skills.servantCount = 3;
                    }
                }
                break;

            case BossName.KingSlime:
                if (hpBar.fillAmount >= 0.8f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.3f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.stats.attSpeed = 2f;

                }
                else if (phase == 2)
                {
                    this.skills.throwPlateSpeed = 5f;
                }
                break;

            case BossName.DarknessTree:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.3f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.skills.rangeSpeed = 10.0f;
                }
                else if (phase == 2)
                {
                    this.skills.rangeSpeed = 5.0f;
                }
                break;

            case BossName.Flower:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.3f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.skills.wideSpeed = 10f;

                }
                else if (phase == 2)
                {
                    this.skills.wideSpeed = 5f;

                }
                break;


            case BossName.HeartOfTree:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.3f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.skills.rangeSpeed = 10.0f;
                }
                else if (phase == 2)
                {
                    this.skills.servantSpeed = 40.0f;
                }
                break;
            
            // Ghost reaches phase 2 only below 0.15, and nothing is written for phase 2, so
            // attSpeed 4.5 from phase 1 stays.
            case BossName.Ghost:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.15f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.stats.attSpeed = 4.5f;
                }
                break;


            case BossName.Mimic:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.15f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.stats.attSpeed = 2.8f;
                    this.skills.breathSpeed = 12f;
                }
                break;



            case BossName.SkeletonKing:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.35f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.stats.attSpeed = 3.0f;
                }
                break;


            // Lizard, Scorpion and KingOfNature only set phase; the change shows through the
            // skills whose minimum phase Attack checks.
            case BossName.Lizard:
                if (hpBar.fillAmount >= 0.8f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.4f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                break;

            case BossName.SandWorm:
                if (hpBar.fillAmount >= 0.6f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.10f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                if (phase == 1)
                {
                    this.skills.throwPlateSpeed = 3.5f;
                }
                else if(phase == 2)
                {
                    // This fixed 25 replaces the sandWormSpeed that hard mode lowered at spawn.
                    this.skills.sandWormSpeed = 25f;
                }
                break;

            case BossName.Scorpion:
                if (hpBar.fillAmount >= 0.7f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.3f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                break;

            case BossName.KingOfNature:
                if (hpBar.fillAmount >= 0.8f)
                {
                    phase = 0;
                }
                else if (hpBar.fillAmount >= 0.4f)
                {
                    phase = 1;
                }
                else if (hpBar.fillAmount >= 0.0f)
                {
                    phase = 2;
                }
                break;




        }

        
    }
}
