using UnityEngine;

/// <summary>
/// Passive kinds; GongDae.ToRandomSkill maps the saved names to them.
/// </summary>
public enum RandomSkill
{
    None,
    LastHit,
    FirstHit,
    CriChace,
    AttSpeed,
    Vomiting,
    MovSpeed,
    CoolTime,
    Evasion,
    NomalDamage,
    Defence,
    HPup,
    CastSpeed,
    CriDamage
}
