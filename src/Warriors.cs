/*
 * Runs a damage-dealing party member. While the game runs and the boss exists, each frame goes to
 * BigSkill if "cast" is set, to MultiAttack for Anger, and to Attack for every other division.
 * Attack picks the nearest living servant inside range but outside minRange, falling back to the
 * boss, and passes it to DamageFormula. DamageFormula either starts a cast when the big cooldown
 * is ready or lands a regular hit, and enemyOb keeps the returned target. There is no cast-bar
 * fill, so BigSkill runs on the very next frame. MultiAttack gathers up to three targets for
 * MultiDamageFormula, and Poison warriors mirror their damage-over-time into CumulativeDamage
 * through DotDealMeter.
 */
using UnityEngine;

public class Warriors : Charactor
{
    
    /// <summary>
    /// Hit effect prefab, spawned at AttackEffectPosition for every hit.
    /// </summary>
    public GameObject particleOb;
    /// <summary>
    /// Damage-over-time settings that the Poison big skill fills in and sends to the enemy; they
    /// are also read locally to count ticks.
    /// </summary>
    private DotDamage dotMeter;
    private float startDotMeterTime;
    private float startDotTickMeterTime;
    /// <summary>
    /// True while a Poison damage-over-time is being mirrored into CumulativeDamage.
    /// </summary>
    private bool isDotMeter;
    // Start is called before the first frame update
    void Start()
    {
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        servantMG = GameObject.FindGameObjectWithTag("Servant");
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        sctt = GameObject.FindGameObjectWithTag("SkillContent").GetComponent<SkillContent>();
        ani = gameObject.GetComponent<Animator>();

        float hp = stats.hp;
        hp = SubSkillUpdateSpeed(RandomSkill.HPup, hp);
        stats.hp  = hp;
        maxHP = hp;

        float moveSpeed = stats.moveSpeed;
        moveSpeed = SubSkillUpdateSpeed(RandomSkill.MovSpeed, moveSpeed);
        stats.moveSpeed = moveSpeed;

        attackStartTime = Time.time;
        bigAttackStartTime = Time.time;

        /* 레벨차이 보정(최대 +70) */
        levelCorrection = Mathf.Min(1 + (stats.itemLV - boss.stats.level) / 100f, 1.7f);
        // Together with the line above, this keeps the multiplier in [0.3, 1.7]; for example,
        // itemLV 110 against boss level 100 gives 1.1.
        levelCorrection = Mathf.Max(levelCorrection, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBuffDebuff();
        BreathUpdate();

        if (gm.GetIsStartGame() && boss)
        {
            if (stats.state != "die")
            {
                // 스킬공격
                if (ani.GetBool("cast"))
                {
                    // DamageFormula set "cast" on an earlier frame, so the big skill fires
                    // immediately with no cast-bar fill.
                    BigSkill(stats.jobDivision);

                }
                // 일반공격
                else if (stats.jobDivision == "Anger")
                {
                    MultiAttack();
                }
                else
                {
                    Attack();
                }
            }
            // This runs outside the state check, so a running meter keeps counting after this
            // warrior dies.
            if(stats.jobDivision == "Poison")
            {
                DotDealMeter();
            }
        }

        if (!boss)
        {
            ani.SetBool("cast", false);
            ani.SetBool("attack", false);
            ani.SetBool("walk", true);
        }
    }

    /* 대형스킬 */
    public void BigSkill(string jobDivision)
    {
        // Without a target the cast is reset and the skill does not run.
        if(enemyOb==null)
        {
            attackStartTime = Time.time; bigAttackStartTime = Time.time; castBar.fillAmount = 0;
            ani.SetBool("cast", false);
            return;
        }

        // Only Fight computes damage here; every other division leaves it at 0. A roll of 100 with
        // a 1.5 critical gives 150, doubled to 300; with levelCorrection 1.2 the result is 360,
        // before any NomalDamage change.
        float finalDamage = 0;
        if (jobDivision == "Fight")
        {
            finalDamage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);
            float criticalChance = stats.criticalChance;
            criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
            if (criticalChance >= Random.Range(0, 1f))
            {
                float critical = stats.criticalDamage;
                critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                finalDamage *= critical;
            }

            finalDamage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalDamage);
            finalDamage = finalDamage * 2f;
            finalDamage *= levelCorrection;
        }

