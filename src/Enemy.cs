/*
 * Shared base for monsters and bosses: it tracks health, takes direct and damage-over-time hits,
 * and spawns attack objects aimed at the characters in the charactors array. Hits arrive through
 * Demaged, which updates the hp bar and, the first time hp reaches zero, pays out rewards, plays
 * the death effect and destroys the object. A DOT started by DemagedDot only advances when DotPain
 * is called, ticking by Time.time until its duration runs out. The spawn helpers choose living
 * targets by the stats.state and stats.damageType strings and place prefabs with Instantiate. gm,
 * ani, sr, charactors, maxHP and servantsParentGameObject are read but not assigned in this class,
 * so they must be set before these methods run.
 */
using UnityEngine;
using UnityEngine.UI;

// 잡몹 및 보스 클래스
public class Enemy : MonoBehaviour
{
    public GameObject targetEffect; // 몬스터 찍을 시 나타나는 타겟이펙트
    public GameObject deadEffect; // 몬스터 사망 이펙트
    public float deadEffectScale; // 사망 이펙트 크기
    public EnemyStats stats; // 몬스터 공통 스탯
    public EnemySkill skills; // 몬스터 스킬관련 정보
    public Image hpBar; // 체력바
    public Image castBar; // 캐스팅바
    protected GameObject servantsParentGameObject; // 보스의 랜덤 서번트 소환시 서번트들 저장할 게임오브젝트
    protected GameManager gm;
    protected Animator ani;
    protected SpriteRenderer sr;
    protected Charactor[] charactors; // 게임상 존재하는 캐릭터들
    protected int servantIndex; // 레이어 순서 지정해주는 정보
    protected float attackStartTime; // 어택 타이밍을 잡아주기 위한 시간
    /// <summary>
    /// Grows only in WideAttack, by the rolled damage once for each character that attack hits.
    /// </summary>
    protected float CumulativeDamage; // 보스전 누적 딜량
    protected bool isDotDamage; // DOT 데미지 받는지 여부
    protected float startDotDamageTime; // DOT 데미지 시작 시간
    protected float startDotTickTime; // Tick 시작시간
    protected DotDamage dotInfo; // 적의 도트 데미지 정보
    /// <summary>
    /// Divisor for the hp bar fill, so it must be non-zero before the first hit.
    /// </summary>
    protected float maxHP; // 적의 최대체력 저장
    /// <summary>
    /// Set once by the first lethal hit; it keeps a later hit from paying out the death rewards
    /// again.
    /// </summary>
    protected bool isDead; // 적의 사후상태
    /// <summary>
    /// Starts at -1, so Debuff without isWide and MakeBreath without a random target rely on this
    /// being set to a real index first.
    /// </summary>
    protected int agroIndex = -1; // 도발이 걸린 캐릭터 index
    protected Vector2 agroPosition = Vector2.zero; // 도발이 걸린 캐릭터 position
    protected bool agroFlipX; // 도발이 걸린 캐릭터 flipX

    public Animator GetAnimator()
    {
        return ani;
    }

    public float GetMaxHP()
    {
        return maxHP;
    }

    public float GetCumulativeDamage()
    {
        return CumulativeDamage;
    }

    public bool GetIsDead()
    {
        return isDead;
    }

    public Vector2 GetAgroPosition()
    {
        return agroPosition;
    }

    public bool GetAgroFlipX()
    {
        return agroFlipX;
    }
    
    void Start()
    {
    }

    void Update()
    {
    }
    // DOT 데미지 맞는 처리
    public void DemagedDot(DotDamage dotDeal)
    {
        // A new DOT replaces any running one and restarts both timers, so repeated applications
        // refresh the duration instead of stacking.
        isDotDamage = true;
        startDotDamageTime = Time.time;
        startDotTickTime = Time.time;
        dotInfo = dotDeal;
        // The green tint marks an active DOT; DotPain sets it back to white when the DOT ends.
        sr.color = Color.green;
    }

    // DOT 데미지 계산하는 로직
    protected void DotPain()
    {
        if (isDotDamage)
        {
            // Each tick is timed from the previous tick, not from the start, so frame delays add
            // up; with tick 1.5 a tick lands only once more than 1.5 seconds have passed since the
            // last one.
            if (startDotTickTime + dotInfo.tick < Time.time)
            {
                Demaged(dotInfo.tickDamage);
                startDotTickTime = Time.time;
            }
            // The tick check runs first, so a tick that falls due in the frame where the duration
            // ends is still applied.
            if (startDotDamageTime + dotInfo.duration < Time.time)
            {
                isDotDamage = false;
                dotInfo.Init();
                sr.color = Color.white;
            }
        }
    }

