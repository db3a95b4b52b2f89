using UnityEngine;

/// <summary>
/// Move order for GameManager.CharactorMove: who walks where, at the hero's own speed unless
/// isConstSpeed.
/// </summary>
public struct MoveToCoroutine
{
    public string charName;
    public string damageType;
    public Vector2 destination;
    public float speed;
    public bool isConstSpeed;
}