        switch (jobDivision)
        {
            case "Judgment":
                // Judgment heals the warrior itself by a flat 30.
                Healed(30);

                break;
            // Defencer, Survival, Assassination and Anger do nothing here beyond the shared reset.
            case "Defencer":

                break;
            case "Survival":

                break;
            case "Assassination":
                break;
            case "Anger":
                break;
            case "Battle":
                // Base damage grows by 3.2% with every Battle big skill and compounds: after 10
                // casts it is about 1.37 times the original.
                stats.damage = stats.damage * 1.032f;

                break;
            case "Poison":
               
                // Duration is the big cooldown ÷ 2.5, the tick is the attack interval ÷ 8, and
                // tick damage is damage ÷ 2.5. With bigAttSpeed 10, attSpeed 2, damage 100 and no
                // modifiers, that gives 4 s of 40-damage ticks every 0.25 s.
                float attackSpeed = stats.attSpeed * buffdebuff.timeDistortion;
                attackSpeed = SubSkillUpdateSpeed(RandomSkill.AttSpeed, attackSpeed);

                float attackBigSpeed = stats.bigAttSpeed * buffdebuff.timeDistortion;
                attackBigSpeed = SubSkillUpdateSpeed(RandomSkill.CoolTime, attackBigSpeed);

                float nomalDamage = stats.damage;
                nomalDamage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, nomalDamage);
                nomalDamage *= levelCorrection;

                dotMeter.duration = attackBigSpeed/2.5f;
                dotMeter.tick = attackSpeed/8;
                dotMeter.tickDamage = nomalDamage/2.5f; 
                // After sending the settings to the enemy, the meter starts locally so this
                // warrior's CumulativeDamage counts the same ticks.
                enemyOb.SendMessage("DemagedDot", dotMeter, SendMessageOptions.DontRequireReceiver);
                isDotMeter = true;
                startDotMeterTime = Time.time;
                startDotTickMeterTime = Time.time;

                break;
            case "Fight":
                /* 통합지휘레이드 */
                GameObject rs = GameObject.FindGameObjectWithTag("Uplift");
                // When an Uplift raid skill object is present, it is told the damage of each Fight
                // big skill.
                CumulativeDamage += finalDamage;
                if (rs != null)
                    rs.GetComponent<RaidSkill_Uplift>().SendMessage("FighterAttacked", finalDamage);

                Instantiate(particleOb, AttackEffectPosition(transform.position, enemyOb.transform.position, stats.range), Quaternion.identity);