    // 캐스팅 강제해제 함수
    public void CancelCast()
    {
        // Clears every cast flag, the cast and breath animation states, any live breath object and
        // the cast bar together, so no half-finished cast is left behind.
        skills.isBreathCast = false;
        skills.isWideCast = false;
        skills.isRangeCast = false;
        skills.isOverlapCast = false;

        ani.SetBool("cast", false);
        ani.SetBool("breath", false);
        BreathEnd();
        castBar.fillAmount = 0f;
    }

    // 몬스터 피격함수
    public void Demaged(float deal)
    {
        stats.hp -= deal;
        // Example: maxHP 200 and hp down to 50 gives a fill of 0.25.
        hpBar.fillAmount = stats.hp / maxHP;
        // A second hit before the deferred destroy finds isDead set and awards nothing again.
        if (stats.hp <= 0.0 && !isDead)
        {
            // Only enemies flagged isDieToAttackBoss pass damage to the Boss-tagged object on
            // death, and nothing is sent if no such object exists.
            if (skills.isDieToAttackBoss && GameObject.FindGameObjectWithTag("Boss"))
            {
                GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>().SendMessage("Demaged", skills.dieToAttackBossDamage, SendMessageOptions.DontRequireReceiver);
            }
            // Money and kill count are only awarded outside boss stages.
            if (GameData.InGame.stageMode != StageMode.BOSS)
            {
                gm.money++;

                // The kill count runs 0 to 999; the kill after 999 resets it to 0 and calls
                // RefreshGameData instead of incrementing.
                if (gm.killCount >= 999)
                {
                    gm.killCount = 0;
                    gm.RefreshGameData();
                }
                else
                {
                    gm.killCount++;
                }
            }
            Handheld.Vibrate();
            isDead = true;
            // DeadEffect destroys this object, so it runs last.
            DeadEffect();
        }
    }

    // 광역 디버프 주는 함수
    public void Debuff(float overlapDamage, float overlapTime, bool isWide)
    {
        OverlapDebuff _overlapDebuff;
        _overlapDebuff.overlapDamage = overlapDamage;
        _overlapDebuff.overlapTime = overlapTime;
        // Single-target mode hits only the provoked character at agroIndex; wide mode sends to
        // every character, dead ones included, with no state check.
        if (!isWide)
        {
            charactors[agroIndex].SendMessage("Debuff", _overlapDebuff, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                charactors[i].SendMessage("Debuff", _overlapDebuff, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // 플레이트를 영웅에게 발사 스킬의 디버프 영웅선정 함수
    protected void MakeThrowPlate(GameObject ob, float longTime, BossName name)
    {
        int non_tanker_num = 0;
        int tanker_num = 0;
        // Holds up to 15 indices of living cast or range characters, filled from slot 0; slots
        // left unused keep -1.
        int[] non_tanker_Index = new int[15];
        for (int i = 0; i < non_tanker_Index.Length; i++)
        {
            non_tanker_Index[i] = -1;
        }
        int rand_index = -1;

        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.damageType == "cast" || charactors[i].stats.damageType == "range")
            { 
                if(charactors[i].stats.state != "die")
                {
                    non_tanker_Index[non_tanker_num] = i;
                    non_tanker_num++;
                }
            }
            else
            {
                if(charactors[i].stats.state != "die")
                {
                    tanker_num++;
                }
            }
        }

        // With no living cast or range character, no plate is thrown and the enemy's damage is
        // multiplied by 1.25 instead; this compounds across calls, e.g. 10 becomes 12.5 and then
        // 15.625.
        if (non_tanker_num == 0)
        {
            stats.damage *= 1.25f;
            return;
        }

        Vector2 startPosition = new Vector2(transform.position.x, transform.position.y);
        if (name == BossName.SandWorm)
        {
            startPosition.y += 0.5f;
        }

        // The int overload of Random.Range excludes its max, so this picks one of the first
        // non_tanker_num slots and never a -1 slot.
        rand_index = Random.Range(0, non_tanker_num);
        Vector2 destination = charactors[non_tanker_Index[rand_index]].transform.position;
        // The landing point is lowered by 0.25 and jittered by up to 0.7 across and 0.35
        // vertically around the chosen character.
        destination.y -= 0.25f;
        destination.x += Random.Range(-0.7f, 0.7f);
        destination.y += Random.Range(-0.35f, 0.35f);

        // These values are written to the prefab before Instantiate, so the spawned clone receives
        // them.
        ob.GetComponent<Projectile_BossToChar>().longTime = longTime;
        ob.GetComponent<Projectile_BossToChar>().destination = destination;

        Instantiate(ob, startPosition, Quaternion.identity);
    }

    // 무덤 함정 만드는 함수
    protected void MakeTrap(GameObject ob)
    { 
        int non_tanker_num = 0;
        int tanker_num = 0;
        int[] non_tanker_Index = new int[15];
        for (int i = 0; i < non_tanker_Index.Length; i++)
        {
            non_tanker_Index[i] = -1;
        }
        int rand_index = -1;

        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.damageType == "cast" || charactors[i].stats.damageType == "range")
            {
                if (charactors[i].stats.state != "die")
                {
                    non_tanker_Index[non_tanker_num] = i;
                    non_tanker_num++;
                }
            }
            else
            {
                if (charactors[i].stats.state != "die")
                {
                    tanker_num++;
                }
            }
        }

        // Unlike MakeThrowPlate, having no target here simply cancels the trap with no damage
        // fallback.
        if (non_tanker_num == 0) // 딜러 없으므로 소환 취소
        {
            return;
        }

        // 랜덤 무덤함정 생성
        rand_index = Random.Range(0, non_tanker_num);
        Vector2 trapPos = charactors[non_tanker_Index[rand_index]].transform.position;
        trapPos.y -= 0.2f;

        // 무덤 생성하기
        Instantiate(ob, trapPos, Quaternion.identity);
    }

