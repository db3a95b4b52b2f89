using UnityEngine;

/// <summary>
/// Skill settings of an enemy. *Speed is the interval between casts, *CastTime the cast bar fill
/// per second, *Phase the first boss phase that may use the skill, *StartTime the last cast.
/// </summary>
[System.Serializable]
public class EnemySkill
{
    // 중첩 디버프
    public bool isOverlapSkill;
    public bool isOverlapCast;
    public bool isOverlapWide;
    public int overlapPhase;
    public float overlapSpeed;
    public float overlapCastTime;
    public float overlapStartTime;
    public float overlapDamage;
    public float overlapTime;

    // 광역기
    public bool isWideSkill;
    public bool isWideCast;
    public int widePhase;
    public float wideSpeed;
    public float wideCastTime;
    public float wideStartTime;
    public float wideDamage;
    public GameObject wideEffect;

    // 브레스
    public bool isBreathSkill;
    public bool isBreathCast;
    public bool isBreathRandomTarget;
    public int breathPhase;
    public float breathSpeed;
    public float breathCastTime;
    public float breathStartTime;
    public GameObject breathOb;

    // 무덤 함정
    public bool isRangeSkill;
    public bool isRangeCast;
    public int rangePhase;
    public float rangeSpeed;
    public float rangeCastTime;
    public float rangeStartTime;
    public GameObject rangeOb;

    // 플레이트 던지기
    public bool isThrowPlateSkill;
    public bool isThrowPlateCast;
    public int throwPlatePhase;
    public float throwPlateSpeed;
    public float throwPlateCastTime;
    public float throwPlateStartTime;
    public float throwPlateLongTime;
    public GameObject throwPlateOb;

    // 서번트 소환
    public bool isServantSkill;
    public bool isServantCast;
    public int servantPhase;
    public float servantSpeed;
    public float servantCastTime;
    public float servantStartTime;
    public float servantMinTime;
    public int servantCount;
    public GameObject[] ServantOb;
    // 서번트만 공격받는 상태 (보스 무적)
    public bool isEmptyServantMode;

    // 유령 횃불
    public bool isGhostSkill;
    public bool isGhostCast;
    public int ghostPhase;
    public float ghostSpeed;
    public float ghostCastTime;
    public float ghostStartTime;
    public GameObject ghostOb;

    // 버프
    public bool isBuffSkill;
    public bool isBuffCast;
    public int buffPhase;
    public float buffSpeed;
    public float buffCastTime;
    public float buffStartTime;
    public GameObject buffEffectOb;

    // 모래 지렁이
    public bool isSandWormSkill;
    public bool isSandWormCast;
    public int SandWormPhase;
    public float sandWormSpeed;
    public float sandWormCastTime;
    public float sandWormStartTime;
    public GameObject SandWormEffectOb;

    // 광폭화
    public bool isWidespread;
    public float widespreadTime;

    // 죽으면 보스에게 피해
    public bool isDieToAttackBoss;
    public float dieToAttackBossDamage;
}
