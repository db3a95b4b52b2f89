using UnityEngine;

/// <summary>
/// Stat block shared by the boss and its servants.
/// </summary>
[System.Serializable]
public class EnemyStats
{
    public float hp;
    public float damage;
    public float attSpeed;
    public float moveSpeed;
    public int level;
    // 공대장 브리핑 줄 수 (Chat)
    public int briefingCount;
}
