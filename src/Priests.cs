/*
 * Runs a healer party member each frame, and casts only once the boss exists and the game has
 * started. When it is not casting, Heal scans party members in range and stores the most hurt one
 * in emergencyIndex, with a tank at or below 30% winning outright. It then either starts a cast by
 * setting the animator's "cast" flag, or sends a regular "Healed" message when its cooldown has
 * elapsed. While "cast" is set, Update fills the cast bar, and Medical priests call StrawHeal for
 * small repeated heals as it fills. When the bar is full, BigSkill applies the job's big heal and
 * resets the timers, the bar and the flag. emergencyIndex, medicalStartTime and the inherited
 * attack timers carry over between frames and are shared by all of these methods.
 */
using UnityEngine;

public class Priests : Charactor
{
    /// <summary>
    /// Prefab spawned at the priest's position once for every member the Jinny big skill heals.
    /// </summary>
    public GameObject jinnyEffect;

    /// <summary>
    /// Position of the current heal target. It is refreshed by Heal and StrawHeal and only written
    /// in this class.
    /// </summary>
    public Vector2 strawPos;

    /// <summary>
    /// Time of the last channelled heal tick. Heal also sets it when a cast starts, so the first
    /// tick waits a full interval.
    /// </summary>
    private float medicalStartTime;
    /// <summary>
    /// Index into charactors of the current heal target. It is -1 until Heal first picks someone
    /// and is never set back to -1 here, so the last pick persists across frames.
    /// </summary>
    private int emergencyIndex = -1;

    private void Start()
    {
        // Each lookup expects an object with the given tag in the scene.
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        servantMG = GameObject.FindGameObjectWithTag("Servant");
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        sctt = GameObject.FindGameObjectWithTag("SkillContent").GetComponent<SkillContent>();
        ani = gameObject.GetComponent<Animator>();

        // The HPup sub-skill adjusts starting HP, and maxHP takes the adjusted value, so the
        // priest begins at full health including the bonus.
        float hp = stats.hp;
        hp = SubSkillUpdateSpeed(RandomSkill.HPup, hp);
        stats.hp = hp;
        maxHP = hp;

        float moveSpeed = stats.moveSpeed;
        moveSpeed = SubSkillUpdateSpeed(RandomSkill.MovSpeed, moveSpeed);
        stats.moveSpeed = moveSpeed;

        // All three timers start at spawn time, so the first regular heal, big heal and channel
        // tick each wait one full interval.
        attackStartTime = Time.time;
        bigAttackStartTime = Time.time;
        medicalStartTime = Time.time;

        /* 레벨차이 보정(최대 +70) */
        levelCorrection = Mathf.Min(1 + (stats.itemLV - boss.stats.level) / 100f, 1.7f);
        // Together with the line above, this keeps the multiplier in [0.3, 1.7]. An itemLV of 120
        // against a boss level of 100 gives 1.2, and a gap of 90 levels below gives 0.1, which is
        // raised to 0.3.
        levelCorrection = Mathf.Max(levelCorrection, 0.3f);
    }

    void Update()
    {
        // Buff timers and breathing update every frame, even when dead or before the game starts.
        UpdateBuffDebuff();
        BreathUpdate();

        // Once the boss object is destroyed, the priest drops its cast and attack animations and
        // walks.
        if (!boss)
        {
            ani.SetBool("cast", false);
            ani.SetBool("attack", false);
            ani.SetBool("walk", true);
        }
        else if (gm.GetIsStartGame() && stats.state != "die")
        {
            if (ani.GetBool("cast"))
            {
                // The fill rate per second is castSpeed times (2 − timeDistortion). With castSpeed
                // 0.5 and timeDistortion 1, the bar fills in 2 seconds; with timeDistortion 0.5,
                // it fills at 0.75 per second.
                float castSpeed = stats.castSpeed * (1 + (1 - buffdebuff.timeDistortion)) * Time.deltaTime;
                castSpeed = SubSkillUpdateSpeed(RandomSkill.CastSpeed, castSpeed);
                castBar.fillAmount += castSpeed;
                if (castBar.fillAmount >= 1f)
                {
                    // BigSkill sets fillAmount back to 0 and clears "cast", so it runs once per
                    // full bar.
                    BigSkill(stats.jobDivision);
                }
                else
                {
                    // Only Medical channels heals while the bar fills; other divisions just wait
                    // for it to complete.
                    if (stats.jobDivision == "Medical")
                    {
                        StrawHeal();
                    }
                }
            }
            else
            {
                // Target selection and regular healing happen only while not casting.
                Heal();
            }
        }

    }

