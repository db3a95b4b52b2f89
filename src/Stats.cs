/*
 * Serializable per-character data edited in the Inspector. Boss targeting reads three fields:
 * state, where "die" marks a dead member; damageType, where "tank" marks a tank; and haveAgro,
 * which lets a later tank take over as target.
 */
using UnityEngine;

[System.Serializable]
public class Stats
{
    public string name;
    public string specificity;
    public string job;
    public string jobDivision;
    public string raidSkill;
    public string singleSkill;
    public Sprite skill_Sprite;
    public Color jobColor;
    public string damageType;

    /// <summary>
    /// Compared with the string "die" by the boss and trap code, so the test is exact and
    /// case-sensitive.
    /// </summary>
    public string state;
    public bool haveAgro;

    public int itemLV;
    public float hp;
    public float damage;
    public float criticalChance;
    public float criticalDamage;
    public float defence;
    public float minRange;
    public float range;
    public float evasionRate;
    public float moveSpeed;
    public float castSpeed;
    public float attSpeed;
    public float bigAttSpeed;
    public float vomiting;

    public SubSkill subSkill;
}
