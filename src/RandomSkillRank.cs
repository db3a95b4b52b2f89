using UnityEngine;

/// <summary>
/// Passive rank, cast from the saved number 1..3.
/// </summary>
public enum RandomSkillRank
{
    None,
    Normal,
    Rare,
    Legend
}
