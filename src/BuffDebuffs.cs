/*
 * Plain data holders: DotDamage groups duration, tick and tickDamage, and the serializable
 * BuffDebuffs keeps buff and debuff values with start times and durations, editable in the Unity
 * Inspector.
 */
using UnityEngine;

public struct DotDamage
{
    public float duration;
    public float tick;
    public float tickDamage;

    /// <summary>
    /// Resets all three fields to zero, the same state as default(DotDamage).
    /// </summary>
    public void Init()
    {
        duration = 0f;
        tick = 0f;
        tickDamage = 0f;
    }
}

[System.Serializable]
public class BuffDebuffs
{
    // 통각경감
    public float painRelief;
    public float painRelief_startTime;
    public float painRelief_duration;

    // 무적
    public float Invincibility;
    public float Invincibility_startTime;
    public float Invincibility_duration;

    // 장벽
    public float barrier;

    // 연막껍질
    public float smokeShell;

    // 탐지
    public float detection;

    // 시간왜곡
    public float timeDistortion;

    // 중첩
    public float overlapCount;
    public float overlapDamage;
    public float overlapTime;
    public float overlapStartTime;
}