                enemyOb.SendMessage("Demaged", finalDamage, SendMessageOptions.DontRequireReceiver);
                ani.SetBool("attack", true);
                break;
        }

        // Every big skill restarts both cooldowns and empties the bar.
        attackStartTime = Time.time; bigAttackStartTime = Time.time; castBar.fillAmount = 0;
        ani.SetBool("cast", false);
    }

    public void DotDealMeter()
    {
        if(isDotMeter)
        {
            // At most one tick is counted per frame. The tick length is scaled by timeDistortion
            // again here, while the duration check below is not.
            if(startDotTickMeterTime + dotMeter.tick * buffdebuff.timeDistortion < Time.time)
            {
                CumulativeDamage += dotMeter.tickDamage;
                startDotTickMeterTime = Time.time;
            }

            if((startDotMeterTime+dotMeter.duration)<Time.time)
            {
                isDotMeter = false;
                // Init clears the meter settings once the duration has passed.
                dotMeter.Init();
            }
        }
    }

    /* 다중공격 (분노) */
    public void MultiAttack()
    {
        DebugCircle(transform.position, Color.yellow);

        // Servants are fetched afresh on every call, so new or removed servants are picked up
        // immediately.
        Servant[] serv = servantMG.GetComponentsInChildren<Servant>();
        bool bossOn = false;
        // Every slot starts at -1, but only the first three can ever be filled.
        int[] targetIndex = new int[serv.Length];
        int j = 0;
        for (int i = 0; i < targetIndex.Length; i++)
        {
            targetIndex[i] = -1;
        }
        for (int i = 0; i < serv.Length; i++)
        {
            if (!serv[i].GetIsDead())
            {
                if (InCircle(transform.position.x, transform.position.y,
                        serv[i].transform.position.x, serv[i].transform.position.y,
                        stats.range))
                {
                    if (InCircle(transform.position.x, transform.position.y,
                    serv[i].transform.position.x, serv[i].transform.position.y,
                    stats.minRange))
                    {
                        // Servants inside minRange are skipped rather than hit.
                        continue;
                    }
                    // The facing direction is updated for each in-range servant before the cap
                    // check, so the last one scanned decides the flip.
                    if (transform.position.x > serv[i].transform.position.x)
                    {
                        gameObject.GetComponent<SpriteRenderer>().flipX = true;
                    }
                    else
                    {
                        gameObject.GetComponent<SpriteRenderer>().flipX = false;
                    }
                    // At most three servants are targeted.
                    if (j >= 3)
                    {
                        break;
                    }
                    targetIndex[j] = i;
                    j++;
                }
            }

        }


        if (InCircle(transform.position.x, transform.position.y,
            boss.transform.position.x, boss.transform.position.y,
            stats.range))
        {
            if (!InCircle(transform.position.x, transform.position.y,
                boss.transform.position.x, boss.transform.position.y,
                stats.minRange))
            {
                // The boss is never a target while isEmptyServantMode is set.
                if (!boss.skills.isEmptyServantMode)
                {
                    if (transform.position.x > boss.transform.position.x)
                    {
                        gameObject.GetComponent<SpriteRenderer>().flipX = true;
                    }
                    else
                    {
                        gameObject.GetComponent<SpriteRenderer>().flipX = false;
                    }
                    // The boss shares the three-target cap and is added only in the idle state.
                    if (j < 3 && stats.state == "idle")
                    {
                        bossOn = true;
                        j++;
                        ani.SetBool("walk", false);
                    }
                }
            }
        }
        if (stats.state == "idle")
        {
            MultiDamageFormula(serv, targetIndex, j, bossOn);
            ani.SetBool("walk", false);
        }
        // With no target at all, the warrior moves instead.
        if (j == 0)
        {
            FindEnemyMove();
        }
    }

    /* 공격 */
    public void Attack()
    {
        DebugCircle(transform.position, Color.yellow);

        Servant[] serv = servantMG.GetComponentsInChildren<Servant>();

        // A minDistance of 0 means "unset", so the first in-range servant seeds it. Because the
        // comparison is <=, a later servant at equal distance wins.
        float minDistance = 0;
        float distance = 0;
        int nearestIndex = -1;
        for (int i = 0; i < serv.Length; i++)
        {
            if (!serv[i].GetIsDead())
            {
                if (InCircle(transform.position.x, transform.position.y,
                        serv[i].transform.position.x, serv[i].transform.position.y,
                        stats.range))
                {
                    if (InCircle(transform.position.x, transform.position.y,
                        serv[i].transform.position.x, serv[i].transform.position.y,
                        stats.minRange))
                    {
                        continue;
                    }

                    distance = LengthPts(transform.position.x, transform.position.y,
                        serv[i].transform.position.x, serv[i].transform.position.y);
                    if (minDistance == 0)
                    {
                        minDistance = distance;
                    }
                    if (distance <= minDistance)
                    {
                        nearestIndex = i;
                        minDistance = distance;
                    }
                }
            }
        }
        // Any valid servant takes priority over the boss.
        if (nearestIndex != -1)
        {
            if (serv[nearestIndex].GetIsDead())
            {
                ani.SetBool("attack", false);
            }
            else
            {
                if(stats.state == "idle")
                {
                    // enemyOb becomes null on frames where no cooldown is ready. It holds a target
                    // only after a hit or a cast start, which BigSkill reads on the next frame.
                    enemyOb = DamageFormula(serv[nearestIndex]);
                    ani.SetBool("walk", false);
                }
            }
        }
        else
        {
            if (InCircle(transform.position.x, transform.position.y,
            boss.transform.position.x, boss.transform.position.y,
            stats.range))
            {
                // The boss is attacked only outside minRange and outside isEmptyServantMode;
                // otherwise the warrior moves.
                if (!InCircle(transform.position.x, transform.position.y,
                boss.transform.position.x, boss.transform.position.y,
                stats.minRange) && !boss.skills.isEmptyServantMode)
                {
                    if (boss.GetIsDead())
                    {
                        ani.SetBool("attack", false);
                    }
                    else
                    {
                        if (stats.state == "idle")
                        {
                            enemyOb = DamageFormula(boss);
                            ani.SetBool("walk", false);
                        }
                    }



                }
                else
                {
                    FindEnemyMove();
                }

            }
            else
            {
                FindEnemyMove();
            }
        }
    }

    /* 데미지 계산 (다중) */
    private void MultiDamageFormula(Enemy[] enemy, int[] targetIndex, int targetCount, bool canHitBoss)
    {
        float attackRandomSpeed = Random.Range(stats.attSpeed * buffdebuff.timeDistortion * 0.95f, stats.attSpeed * buffdebuff.timeDistortion * 1.05f);
        attackRandomSpeed = SubSkillUpdateSpeed(RandomSkill.AttSpeed, attackRandomSpeed);
        // One interval roll and one damage roll are shared by every target of a multi-hit.
        if (attackStartTime + attackRandomSpeed < Time.time && targetCount > 0)
        {
            float finalDamage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);

            /* 치명타 공격력 */
            float criticalChance = stats.criticalChance;
            criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
            if (criticalChance >= Random.Range(0, 1f))
            {
                float critical = stats.criticalDamage;
                critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                finalDamage *= critical;
            }

            finalDamage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalDamage);

            finalDamage *= levelCorrection;
            // Lifesteal per target is the vomiting rate times damage. With a rate of 0.05 and 200
            // damage, each target heals 10, so three targets heal 30.
            float vomit = stats.vomiting;
            vomit = SubSkillUpdateSpeed(RandomSkill.Vomiting, vomit);
            vomit *= finalDamage;
            // Unfilled slots hold -1 and are skipped.
            for (int i = 0; i < enemy.Length; i++)
            {
                if (targetIndex[i] != -1)
                {
                    Instantiate(particleOb, AttackEffectPosition(transform.position, enemy[targetIndex[i]].transform.position, stats.range), Quaternion.identity);
                    enemy[targetIndex[i]].SendMessage("Demaged", finalDamage, SendMessageOptions.DontRequireReceiver);
                    if (vomit > 0)
                    {
                        Healed(vomit);
                    }
                    // CumulativeDamage gains the full damage once for each target hit.
                    CumulativeDamage += finalDamage;
                }

            }

            if (canHitBoss)
            {
                Instantiate(particleOb, AttackEffectPosition(transform.position, boss.transform.position, stats.range), Quaternion.identity);
                boss.SendMessage("Demaged", finalDamage, SendMessageOptions.DontRequireReceiver);
                if (vomit > 0)
                {
                    Healed(vomit);
                }
                CumulativeDamage += finalDamage;
            }



            ani.SetBool("attack", true);
            attackStartTime = Time.time;

        }
        else
        {
            ani.SetBool("attack", false);
        }
    }

    /* 데미지 계산 (대형스킬 제외) */
    private Enemy DamageFormula(Enemy enemy)
    {
        float attackRandomSpeed = Random.Range(stats.attSpeed * buffdebuff.timeDistortion*0.95f, stats.attSpeed * buffdebuff.timeDistortion * 1.05f);
        attackRandomSpeed = SubSkillUpdateSpeed(RandomSkill.AttSpeed, attackRandomSpeed);

        float attackBigRandomSpeed = Random.Range(stats.bigAttSpeed * buffdebuff.timeDistortion * 0.95f, stats.bigAttSpeed * buffdebuff.timeDistortion * 1.05f);
        attackBigRandomSpeed = SubSkillUpdateSpeed(RandomSkill.CoolTime, attackBigRandomSpeed);
        // The big cooldown takes priority. It sets "cast" and returns the target so BigSkill can
        // use it on the next frame.
        if (bigAttackStartTime + attackBigRandomSpeed < Time.time)
        {
            if (transform.position.x > enemy.transform.position.x)
            {
                gameObject.GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().flipX = false;
            }
            castBar.fillAmount = 0;
            ani.SetBool("cast", true);
            return enemy;
        }
        else if (attackStartTime + attackRandomSpeed < Time.time)
        {
            if (transform.position.x > enemy.transform.position.x)
            {
                gameObject.GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().flipX = false;
            }
            float finalDamage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);

            /* 치명타 공격력 */
            float criticalChance = stats.criticalChance;
            criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
            if (criticalChance >= Random.Range(0, 1f))
            {
                float critical = stats.criticalDamage;
                critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                finalDamage *= critical;
            }
            
            
            // FirstHit and LastHit receive the target, unlike the other sub-skill adjustments.
            finalDamage = SubSkillUpdateSpeed(RandomSkill.FirstHit, finalDamage, enemy);
            finalDamage = SubSkillUpdateSpeed(RandomSkill.LastHit, finalDamage, enemy);

            finalDamage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalDamage);

            
            finalDamage *= levelCorrection;
            // Damage is added to CumulativeDamage before the message is sent to the enemy.
            CumulativeDamage += finalDamage;

            if (stats.jobDivision == "Fight")
            {
                /* 통합지휘레이드 */
                GameObject rs = GameObject.FindGameObjectWithTag("Uplift");
                if (rs != null)
                    rs.GetComponent<RaidSkill_Uplift>().SendMessage("FighterAttacked", finalDamage);
            }

            Instantiate(particleOb, AttackEffectPosition(transform.position, enemy.transform.position, stats.range), Quaternion.identity);
            enemy.SendMessage("Demaged", finalDamage, SendMessageOptions.DontRequireReceiver);
            float vomit = stats.vomiting;
            vomit = SubSkillUpdateSpeed(RandomSkill.Vomiting, vomit);
            vomit *= finalDamage;
            if (vomit > 0)
            {
                Healed(vomit);
            }
            ani.SetBool("attack", true);
            attackStartTime = Time.time;
            return enemy;
        }
        else
        {
            ani.SetBool("attack", false);
            // A null result means no cooldown was ready this frame.
            return null;
        }
    }

    /* 공격 위치 찾기 */
    private bool FindAttackPlace()
    {
        for (int i = 0; i < charactors.Length; i++)
        {
            // Members with the same stats.name as this warrior are treated as itself and skipped.
            if (stats.name != charactors[i].stats.name)
            {
                if (!charactors[i].GetAnimator().GetBool("walk"))
                {
                    if (InCircle(transform.position.x, transform.position.y,
                        charactors[i].transform.position.x, charactors[i].transform.position.y,
                        stats.minRange))
                    {
                        Vector2 TPoint = charactors[i].transform.position - transform.position;
                        // Crossing with Vector3.back turns the offset 90° in the XY plane: (x, y)
                        // becomes (−y, x). A member to the right therefore pushes this warrior
                        // upward.
                        TPoint = Vector3.Cross(TPoint, Vector3.back);
                        TPoint.Normalize();
                        // This steps sideways at half move speed and returns false. The method
                        // returns true only when no standing member is within minRange.
                        transform.position = new Vector3(transform.position.x + (stats.moveSpeed / 2) * TPoint.x * Time.deltaTime, transform.position.y + (stats.moveSpeed / 2) * TPoint.y * Time.deltaTime, 0);
                        ani.SetBool("walk", true);
                        return false;
                    }
                }
            }
        }

        return true;
    }
}
