using UnityEngine;

/// <summary>
/// One stack of the stacking debuff: each stack multiplies damage taken by overlapDamage, and the
/// stacks last overlapTime seconds from the latest one.
/// </summary>
public struct OverlapDebuff
{
    public float overlapDamage;
    public float overlapTime;
}
