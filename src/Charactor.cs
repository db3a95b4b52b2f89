using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every hero (Warriors, Casters, Priests): health, buffs and debuffs, damage taken,
/// passive (sub-skill) bonuses and the walk toward or away from enemies. Subclasses fill the
/// protected fields in their own Start.
/// </summary>
public class Charactor : MonoBehaviour
{
    public Stats stats;
    public BuffDebuffs buffdebuff;
    public Image castBar; // 캐스팅바

    protected Boss boss;
    protected GameManager gm;
    protected GameObject servantMG; // 서번트들의 부모 오브젝트
    protected Charactor[] charactors; // 공대원 전체 (자신 포함)
    protected SkillContent sctt;
    protected Animator ani;
    protected float maxHP;
    protected float attackStartTime;
    protected float bigAttackStartTime;
    protected float levelCorrection; // 보스와의 레벨차이 보정
    protected Enemy enemyOb; // 현재 공격 대상
    protected float CumulativeDamage; // 누적 딜량 (보스 어그로 및 결과)

    // DOT 데미지
    private bool isDotDamage;
    private float startDotDamageTime;
    private float startDotTickTime;
    private DotDamage dotInfo;

    // 지금 서 있는 함정과 장벽 (트리거로 추적), 함정마다 마지막 틱 시간
    private List<MonoBehaviour> traps = new List<MonoBehaviour>(); // BreathTrap 또는 DotPlate
    private List<float> trapTickTimes = new List<float>();
    private List<RaidSkill_Barrier> barriers = new List<RaidSkill_Barrier>();

    public Animator GetAnimator()
    {
        return ani;
    }

    public float GetMaxHp()
    {
        return maxHP;
    }

    public float GetCumulativeDamage()
    {
        return CumulativeDamage;
    }

    public void AddCumulativeDamage(float deal)
    {
        CumulativeDamage += deal;
    }

    /// <summary>
    /// Sets a new max HP; current HP above it is cut down to it.
    /// </summary>
    public void MaxHpUp(float newMax)
    {
        maxHP = newMax;
        if (stats.hp > maxHP)
        {
            stats.hp = maxHP;
        }
    }

    /// <summary>
    /// Heals, never above max HP; the dead are not healed.
    /// </summary>
    public void Healed(float heal)
    {
        if (stats.state == "die")
            return;

        stats.hp = Mathf.Min(stats.hp + heal, maxHP);
    }

    // 피격함수
    public void Demaged(float deal)
    {
        if (stats.state == "die")
            return;

        // 무적
        if (buffdebuff.Invincibility != 0 &&
            Time.time < buffdebuff.Invincibility_startTime + buffdebuff.Invincibility_duration)
            return;

        // 탐지 (빗나감) 와 회피
        if (Random.Range(0f, 1f) < buffdebuff.detection)
            return;
        if (Random.Range(0f, 1f) < SubSkillUpdateSpeed(RandomSkill.Evasion, stats.evasionRate))
            return;

        // 중첩: 한 스택마다 overlapDamage 배율만큼 더 아프다 (1.2 x 3스택 = 1.6배)
        if (buffdebuff.overlapCount > 0)
        {
            deal *= 1 + buffdebuff.overlapCount * (buffdebuff.overlapDamage - 1);
        }

        // 감소율은 비율: 0.6이면 60% 덜 받는다
        if (buffdebuff.painRelief != 0 &&
            Time.time < buffdebuff.painRelief_startTime + buffdebuff.painRelief_duration)
        {
            deal *= (1 - buffdebuff.painRelief);
        }
        deal *= (1 - buffdebuff.barrier);
        deal *= (1 - buffdebuff.smokeShell);
        deal *= (1 - SubSkillUpdateSpeed(RandomSkill.Defence, stats.defence));

        stats.hp -= deal;
        if (stats.hp <= 0)
        {
            stats.hp = 0;
            stats.state = "die";
            gm.deadCount++;
            // 직업이 전멸하면 레이드 스킬 버튼을 숨긴다
            sctt.DieCheck();
            ani.SetBool("walk", false);
            ani.SetBool("attack", false);
            ani.SetBool("cast", false);
            ani.SetBool("die", true);
        }
    }

    /// <summary>
    /// Adds one stack of the stacking debuff and restarts its timer.
    /// </summary>
    public void Debuff(OverlapDebuff overlapDebuff)
    {
        if (stats.state == "die")
            return;

        buffdebuff.overlapCount += 1;
        buffdebuff.overlapDamage = overlapDebuff.overlapDamage;
        buffdebuff.overlapTime = overlapDebuff.overlapTime;
        buffdebuff.overlapStartTime = Time.time;
    }

    // DOT 데미지 맞는 처리: 새 DOT가 이전 것을 대신하고 타이머를 다시 시작
    public void DemagedDot(DotDamage dotDeal)
    {
        isDotDamage = true;
        startDotDamageTime = Time.time;
        startDotTickTime = Time.time;
        dotInfo = dotDeal;
    }

