using UnityEngine;

/// <summary>
/// Where summoned servants appear around their summoner.
/// </summary>
public enum MakeSevantMode
{
    TopDown,
    Multiplication,
    SideUp,
    Random
}
