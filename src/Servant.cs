/*
 * Runs a servant enemy on top of Enemy's shared fields and helpers. While the game is running,
 * each frame advances at most one cast, in a fixed priority order, by filling castBar at the
 * cast's rate and firing the skill when the bar reaches 1. With no cast running, Attack picks a
 * target and either starts the first ready skill, plays a basic attack or moves toward the target.
 * Cast rates are fills per second, so a rate of 0.5 means a 2 s cast.
 */
using UnityEngine;

public class Servant : Enemy
{
    public float attRange;
    public bool isAttack;
    int ghostCount;

    // Start is called before the first frame update
    void Start()
    {
        // Takes the starting inspector hp as maxHP.
        maxHP = stats.hp;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        ani = gameObject.GetComponent<Animator>();
        sr = gameObject.GetComponent<SpriteRenderer>();
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        servantsParentGameObject = GameObject.FindGameObjectWithTag("Servant");

        // The summon timer starts at spawn, so the first summon waits servantSpeed -
        // servantMinTime seconds.
        skills.servantStartTime = Time.time;
        if (targetEffect)
        {
            Instantiate(targetEffect, transform);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gm.GetIsStartGame())
        {
            // Because of the else-if chain, only the first cast flag that is set gets advanced;
            // later casts wait until it finishes.
            if (skills.isOverlapCast)
            {
                castBar.fillAmount += skills.overlapCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    // The flag and bar are reset in the same frame the skill fires, so Attack can
                    // run again on the next frame.
                    Debuff(skills.overlapDamage, skills.overlapTime, skills.isOverlapWide);
                    skills.isOverlapCast = false;
                    castBar.fillAmount = 0.0f;
                }
            }
            else if (skills.isWideCast)
            {
                castBar.fillAmount += skills.wideCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    WideAttack(skills.wideDamage, BossName.Slime);
                    skills.isWideCast = false;
                    castBar.fillAmount = 0.0f;
                }
            }
            else if (skills.isRangeCast)
            {
                castBar.fillAmount += skills.rangeCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    skills.isRangeCast = false;
                    castBar.fillAmount = 0.0f;
                    MakeTrap(skills.rangeOb);
                }
            }
            else if (skills.isThrowPlateCast)
            {
                castBar.fillAmount += skills.throwPlateCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    MakeThrowPlate(skills.throwPlateOb, skills.throwPlateLongTime, BossName.Slime);
                    skills.isThrowPlateCast = false;
                    castBar.fillAmount = 0.0f;
                }
            }
            else if (skills.isBreathCast)
            {
                castBar.fillAmount += skills.breathCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    skills.isBreathCast = false;
                    castBar.fillAmount = 0.0f;
                    BreathEnd();
                }
            }
            else if (skills.isGhostCast)
            {
                castBar.fillAmount += skills.ghostCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    skills.isGhostCast = false;
                    castBar.fillAmount = 0.0f;
                    // Post-increment: the first ghost trap gets 0, the next gets 1, and so on.
                    MakeGhostTrap(skills.ghostOb,ghostCount++);
                }
            }
            else if (skills.isBuffCast)
            {
                castBar.fillAmount += skills.buffCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    skills.isBuffCast = false;
                    castBar.fillAmount = 0.0f;
                    MakeBuffEffect(skills.buffEffectOb);
                }
            }
            else if (skills.isSandWormCast)
            {
                castBar.fillAmount += skills.sandWormCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    skills.isSandWormCast = false;
                    castBar.fillAmount = 0.0f;
                    MakeSandWormEffect(skills.SandWormEffectOb);
                }
            }
            else if (skills.isServantCast)
            {
                castBar.fillAmount += skills.servantCastTime * Time.deltaTime;
                if (castBar.fillAmount >= 1.0f)
                {
                    skills.isServantCast = false;
                    castBar.fillAmount = 0.0f;
                    // Passes the current servantIndex, then advances it so the next summon gets
                    // the next index.
                    MakeServant(skills.ServantOb[0],servantIndex,skills.servantCount,MakeSevantMode.Multiplication);
                    servantIndex++;
                }
            }
            else
            {
                // Attack runs only when no cast is in progress, so new skills never start
                // mid-cast.
                Attack();
            }

            // DotPain runs every frame, casting or not.
            DotPain();

            // Caches the current target's position and facing; agroIndex is -1 when there is no
            // target.
            if (agroIndex != -1)
            {
                agroPosition = charactors[agroIndex].transform.position;
                agroFlipX = charactors[agroIndex].GetComponent<SpriteRenderer>().flipX;
            }
        }
    }

    void Attack()
    {
        // A min of 0 means unset: the first living character's distance seeds it, and because of
        // <=, a later character at an equal distance takes the target.
        float min = 0;
        float length = 0;
        // Reset on every call, so servants with isAttack false always keep agroIndex at -1.
        agroIndex = -1;

        if (isDead)
            return;

        if (isAttack)
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                if (charactors[i].stats.state != "die")
                {
                    length = LengthPts(transform.position.x, transform.position.y, charactors[i].transform.position.x, charactors[i].transform.position.y);
                    if (min == 0)
                        min = length;
                    if (length <= min)
                    {
                        agroIndex = i;
                        min = length;
                    }
                }
            }

            // With no living character, the call ends with no skill, attack or movement.
            if (agroIndex == -1)
                return;
        }

        // Servants with isAttack false act from where they stand without range checks; attacking
        // servants act only when their target is within attRange, and otherwise walk toward it.
        if (!isAttack || (isAttack && InCircle(transform.position.x, transform.position.y,
            charactors[agroIndex].transform.position.x, charactors[agroIndex].transform.position.y, attRange)))
        {
            // The attack interval varies by ±3% on each call; with attSpeed 2 it falls between
            // 1.94 and 2.06 s.
            float attSpeed = Random.Range(stats.attSpeed * 0.97f, stats.attSpeed * 1.03f);
            ani.SetBool("cast", true);

            // Skills are tried in this order, and only the first whose timer has run out starts;
            // its timer then restarts from now.
            if (skills.isOverlapSkill && skills.overlapStartTime + skills.overlapSpeed < Time.time)
            {
                skills.isOverlapCast = true;
                skills.overlapStartTime = Time.time;
            }
            else if (skills.isWideSkill && skills.wideStartTime + skills.wideSpeed < Time.time)
            {
                skills.isWideCast = true;
                skills.wideStartTime = Time.time;
            }
            else if (skills.isBreathSkill && skills.breathStartTime + skills.breathSpeed < Time.time)
            {
                // Breath is launched here at once rather than through a cast flag.
                MakeBreath(skills.breathOb, BossName.Slime);
                skills.breathStartTime = Time.time;
            }
            else if (skills.isRangeSkill && skills.rangeStartTime + skills.rangeSpeed < Time.time)
            {
                skills.isRangeCast = true;
                skills.rangeStartTime = Time.time;
            }
            else if (skills.isThrowPlateSkill && skills.throwPlateStartTime + skills.throwPlateSpeed < Time.time)
            {
                skills.isThrowPlateCast = true;
                skills.throwPlateStartTime = Time.time;
            }
            else if (skills.isGhostSkill && skills.ghostStartTime + skills.ghostSpeed < Time.time)
            {
                skills.isGhostCast = true;
                skills.ghostStartTime = Time.time;
            }
            else if (skills.isBuffSkill && skills.buffStartTime + skills.buffSpeed < Time.time)
            {
                skills.isBuffCast = true;
                skills.buffStartTime = Time.time;
            }
            else if (skills.isSandWormSkill && skills.sandWormStartTime + skills.sandWormSpeed < Time.time)
            {
                skills.isSandWormCast = true;
                skills.sandWormStartTime = Time.time;
            }
            else if (skills.isServantSkill && skills.servantStartTime + skills.servantSpeed - skills.servantMinTime < Time.time)
            {
                // The summon uses the cast2 animation instead of cast.
                ani.SetBool("cast", false);
                ani.SetBool("cast2", true);
                skills.isServantCast = true;
                skills.servantStartTime = Time.time;
                skills.servantMinTime = 0.0f;
            }
            else
            {
                ani.SetBool("cast", false);
                ani.SetBool("cast2", false);
                //일반공격
                if (isAttack)
                {
                    // This only flips the animator's attack flag; AttackDemage applies the damage.
                    if (attackStartTime + attSpeed < Time.time)
                    {
                        ani.SetBool("attack", true);
                        attackStartTime = Time.time;
                    }
                    else
                    {
                        ani.SetBool("attack", false);
                    }
                }
            }
        }
        else if (isAttack)
        {
            FindEnemyMove();
        }
    }

    public void AttackDemage()
    {
        // Each hit rolls damage ±5% and counts it toward CumulativeDamage even when the target is
        // gone.
        float damage = Random.Range(stats.damage * 0.95f, stats.damage * 1.05f);
        CumulativeDamage += damage;
        // The hit is skipped if the servant has died or its target has died.
        if (!isDead && agroIndex != -1 && charactors[agroIndex].stats.state != "die")
            charactors[agroIndex].SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
    }

    void FindEnemyMove()
    {
        // Moves straight toward the target at moveSpeed units per second, facing left when the
        // target lies to the left; z is forced to 0.
        Vector2 direction = (charactors[agroIndex].transform.position - transform.position);
        direction.Normalize();
        if (direction.x < 0)
        {
            // flip sprite
            gameObject.GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().flipX = false;
        }
        transform.position = new Vector3(transform.position.x + stats.moveSpeed * direction.x * Time.deltaTime, transform.position.y + stats.moveSpeed * direction.y * Time.deltaTime, 0);
    }
}