    // DOT 틱 계산 (Enemy.DotPain과 같은 방식)
    private void DotPain()
    {
        if (isDotDamage)
        {
            if (startDotTickTime + dotInfo.tick < Time.time)
            {
                Demaged(dotInfo.tickDamage);
                startDotTickTime = Time.time;
            }
            if (startDotDamageTime + dotInfo.duration < Time.time)
            {
                isDotDamage = false;
                dotInfo.Init();
            }
        }
    }

    /// <summary>
    /// Runs the dot ticks and ends expired buffs and stacks; barrier follows the Barrier the hero
    /// stands in.
    /// </summary>
    protected void UpdateBuffDebuff()
    {
        DotPain();

        // 통각경감 종료
        if (buffdebuff.painRelief != 0 &&
            Time.time > buffdebuff.painRelief_startTime + buffdebuff.painRelief_duration)
        {
            buffdebuff.painRelief = 0;
        }

        // 무적 종료
        if (buffdebuff.Invincibility != 0 &&
            Time.time > buffdebuff.Invincibility_startTime + buffdebuff.Invincibility_duration)
        {
            buffdebuff.Invincibility = 0;
        }

        // 중첩 종료 (마지막 스택부터 overlapTime)
        if (buffdebuff.overlapCount > 0 &&
            Time.time > buffdebuff.overlapStartTime + buffdebuff.overlapTime)
        {
            buffdebuff.overlapCount = 0;
        }

        // 장벽: 서 있는 장벽 중 가장 강한 것
        float barrier = 0;
        for (int i = barriers.Count - 1; i >= 0; i--)
        {
            if (barriers[i] == null)
            {
                barriers.RemoveAt(i);
                continue;
            }
            barrier = Mathf.Max(barrier, barriers[i].barrierDefence);
        }
        buffdebuff.barrier = barrier;
    }

    /// <summary>
    /// Hurts the hero by each BreathTrap or DotPlate it stands in, once every dotTickTime seconds
    /// from entering it.
    /// </summary>
    protected void BreathUpdate()
    {
        for (int i = traps.Count - 1; i >= 0; i--)
        {
            if (traps[i] == null)
            {
                traps.RemoveAt(i);
                trapTickTimes.RemoveAt(i);
                continue;
            }
            BreathTrap breath = traps[i] as BreathTrap;
            DotPlate plate = traps[i] as DotPlate;
            if (trapTickTimes[i] + (breath != null ? breath.dotTickTime : plate.dotTickTime) < Time.time)
            {
                trapTickTimes[i] = Time.time;
                Demaged(breath != null ? breath.damage : plate.damage);
            }
        }
    }

    private static MonoBehaviour HurtingTrap(GameObject ob)
    {
        BreathTrap breath = ob.GetComponent<BreathTrap>();
        if (breath != null)
            return breath;
        return ob.GetComponent<DotPlate>();
    }

