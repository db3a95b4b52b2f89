using UnityEngine;

public struct CharMove
{
    public bool isCharactorClick; // 캐릭터 클릭여부
    public string charName; // 캐릭터 이름 저장
    public string damageType; // 캐릭터 속성 저장

    /// <summary>
    /// Clears the click state and empties the stored name and type.
    /// </summary>
    public void InitMoveInfo()
    {
        isCharactorClick = false;
        charName = string.Empty;
        damageType = string.Empty;
    }
}