    public void StrawHeal()
    {
        // If the channel target has died, the bar is forced full. The next frame then calls
        // BigSkill, which for Medical matches no case and only resets the cast.
        if(charactors[emergencyIndex].stats.state== "die")
        {
            castBar.fillAmount = 1;
            return;
        }
        if (emergencyIndex != -1)
        {
            strawPos = charactors[emergencyIndex].transform.position;
        }
        float finalHeal;
        float attackRandomSpeed = Random.Range(stats.attSpeed * buffdebuff.timeDistortion * 0.95f, stats.attSpeed * buffdebuff.timeDistortion * 1.05f);
        attackRandomSpeed = SubSkillUpdateSpeed(RandomSkill.AttSpeed, attackRandomSpeed);
        if (medicalStartTime + (attackRandomSpeed / 20f) * buffdebuff.timeDistortion < Time.time)
        {
            finalHeal = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);

            /* 치명타 공격력 */
            float criticalChance = stats.criticalChance;
            criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
            // A critical happens when the chance is at least a uniform roll in [0,1], so a chance
            // of 0.25 crits about a quarter of the time. Here the NomalDamage adjustment is
            // applied only inside the critical branch.
            if (criticalChance >= Random.Range(0, 1f))
            {
                float critical = stats.criticalDamage;
                critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                finalHeal *= critical;
                finalHeal = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalHeal);

            }

