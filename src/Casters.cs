/*
 * Drives a ranged caster each frame: it picks the nearest live servant or the boss inside a ring
 * between minRange and range, fires basic projectiles on an attack cooldown, and on a separate
 * cooldown starts a cast that ends in BigSkill. Update routes control: while the animator's "cast"
 * flag is set, Mental resolves BigSkill at once and other jobs fill castBar first; otherwise
 * Attack runs, which calls DamageFormula to choose between starting a cast, shooting, or doing
 * nothing. DamageFormula's return value is stored in enemyOb and is the target BigSkill later
 * fires at. Start must run before Update, since it caches scene objects, applies sub-skill bonuses
 * and sets levelCorrection.
 */
using UnityEngine;

public class Casters : Charactor
{
    /// <summary>
    /// Template for basic shots. Its Projectile fields, rotation, scale and, for Mental, sprite
    /// color are written on the template before each Instantiate, so the spawned copy is created
    /// with those values.
    /// </summary>
    public GameObject magicOb;
    /// <summary>
    /// Template for the finishing shot of a cast; the Fire branch reads a Projectile_FireBall
    /// component from it, the Ice branch a Projectile.
    /// </summary>
    public GameObject bigMagicOb;

    /// <summary>
    /// Mental bonus stacks, from 0 to 5; each stack raised stats.damage and all are cleared when
    /// Update restores firstDamage.
    /// </summary>
    int mentalStack = 0;
    /// <summary>
    /// Damage as it stood at the end of Start, used to undo Mental's stacking.
    /// </summary>
    float firstDamage = 0;
    void Start()
    {
        // Scene objects are looked up by tag once; if a tagged object is absent here, the chained
        // GetComponent calls fail.
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        servantMG = GameObject.FindGameObjectWithTag("Servant");
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        sctt = GameObject.FindGameObjectWithTag("SkillContent").GetComponent<SkillContent>();
        ani = this.gameObject.GetComponent<Animator>();
        
        // HP and move speed pass through SubSkillUpdateSpeed once, and maxHP takes the adjusted
        // HP.
        float hp = stats.hp;
        hp = SubSkillUpdateSpeed(RandomSkill.HPup, hp);
        stats.hp = hp;
        maxHP = hp;

        float moveSpeed = stats.moveSpeed;
        moveSpeed = SubSkillUpdateSpeed(RandomSkill.MovSpeed, moveSpeed);
        stats.moveSpeed = moveSpeed;
        
        // Stored before any Mental stack exists. Both cooldown clocks start now, so the first
        // basic shot and the first cast each wait a full interval after Start.
        firstDamage = stats.damage;
        attackStartTime = Time.time;
        bigAttackStartTime = Time.time;

        // Each level of gap between itemLV and the boss level changes damage by 1%, clamped to
        // 0.3..1.7: itemLV 50 against boss level 30 gives 1.2, while a gap of +90 would give 1.9
        // and is cut to 1.7.
        levelCorrection = Mathf.Min(1 + (stats.itemLV - boss.stats.level) / 100f, 1.7f);
        levelCorrection = Mathf.Max(levelCorrection, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {
        // Buff, debuff and breath updates run every frame, even before the game starts or after
        // death.
        UpdateBuffDebuff();
        BreathUpdate();

        // Combat runs only once the game has started, while a boss exists and this caster's state
        // is not "die".
        if (gm.GetIsStartGame() && boss && stats.state != "die")
        {
            if (ani.GetBool("cast"))
            {
                // Mental has no cast time: the cast flag set by DamageFormula is resolved the next
                // time Update sees it.
                if (stats.jobDivision == "Mental")
                {
                    BigSkill(stats.jobDivision);
                }
                else
                {
                    // Fill per frame grows as timeDistortion drops below 1: castSpeed 0.5 with
                    // timeDistortion 0.8 gives a factor of 1.2, so the bar gains 0.6 per second
                    // and fills in about 1.7 s; at timeDistortion 1 it gains plain castSpeed per
                    // second.
                    float castSpeed = stats.castSpeed * (1 + (1-buffdebuff.timeDistortion)) * Time.deltaTime;
                    castSpeed = SubSkillUpdateSpeed(RandomSkill.CastSpeed, castSpeed);
                    castBar.fillAmount += castSpeed;
                    if (castBar.fillAmount >= 1)
                    {
                        BigSkill(stats.jobDivision);
                    }
                }
            }
            else
            {
                // Any state other than "idle" restores the damage stored in Start and clears
                // Mental's stacks, so stacking only lasts while the caster keeps attacking from
                // idle.
                if (stats.state != "idle")
                {
                    stats.damage = firstDamage;
                    mentalStack = 0;
                }

                Attack();
            }
        }
        // With no boss left, combat animations are dropped and the walk animation is shown.
        if (!boss)
        {
            ani.SetBool("cast", false);
            ani.SetBool("attack", false);
            ani.SetBool("walk", true);
        }
    }

    /// <summary>
    /// Resolves a finished cast. Ice and Fire roll damage and launch bigMagicOb at enemyOb, Mental
    /// gains a stack, and Jinny and Sniping do nothing. Every path, including the early return,
    /// restarts both cooldowns, empties castBar and clears the cast flag, so the next cast waits a
    /// full interval.
    /// </summary>
    public void BigSkill(string jobDivision)
    {
        // If the target stored when the cast began is gone, the cast is cancelled with the same
        // reset and no projectile.
        if (enemyOb == null)
        {
            attackStartTime = Time.time;
            bigAttackStartTime = Time.time;
            castBar.fillAmount = 0;
            ani.SetBool("cast", false);
            return;
        }

        // Damage is rolled only for Ice and Fire: base ±10%, a critical roll against the
        // sub-skill-adjusted chance, the NomalDamage sub-skill, then levelCorrection. For other
        // jobs it stays 0.
        float damage = 0;
        if (jobDivision == "Ice" || jobDivision == "Fire")
        {
            damage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);
            float criticalChance = stats.criticalChance;
            criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
            if (criticalChance >= Random.Range(0f, 1f))
            {
                float criticalDamage = stats.criticalDamage;
                criticalDamage = SubSkillUpdateSpeed(RandomSkill.CriDamage, criticalDamage);
                damage *= criticalDamage;
            }
            damage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, damage);
            damage *= levelCorrection;
        }

        switch (jobDivision)
        {
            case "Jinny":
                break;

            case "Sniping":
                break;

            case "Mental":
                // Each stack adds a tenth of the current damage, so stacks compound: 100 becomes
                // 110, then 121, and about 161 after the fifth and last stack.
                if (mentalStack < 5)
                {
                    mentalStack++;
                    stats.damage = (stats.damage/10) + (1 * stats.damage);
                }
                break;

            case "Fire":
                {
                    // Fire's finishing shot keeps the rolled damage, while Ice's is tripled.
                    damage *= 1;
                    Vector3 vFire = enemyOb.transform.position - transform.position;
                    vFire.Normalize();
                    // Fields are set on the template before Instantiate so the fireball is created
                    // with them; it spawns 0.95 units from the caster toward the target.
                    bigMagicOb.GetComponent<Projectile_FireBall>().lastMode = true;
                    bigMagicOb.GetComponent<Projectile_FireBall>().lastAngle = new Vector3(0, 0, (-GetAngle(transform.position.x, transform.position.y, enemyOb.transform.position.x, enemyOb.transform.position.y)) + 90);
                    bigMagicOb.GetComponent<Projectile_FireBall>().damage = damage;
                    bigMagicOb.GetComponent<Projectile_FireBall>().dir = vFire;
                    bigMagicOb.GetComponent<Projectile_FireBall>().castCharactor = this.gameObject;
                    bigMagicOb.transform.localScale = new Vector3(1f, 1f, 1f);
                    Instantiate(bigMagicOb, transform.position + (vFire * 0.95f), Quaternion.identity);
                    break;
                }

            case "Ice":
                {
                    damage *= 3;
                    Vector3 v = enemyOb.transform.position - transform.position;
                    v.Normalize();
                    // Same setup as Fire, but through Projectile and without resetting the
                    // template's scale.
                    bigMagicOb.GetComponent<Projectile>().lastMode = true;
                    bigMagicOb.GetComponent<Projectile>().lastAngle = new Vector3(0, 0, (-GetAngle(transform.position.x, transform.position.y, enemyOb.transform.position.x, enemyOb.transform.position.y)) + 90);
                    bigMagicOb.GetComponent<Projectile>().damage = damage;
                    bigMagicOb.GetComponent<Projectile>().dir = v;
                    bigMagicOb.GetComponent<Projectile>().castCharactor = this.gameObject;
                    Instantiate(bigMagicOb, transform.position + (v * 0.95f), Quaternion.identity);
                    break;
                }
        }

        attackStartTime = Time.time;
        bigAttackStartTime = Time.time;
        castBar.fillAmount = 0;
        ani.SetBool("cast", false);
    }