    // 버프 오브젝트 생성 함수
    protected void MakeBuffEffect(GameObject ob)
    {
        Instantiate(ob, transform.position, Quaternion.identity);
    }

    // 모래 지렁이 보스의 Attack 방식 이펙트용
    protected void MakeSandWormEffect(GameObject ob)
    {
        Vector2 effectStartPos = transform.position;
        effectStartPos.y -= 1f;
        effectStartPos.x += 0.05f;
        Instantiate(ob, effectStartPos, Quaternion.identity);
    }

    // 유령 횃불을 번갈아 소환하게 해주는 함수
    protected void MakeGhostTrap(GameObject ob, int count)
    {
        Vector2 makePosition;
        // Even counts spawn at x -6.4 and odd counts at x 0.6, so stepping count alternates the
        // torch between the two sides.
        if (count % 2 == 0)
        {
            makePosition = new Vector2(-6.4f, 0f);
        }
        else
        {
            makePosition = new Vector2(0.6f, 0f);
        }
        Instantiate(ob, makePosition, Quaternion.identity);
    }

    // Breath 레이저 생성수 하는 함수
    protected void MakeBreath(GameObject ob, BossName name)
    {
        bool[] isCast = new bool[charactors.Length];
        int[] non_die_who = new int[charactors.Length];
        int non_die_who_num = 0;
        
        // 파이어 브레스 혹은 바이올렌스 브레스 어디서 나가는 지 레이저를 사용하기위함 정의
        for (int i = 0; i < isCast.Length; i++)
        {
            isCast[i] = false;
        }

        // Aims at the provoked character unless the skill uses a random target, which is drawn
        // from living characters only.
        int whoAttack = agroIndex;

        // never die character search
        if (skills.isBreathRandomTarget)
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                if (charactors[i].stats.state == "die")
                {
                    continue;
                }
                non_die_who[non_die_who_num++] = i;
            }
            int rand_index = Random.Range(0, non_die_who_num);
            whoAttack = non_die_who[rand_index];
        }


        Vector3 targetPos;
        targetPos = charactors[whoAttack].transform.position;
        targetPos.y -= 0.05f;

        // This is the unit direction from the enemy to the target; the breath appears 4.5 units
        // along it, lowered by a further 0.2.
        Vector2 breathStartPosition = targetPos - transform.position;
        breathStartPosition.Normalize();

        Vector2 breathStartPosition_Main = transform.position;
        breathStartPosition_Main.x += breathStartPosition.x * 4.5f;
        breathStartPosition_Main.y += breathStartPosition.y * 4.5f - 0.2f;
        
        // The rotation is 180 minus GetAngle; e.g. a target straight to the right gives an angle
        // of 90 and a z rotation of 90, and a target straight below gives 180 and 0. It uses the
        // target's unshifted position, while the start point uses the one lowered by 0.05.
        ob.GetComponent<BreathTrap>().rot = new Vector3(0, 0, -GetAngle(this.transform.position.x, this.transform.position.y,
            charactors[whoAttack].transform.position.x, charactors[whoAttack].transform.position.y) + 180);

        Instantiate(ob, breathStartPosition_Main, Quaternion.identity);
    }

    public void BreathStart()
    {
        skills.isBreathCast = true;
    }

    public void BreathEnd()
    {
        // Only the first object tagged Breath is found and destroyed, and nothing happens if none
        // exists.
        if (GameObject.FindGameObjectWithTag("Breath"))
            GameObject.FindGameObjectWithTag("Breath").GetComponent<BreathTrap>().DestroyObject();
    }
    
    // 몬스터 분열을 소환하는 함수
    protected void MakeServant(GameObject ob, int servantIndex, int servantCount, MakeSevantMode mode)
    {
        int rand_num1;
        int servant_num = servantCount;


        // A count of 0 still spawns one servant.
        if (servant_num == 0)
        {
            servant_num = 1;
        }
        for (int i = 0; i < servant_num; i++)
        {
            Vector2 createPos = transform.position;
            // TopDown places servants at a random x in -11..-5 or 0..6 and 1.5 above the enemy;
            // Multiplication shifts them 0.8 in one of four directions; any other mode spawns at
            // the enemy's own position.
            if (mode == MakeSevantMode.TopDown)
            {
                rand_num1 = Random.Range(0, 2);
                if (rand_num1 == 0)
                {
                    createPos.x = Random.Range(-11f, -5f);
                }
                else
                {
                    createPos.x = Random.Range(0f, 6f);
                }
                createPos.y += 1.5f;
            }
            else if (mode == MakeSevantMode.Multiplication)
            {
                int randDir = Random.Range(0, 4);
                if (randDir == 0)
                {
                    createPos.x += 0.8f;
                }
                else if (randDir == 1)
                {
                    createPos.x -= 0.8f;
                }
                else if (randDir == 2)
                {
                    createPos.y -= 0.8f;
                }
                else
                {
                    createPos.y += 0.8f;
                }
            }

            // In this overload every servant gets the same sorting order.
            ob.GetComponent<SpriteRenderer>().sortingOrder = servantIndex;

            Instantiate(ob, createPos, Quaternion.identity, servantsParentGameObject.transform);
        }

    }

    // 보스의 서번트 소환이 필요함
    protected void MakeServant(GameObject ob, int servantIndex, int servantCount, MakeSevantMode mode, BossName bossName)
    {
        int rand_num1;
        int servant_num = servantCount;


        if (servant_num == 0)
        {
            servant_num = 1;
        }
        for (int i = 0; i < servant_num; i++)
        {
            Vector2 createPos = transform.position;
            if (mode == MakeSevantMode.TopDown)
            {
                // HeartOfTree uses narrower x bands, -7..-5 or 0..2, and spawns 1.5 below the
                // enemy instead of above.
                if (bossName == BossName.HeartOfTree)
                {
                    rand_num1 = Random.Range(0, 2);
                    if (rand_num1 == 0)
                    {
                        createPos.x = Random.Range(-7f, -5f);
                    }
                    else
                    {
                        createPos.x = Random.Range(0f, 2f);
                    }
                    createPos.y -= 1.5f;
                }
                else
                {
                    rand_num1 = Random.Range(0, 2);
                    if (rand_num1 == 0)
                    {
                        createPos.x = Random.Range(-11f, -5f);
                    }
                    else
                    {
                        createPos.x = Random.Range(0f, 6f);
                    }
                    createPos.y += 1.5f;
                }
            }
            else if (mode == MakeSevantMode.SideUp)
            {
                // SideUp ignores the enemy position: x falls near -10.5..-10 or 4..4.5, and y
                // between -3 and -1.
                rand_num1 = Random.Range(0, 2);
                if (rand_num1 == 0)
                {
                    createPos.x = Random.Range(-10.5f, -10);
                }
                else
                {
                    createPos.x = Random.Range(4, 4.5f);
                }
                createPos.y = Random.Range(-1f, -3f);
            }
            else if (mode == MakeSevantMode.Multiplication)
            {
                // Here Multiplication offers only two offsets, right or down.
                int randDir = Random.Range(0, 2);
                
                if (randDir == 0)
                {
                    createPos.x += 0.8f;
                }
                else
                {
                    createPos.y -= 0.8f;
                }
            }

            ob.GetComponent<SpriteRenderer>().sortingOrder = servantIndex;
            // Each servant is drawn one order above the previous one; only the parameter is
            // incremented, so the servantIndex field is unchanged.
            servantIndex++;
            Instantiate(ob, createPos, Quaternion.identity, servantsParentGameObject.transform);
        }

    }

    // 보스 광역기 주는 로직 함수
    protected void WideAttack(float damage, BossName bossName)
    {
        Handheld.Vibrate();
        float deal;
        if (bossName == BossName.Scorpion)
        {
            // The damage is rolled once for all targets, within plus or minus 5 percent; e.g. 100
            // gives one value from 95 to 105.
            deal = Random.Range(damage * 0.95f, damage * 1.05f);
            // The scorpion's wide effect spawns at the prefab's own position and rotation, not at
            // the boss.
            Instantiate(skills.wideEffect, skills.wideEffect.transform.position, skills.wideEffect.transform.rotation);
        }
        else
        {
            deal = Random.Range(damage * 0.95f, damage * 1.05f);
            Instantiate(skills.wideEffect, transform.position, Quaternion.identity);
        }

        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.state != "die")
            {
                if (bossName == BossName.Scorpion)
                {
                    // The scorpion hits only living characters farther than 2 units from it and
                    // adds a 15 second DOT of 2 per 1.5 second tick, plus an overlap debuff of 1.2
                    // for 15 seconds.
                    if (Vector2.Distance(transform.position, charactors[i].transform.position) > 2)
                    {
                        charactors[i].SendMessage("Demaged", deal, SendMessageOptions.DontRequireReceiver);
                        CumulativeDamage += deal;
                        DotDamage dot;
                        dot.duration = 15;
                        dot.tick = 1.5f;
                        dot.tickDamage = 2;
                        charactors[i].SendMessage("DemagedDot", dot, SendMessageOptions.DontRequireReceiver);

                        OverlapDebuff overlapDebuff;
                        overlapDebuff.overlapDamage = 1.2f;
                        overlapDebuff.overlapTime = 15;
                        charactors[i].SendMessage("Debuff", overlapDebuff, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if(bossName == BossName.KingOfNature)
                {
                    // King of Nature hits every living character with a 10 second DOT of 3 per 1.5
                    // second tick and takes the overlap debuff values from skills; other bosses
                    // deal only the rolled damage.
                    charactors[i].SendMessage("Demaged", deal, SendMessageOptions.DontRequireReceiver);
                    CumulativeDamage += deal;
                    DotDamage dot;
                    dot.duration = 10;
                    dot.tick = 1.5f;
                    dot.tickDamage = 3;
                    charactors[i].SendMessage("DemagedDot", dot, SendMessageOptions.DontRequireReceiver);

                    OverlapDebuff overlapDebuff;
                    overlapDebuff.overlapDamage = skills.overlapDamage;
                    overlapDebuff.overlapTime = skills.overlapTime;
                    charactors[i].SendMessage("Debuff", overlapDebuff, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    charactors[i].SendMessage("Demaged", deal, SendMessageOptions.DontRequireReceiver);
                    CumulativeDamage += deal;
                }
            }
        }
    }

    // 몬스터가 죽을 때 이펙트 생성 함수
    protected void DeadEffect()
    {
        GameObject dead = Instantiate(deadEffect, transform.position, Quaternion.identity);
        // The effect is scaled uniformly on all three axes by deadEffectScale.
        dead.transform.localScale = new Vector3(deadEffectScale, deadEffectScale, deadEffectScale);
        // Any active breath is removed before the enemy is destroyed so it does not outlive its
        // caster.
        BreathEnd();
        Destroy(this.gameObject);
    }

    // 다음은 스킬 관련 함수 몬스터를 선택했을때 피드백 주거나 몬스터 선택할 때 쓰는 함수들
    protected float LengthPts(float x1, float y1, float x2, float y2)
    {
        // Straight-line distance, e.g. from (0,0) to (3,4) is 5.
        return Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    protected bool InCircle(float x, float y, float mx, float my, float bSize)
    {
        // The comparison is strict, so a point exactly bSize away counts as outside.
        if (LengthPts(x, y, mx, my) < bSize) return true;
        return false;
    }
    protected float GetAngle(float x1, float y1, float x2, float y2)
    {
        float dx = x2 - x1;
        float dy = y2 - y1;
        // The arguments are passed as (dx, dy), so the angle is measured from the +y axis and
        // grows toward +x: up gives 0, right 90, down 180.
        float rad = Mathf.Atan2(dx, dy);
        float deg = rad * Mathf.Rad2Deg;

        return deg;
    }
}
