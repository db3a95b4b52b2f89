using UnityEngine;

/// <summary>
/// Kind of stage being played; every stage here is a boss raid.
/// </summary>
public enum StageMode
{
    BOSS
}
