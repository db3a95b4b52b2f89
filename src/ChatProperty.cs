using UnityEngine;

/// <summary>
/// Kind of line Chat.MakeChat writes.
/// </summary>
public enum ChatProperty
{
    Die,
    Briefing,
    BriefingQuestion,
    BriefingReceive,
    Pattern,
    Over,
    Clear,
    JustChat
}