    // 함정, 장벽 진입 기록 (함정 쪽 트리거는 비어 있음)
    protected void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision || !collision.gameObject)
            return;

        MonoBehaviour trap = HurtingTrap(collision.gameObject);
        if (trap != null && !traps.Contains(trap))
        {
            traps.Add(trap);
            trapTickTimes.Add(Time.time);
        }

        RaidSkill_Barrier barrier = collision.gameObject.GetComponent<RaidSkill_Barrier>();
        if (barrier != null && !barriers.Contains(barrier))
        {
            barriers.Add(barrier);
        }
    }

    protected void OnTriggerExit2D(Collider2D collision)
    {
        // 파괴된 오브젝트는 목록에서 null이 되어 따로 정리된다
        if (!collision || !collision.gameObject)
            return;

        int index = traps.IndexOf(HurtingTrap(collision.gameObject));
        if (index != -1)
        {
            traps.RemoveAt(index);
            trapTickTimes.RemoveAt(index);
        }

        RaidSkill_Barrier barrier = collision.gameObject.GetComponent<RaidSkill_Barrier>();
        if (barrier != null)
        {
            barriers.Remove(barrier);
        }
    }

    protected float SubSkillUpdateSpeed(RandomSkill skill, float value)
    {
        return SubSkillUpdateSpeed(skill, value, null);
    }

    /// <summary>
    /// Applies the hero's passive to value when it is that passive, more for a higher rank (1..3):
    /// intervals (AttSpeed, CoolTime) shrink by 10% a rank, chances (CriChace, Evasion, Vomiting,
    /// Defence) gain 0.05 a rank, other stats grow by 10% a rank, and FirstHit / LastHit add 20% a
    /// rank against an enemy at 80% health or more / 30% or less.
    /// </summary>
    protected float SubSkillUpdateSpeed(RandomSkill skill, float value, Enemy enemy)
    {
        if (stats.subSkill == null || stats.subSkill.rs != skill)
            return value;

        int rank = (int)stats.subSkill.rsrk;
        switch (skill)
        {
            case RandomSkill.AttSpeed:
            case RandomSkill.CoolTime:
                return value * (1 - 0.1f * rank);

            case RandomSkill.CriChace:
            case RandomSkill.Evasion:
            case RandomSkill.Vomiting:
            case RandomSkill.Defence:
                return value + 0.05f * rank;

            case RandomSkill.HPup:
            case RandomSkill.MovSpeed:
            case RandomSkill.CriDamage:
            case RandomSkill.NomalDamage:
            case RandomSkill.CastSpeed:
                return value * (1 + 0.1f * rank);

            case RandomSkill.FirstHit:
                if (enemy != null && enemy.GetMaxHP() > 0 && enemy.stats.hp / enemy.GetMaxHP() >= 0.8f)
                    return value * (1 + 0.2f * rank);
                return value;

            case RandomSkill.LastHit:
                if (enemy != null && enemy.GetMaxHP() > 0 && enemy.stats.hp / enemy.GetMaxHP() <= 0.3f)
                    return value * (1 + 0.2f * rank);
                return value;
        }
        return value;
    }

    /// <summary>
    /// Walks away from the boss when inside minRange, otherwise toward the target (the nearest
    /// living servant when servants are targeted, else the boss) until it is within range.
    /// </summary>
    protected void FindEnemyMove()
    {
        if (stats.state != "idle" || !boss)
            return;

        Vector2 myPos = transform.position;
        Vector2 bossPos = boss.transform.position;
        Vector2 targetPos = bossPos;

        // 서번트 우선 모드면 가장 가까운 살아있는 서번트
        if ((gm.isTargetBoss || boss.skills.isEmptyServantMode) && servantMG)
        {
            Servant[] servants = servantMG.GetComponentsInChildren<Servant>();
            float minLength = -1;
            for (int i = 0; i < servants.Length; i++)
            {
                if (!servants[i] || servants[i].GetIsDead())
                    continue;
                float length = LengthPts(myPos.x, myPos.y,
                    servants[i].transform.position.x, servants[i].transform.position.y);
                if (minLength < 0 || length < minLength)
                {
                    minLength = length;
                    targetPos = servants[i].transform.position;
                }
            }
        }

        Vector2 dir;
        if (InCircle(myPos.x, myPos.y, bossPos.x, bossPos.y, stats.minRange))
        {
            // 보스에게서 멀어지기
            dir = myPos - bossPos;
        }
        else if (!InCircle(myPos.x, myPos.y, targetPos.x, targetPos.y, stats.range))
        {
            dir = targetPos - myPos;
        }
        else
        {
            ani.SetBool("walk", false);
            return;
        }
        dir.Normalize();

        float move = stats.moveSpeed * Time.deltaTime;
        transform.position = new Vector3(transform.position.x + dir.x * move,
            transform.position.y + dir.y * move, transform.position.z);
        gameObject.GetComponent<SpriteRenderer>().flipX = dir.x < 0;
        ani.SetBool("walk", true);
    }

    /// <summary>
    /// Draws the attack range around pos in the Scene view.
    /// </summary>
    protected void DebugCircle(Vector2 pos, Color color)
    {
        float[] x = new float[360];
        float[] y = new float[360];
        for (int i = 0; i < 360; i++)
        {
            float angle = i * Mathf.Deg2Rad;
            x[i] = stats.range * Mathf.Cos(angle);
            y[i] = stats.range * Mathf.Sin(angle);
        }

        for (int i = 0; i < 359; i++)
        {
            Vector2 s = pos;
            Vector2 e = pos;
            s.x += x[i];
            s.y += y[i];
            e.x += x[i + 1];
            e.y += y[i + 1];
            Debug.DrawLine(s, e, color);
        }
    }

    protected float LengthPts(float x1, float y1, float x2, float y2)
    {
        return Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    protected bool InCircle(float x, float y, float mx, float my, float bSize)
    {
        // 경계는 바깥
        if (LengthPts(x, y, mx, my) < bSize) return true;
        return false;
    }

    protected float GetAngle(float x1, float y1, float x2, float y2)
    {
        float dx = x2 - x1;
        float dy = y2 - y1;
        float rad = Mathf.Atan2(dx, dy);
        float deg = rad * Mathf.Rad2Deg;

        return deg;
    }

    /// <summary>
    /// Where a hit effect goes: the point from "from" toward "to", no farther than range.
    /// </summary>
    protected Vector3 AttackEffectPosition(Vector3 from, Vector3 to, float range)
    {
        Vector3 dir = to - from;
        float distance = dir.magnitude;
        if (distance <= range || distance == 0)
            return to;
        return from + dir * (range / distance);
    }
}