            // Each tick is a tenth of a regular heal. With damage 100 and no critical, the roll is
            // 90–110, giving 9–11 per tick.
            finalHeal/=10;
            charactors[emergencyIndex].SendMessage("Healed", finalHeal, SendMessageOptions.DontRequireReceiver);
            medicalStartTime = Time.time;
        }
    }

    public void BigSkill(string jobDivision)
    {
        float finalDamage;
        
        // The cast finishes by job division. Any division without a case, Medical included, only
        // gets the reset at the end.
        switch (jobDivision)
        {
            case "Holy":
                finalDamage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);

                /* 치명타 공격력 */
                float criticalChance = stats.criticalChance;
                criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
                if (criticalChance >= Random.Range(0, 1f))
                {
                    float critical = stats.criticalDamage;
                    critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                    finalDamage *= critical;
                    finalDamage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalDamage);

                }

                // Holy heals its target for 3.5 times the rolled amount. A roll of 100 with a 1.5
                // critical gives 150, and 150 × 3.5 = 525.
                finalDamage *= 3.5f;
                if (emergencyIndex != -1)
                {
                    charactors[emergencyIndex].SendMessage("Healed", finalDamage, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case "Jinny":
                finalDamage = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);

                /* 치명타 공격력 */
                criticalChance = stats.criticalChance;
                criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
                if (criticalChance >= Random.Range(0, 1f))
                {
                    float critical = stats.criticalDamage;
                    critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                    finalDamage *= critical;
                    finalDamage = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalDamage);

                }

                // Jinny spreads a third of the rolled heal to every living member within half of
                // its range, spawning one effect per member healed.
                finalDamage /= 3;
               
                for (int i = 0; i < charactors.Length; i++)
                {
                    if (charactors[i].stats.state != "die")
                    {
                        if (InCircle(transform.position.x, transform.position.y, charactors[i].transform.position.x, charactors[i].transform.position.y, stats.range / 2f))
                        {
                            charactors[i].SendMessage("Healed", finalDamage, SendMessageOptions.DontRequireReceiver);
                            Instantiate(jinnyEffect, transform.position, Quaternion.identity);
                        }
                    }
                }
                break;
            default: break;

        }

        // Both the regular and the big cooldown restart after any big skill, and the bar empties.
        attackStartTime = Time.time; bigAttackStartTime = Time.time; castBar.fillAmount = 0;
        ani.SetBool("cast", false);
    }

    public void Heal()
    {

        DebugCircle(transform.position, Color.red);

        float hpPercent = 1;
        for (int i = 0; i < charactors.Length; i++)
        {
            if (InCircle(transform.position.x, transform.position.y,
               charactors[i].transform.position.x, charactors[i].transform.position.y,
               stats.range))
            {
                if (charactors[i].stats.state == "die")
                {
                    continue;
                }
                if (charactors[i].stats.damageType == "tank")
                {

                    // A tank at or under 30% ends the scan and is chosen even if another member is
                    // lower. If several qualify, the first one in the array wins.
                    if (charactors[i].stats.hp / charactors[i].GetMaxHp() <= 0.3f)
                    {
                        emergencyIndex = i;
                        hpPercent = charactors[i].stats.hp / charactors[i].GetMaxHp();
                        break;
                    }
                    else
                    {
                        // Tanks above 30% compete on lowest health fraction like everyone else.
                        if (hpPercent > charactors[i].stats.hp / charactors[i].GetMaxHp())
                        {
                            emergencyIndex = i;
                            hpPercent = charactors[i].stats.hp / charactors[i].GetMaxHp();
                        }
                    }
                }
                else
                {
                    if (hpPercent > charactors[i].stats.hp / charactors[i].GetMaxHp())
                    {
                        emergencyIndex = i;
                        hpPercent = charactors[i].stats.hp / charactors[i].GetMaxHp();
                    }
                }

            }
        }
        if (emergencyIndex != -1)
        {
            strawPos = charactors[emergencyIndex].transform.position;
        }
            // If the boss is within minRange, the priest calls FindEnemyMove instead of healing
            // this frame.
            if (InCircle(transform.position.x, transform.position.y,
                    boss.transform.position.x, boss.transform.position.y,
                    stats.minRange))
            {
                FindEnemyMove();
            }
            else if (boss.GetIsDead() || hpPercent >= 1)
            {
                ani.SetBool("heal", false);
            }
            else
            {
                // Heals and casts start only in the idle state.
                if(stats.state == "idle")
                {
                    float attackRandomSpeed = Random.Range(stats.attSpeed * buffdebuff.timeDistortion * 0.95f, stats.attSpeed * buffdebuff.timeDistortion * 1.05f);
                    attackRandomSpeed = SubSkillUpdateSpeed(RandomSkill.AttSpeed, attackRandomSpeed);

                /* 대형치료 */
                float attackBigRandomSpeed = Random.Range(stats.bigAttSpeed * buffdebuff.timeDistortion * 0.95f, stats.bigAttSpeed * buffdebuff.timeDistortion * 1.05f);
                    attackBigRandomSpeed = SubSkillUpdateSpeed(RandomSkill.CoolTime, attackBigRandomSpeed);
                    // The big heal takes priority over the regular heal whenever its jittered
                    // bigAttSpeed cooldown has elapsed. Starting the cast also sets
                    // medicalStartTime, so Medical's first channel tick waits one interval.
                    if (bigAttackStartTime + attackBigRandomSpeed < Time.time)
                    {
                        // The sprite flips to face left when the target is to the priest's left.
                        if (transform.position.x > charactors[emergencyIndex].transform.position.x)
                        {
                            gameObject.GetComponent<SpriteRenderer>().flipX = true;
                        }
                        else
                        {
                            gameObject.GetComponent<SpriteRenderer>().flipX = false;
                        }
                        medicalStartTime = Time.time;
                        ani.SetBool("cast", true);
                    }
                    else if (attackStartTime + attackRandomSpeed < Time.time)
                    {
                        if (transform.position.x > charactors[emergencyIndex].transform.position.x)
                        {
                            gameObject.GetComponent<SpriteRenderer>().flipX = true;
                        }
                        else
                        {
                            gameObject.GetComponent<SpriteRenderer>().flipX = false;
                        }
                        // The regular heal uses the same ±10% roll and critical rule as the other
                        // heals, with no multiplier.
                        float finalHeal = Random.Range(stats.damage * 0.9f, stats.damage * 1.1f);

                        /* 치명타 공격력 */
                        float criticalChance = stats.criticalChance;
                        criticalChance = SubSkillUpdateSpeed(RandomSkill.CriChace, criticalChance);
                        if (criticalChance >= Random.Range(0, 1f))
                        {
                            float critical = stats.criticalDamage;
                            critical = SubSkillUpdateSpeed(RandomSkill.CriDamage, critical);
                            finalHeal *= critical;
                            finalHeal = SubSkillUpdateSpeed(RandomSkill.NomalDamage, finalHeal);

                        }
                        if (emergencyIndex != -1)
                        {
                            charactors[emergencyIndex].SendMessage("Healed", finalHeal, SendMessageOptions.DontRequireReceiver);
                        }
                        ani.SetBool("heal", true);
                        ani.SetBool("walk", false);
                        // Only the regular cooldown restarts here; the big cooldown keeps running.
                        attackStartTime = Time.time;

                    }
                    else
                    {
                        ani.SetBool("heal", false);
                    }
                }
            }
    }
}
