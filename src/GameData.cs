using UnityEngine;

/// <summary>
/// Game-wide settings read during play.
/// </summary>
public static class GameData
{
    public static class InGame
    {
        public static StageMode stageMode = StageMode.BOSS;
    }
}