    /// <summary>
    /// Chooses a target and hands it to DamageFormula. Servants are considered only when
    /// gm.isTargetBoss or the boss's isEmptyServantMode is set; the boss is considered only when no
    /// servant qualified and isEmptyServantMode is off. A target counts only inside range and
    /// outside minRange; with none, FindEnemyMove runs instead.
    /// </summary>
    public void Attack()
    {
        DebugCircle(transform.position, Color.yellow);

        // Servants are collected again from servantMG's children on every call.
        Servant[] servants = servantMG.GetComponentsInChildren<Servant>();
        float minDistance = 0f;
        float distance = 0f;
        int servantIndex = -1;
        for (int i = 0; i < servants.Length; ++i)
        {
            if (servants[i].GetIsDead() == false)
            {
                if (gm.isTargetBoss || boss.skills.isEmptyServantMode)
                {
                    if (InCircle(transform.position.x, transform.position.y, servants[i].transform.position.x, servants[i].transform.position.y, stats.range) && InCircle(transform.position.x, transform.position.y, servants[i].transform.position.x, servants[i].transform.position.y, stats.minRange) == false)
                    {
                        distance = LengthPts(transform.position.x, transform.position.y, servants[i].transform.position.x, servants[i].transform.position.y);
                        // A minDistance of 0 means nothing is chosen yet, so the first in-range
                        // servant seeds the minimum. Ties go to the later servant because the check
                        // uses <=.
                        if (minDistance == 0)
                            minDistance = distance;
                        if (distance <= minDistance)
                        {
                            servantIndex = i;
                            minDistance = distance;
                        }
                    }
                }
            }
        }
        if (servantIndex != -1)
        {
            if (servants[servantIndex].GetIsDead())
            {
                ani.SetBool("attack", false);
                return;
            }

            // Attacks start only from the idle state; in any other state a target may be found,
            // but enemyOb is left unchanged.
            if (stats.state == "idle")
            {
                ani.SetBool("walk", false);
                // enemyOb becomes null whenever DamageFormula neither starts a cast nor fires.
                enemyOb = DamageFormula(servants[servantIndex]);
            }
        }
        else
        {
            if (InCircle(transform.position.x, transform.position.y, boss.transform.position.x, boss.transform.position.y, stats.range) && InCircle(transform.position.x, transform.position.y, boss.transform.position.x, boss.transform.position.y, stats.minRange) == false && boss.skills.isEmptyServantMode == false)
            {
                if (boss.GetIsDead())   
                {
                    ani.SetBool("attack", false);
                    return;
                }

                if (stats.state == "idle")
                {
                    ani.SetBool("walk", false);
                    enemyOb = DamageFormula(boss);
                }
            }
            else
            {
                FindEnemyMove();
            }
        }
    }

