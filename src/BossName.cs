using UnityEngine;

/// <summary>
/// Bosses in stage order: BossObject casts the stage number to this.
/// </summary>
public enum BossName
{
    Slime,
    BlueSlime,
    KingSlime,
    DarknessTree,
    Flower,
    HeartOfTree,
    Ghost,
    Mimic,
    Skeleton, // 웨이브 스테이지 (SkeletonEmpty)
    SkeletonKing,
    Lizard,
    SandWorm,
    Scorpion,
    KingOfNature
}
