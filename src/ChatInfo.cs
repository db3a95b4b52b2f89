using UnityEngine;

/// <summary>
/// Per-hero chat state; a value type so Chat can fill an array without constructing entries.
/// </summary>
public struct ChatInfo
{
    public string stateChange; // 마지막으로 본 상태
    public int BriefingCount; // 브리핑 줄 수 (공대장만)
}
