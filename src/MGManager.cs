using UnityEngine;

/// <summary>
/// Employee management screen; ClickResetPassive is the rewarded-ad prize.
/// </summary>
public class MGManager : MonoBehaviour
{
    // GongDae.ToRandomSkill이 아는 패시브 이름들
    private static readonly string[] passiveNames =
    {
        "Execute", "Vanguard", "Deadly Dexterity", "Gifted Speed", "Vampire", "A light foot",
        "Clarity", "Underweight", "Expert", "Hardskin", "Warrior", "Speach Skill", "Stab Wound"
    };

    /// <summary>
    /// Draws a new passive name and rank (1..3) for every selected hero and saves the records
    /// "name,job,level,subSkillName,rank". Records without five fields are left alone.
    /// </summary>
    public void ClickResetPassive()
    {
        string[] keys = PlayerPrefs.GetString("SelectedEmployes").Split(',');
        for (int i = 0; i < keys.Length; i++)
        {
            string[] record = PlayerPrefs.GetString(keys[i]).Split(',');
            if (record.Length != 5)
                continue;

            record[3] = passiveNames[Random.Range(0, passiveNames.Length)];
            record[4] = Random.Range(1, 4).ToString();
            PlayerPrefs.SetString(keys[i], string.Join(",", record));
        }
        PlayerPrefs.Save();
    }
}