    /// <summary>
    /// Decides what happens against a target this frame and returns it only when something was
    /// started. The cast cooldown is checked first, so when both timers have expired the cast wins.
    /// Both intervals are randomised ±5% and scaled by timeDistortion: attSpeed 2 with
    /// timeDistortion 0.8 gives 1.52 to 1.68 s before sub-skills.
    /// </summary>
    Enemy DamageFormula(Enemy enemy)
    {
        float attSpeed = Random.Range(this.stats.attSpeed * buffdebuff.timeDistortion * 0.95f, this.stats.attSpeed * buffdebuff.timeDistortion * 1.05f);
        attSpeed = SubSkillUpdateSpeed(RandomSkill.AttSpeed, attSpeed);
        float bigAttSpeed = Random.Range(this.stats.bigAttSpeed * buffdebuff.timeDistortion * 0.95f, this.stats.bigAttSpeed * buffdebuff.timeDistortion * 1.05f);
        bigAttSpeed = SubSkillUpdateSpeed(RandomSkill.CoolTime, bigAttSpeed);

        // Sniping never starts a cast. The sprite is flipped when the target lies to the left.
        if (stats.jobDivision != "Sniping" && bigAttackStartTime + bigAttSpeed < Time.time)
        {
            if (transform.position.x > enemy.transform.position.x)
                this.gameObject.GetComponent<SpriteRenderer>().flipX = true;
            else
                this.gameObject.GetComponent<SpriteRenderer>().flipX = false;
            castBar.fillAmount = 0;
            ani.SetBool("cast", true);

            return enemy;
        }
        else
        {
            // Fire skips basic shots and acts only through casts.
            if (stats.jobDivision != "Fire")
            {
                if (attackStartTime + attSpeed < Time.time)
                {
                    if (transform.position.x > enemy.transform.position.x)
                        this.gameObject.GetComponent<SpriteRenderer>().flipX = true;
                    else
                        this.gameObject.GetComponent<SpriteRenderer>().flipX = false;

                    // Shot damage is base ±10%, then the critical roll, then FirstHit and LastHit
                    // (which also receive the target), NomalDamage and levelCorrection, in that
                    // order.
                    float damage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);
                    float criticalChance = stats.criticalChance;
                    criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
                    if (criticalChance >= Random.Range(0f, 1f))
                    {
                        float criticalDamage = stats.criticalDamage;
                        criticalDamage = SubSkillUpdateSpeed(RandomSkill.CriDamage, criticalDamage);
                        damage *= criticalDamage;
                    }

                    damage = SubSkillUpdateSpeed(RandomSkill.FirstHit, damage, enemy);
                    damage = SubSkillUpdateSpeed(RandomSkill.LastHit, damage, enemy);
                    damage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, damage);
                    damage *= levelCorrection;

                    Vector3 v = enemy.transform.position - transform.position;
                    v.Normalize();
                    // The template is configured, then cloned 0.95 units toward the target with
                    // the computed rotation.
                    magicOb.GetComponent<Projectile>().destination = new Vector2(enemy.transform.position.x, enemy.transform.position.y);
                    magicOb.transform.eulerAngles = new Vector3(0, 0, (-GetAngle(transform.position.x, transform.position.y, enemy.transform.position.x, enemy.transform.position.y)) + 90);
                    magicOb.GetComponent<Projectile>().lastMode = false;
                    magicOb.GetComponent<Projectile>().damage = damage;
                    magicOb.GetComponent<Projectile>().dir = v;
                    magicOb.GetComponent<Projectile>().castCharactor = this.gameObject;
                    magicOb.transform.localScale = new Vector3(1f, 1f, 1f);

                    // Mental's shot color shows its stack count: 0 or 1 white, 2 yellow, 3 green,
                    // 4 blue, 5 black.
                    if (stats.jobDivision == "Mental")
                    {
                        if (mentalStack <= 1)
                            magicOb.GetComponent<SpriteRenderer>().color = Color.white;
                        else if (mentalStack == 2)
                            magicOb.GetComponent<SpriteRenderer>().color = Color.yellow;
                        else if (mentalStack == 3)
                            magicOb.GetComponent<SpriteRenderer>().color = Color.green;
                        else if (mentalStack == 4)
                            magicOb.GetComponent<SpriteRenderer>().color = Color.blue;
                        else if (mentalStack >= 5)
                            magicOb.GetComponent<SpriteRenderer>().color = Color.black;
                    }
                    
                    Instantiate(magicOb, transform.position + (v * 0.95f), Quaternion.Euler(magicOb.transform.eulerAngles));
                    ani.SetBool("attack", true);
                    attackStartTime = Time.time;

                    return enemy;
                }
                else
                {
                    // Mental keeps its attack animation on between shots.
                    if (stats.jobDivision != "Mental")
                        ani.SetBool("attack", false);
                }
            }
        }



        // Reached when neither timer has run out, or for Fire when only the attack timer has.
        return null;
    }
}
