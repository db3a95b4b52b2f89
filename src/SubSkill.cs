using UnityEngine;

/// <summary>
/// A hero's passive: which stat it raises and how strongly.
/// </summary>
[System.Serializable]
public class SubSkill
{
    public RandomSkill rs;
    public RandomSkillRank rsrk;
}
