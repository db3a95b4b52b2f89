/*
 * Builds the party at scene start from saved data. Awake reads ten selected member keys from
 * PlayerPrefs, copies each member's name, level and random sub-skill onto the matching job
 * template, and instantiates it as a child of this object. MakeSibling then reorders those ten
 * children by damage type, so tanks come first, followed by sword, cast and range users. Template
 * fields are rewritten before every Instantiate, so each clone starts with its own member's data
 * even when two members share a job. ClickRetry reloads scene index 6 at normal time scale,
 * ClickExit quits, and InitCharactor spawns fixed counts per job without saved data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GongDae : MonoBehaviour
{
    /// <summary>
    /// Job templates; LevelDataUpdate edits the Charactor stats on these objects directly before
    /// cloning them.
    /// </summary>
    public GameObject Defencer;
    public GameObject Judgment;
    public GameObject Survival;
    public GameObject Battle;
    public GameObject Anger;
    public GameObject Fight;
    public GameObject Poison;
    public GameObject Assassination;
    public GameObject Ice;
    public GameObject Mental;
    public GameObject Jinny;
    public GameObject Holy;
    public GameObject Medical;
    public GameObject Sniping;
    public GameObject Fire;
    
    /// <summary>
    /// Number of copies of each template that InitCharactor spawns.
    /// </summary>
    public int DefencerSize;
    public int JudgmentSize;
    public int SurvivalSize;
    public int BattleSize;
    public int AngerSize;
    public int FightSize;
    public int PoisonSize;
    public int AssassinationSize;
    public int IceSize;
    public int MentalSize;
    public int JinnySize;
    public int HolySize;
    public int MedicalSize;
    public int SnipingSize;
    public int FireSize;

    public GameObject failWindow;
    /// <summary>
    /// Members spawned by LevelDataUpdate, in save order; MakeSibling reads every slot.
    /// </summary>
    GameObject[] goSibiling;
    /// <summary>
    /// Next free slot in goSibiling. It is never reset, so Awake fills the array once.
    /// </summary>
    int sibilingIndex = 0;
    /// <summary>
    /// Party size: both the number of saved entries read and the length of goSibiling.
    /// </summary>
    private const int GongDaeSize = 10;

    /// <summary>
    /// Spawn point for every member, the world origin.
    /// </summary>
    private Vector2 sponVec;
    void Awake()
    {
        // The array and spawn point must exist before LevelDataUpdate fills them, and all members
        // must exist before MakeSibling orders them.
        goSibiling = new GameObject[GongDaeSize];
        sponVec = new Vector2(0, 0);

        LevelDataUpdate();
        MakeSibling();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Four passes move children to sibling slots 0, 1, 2 and onward in the order tank, sword,
    /// cast, range, and each pass keeps save order. Example: types [cast, tank, range, tank, sword,
    /// ...] put the two tanks at 0 and 1 and the sword at 2. Members with any other damageType are
    /// not moved and end up after the moved ones. Sibling order is also the order
    /// GetComponentsInChildren returns these members.
    /// </summary>
    void MakeSibling()
    {
        int sindex = 0;
        for (int i = 0; i < goSibiling.Length; ++i)
        {
            if (goSibiling[i].GetComponent<Charactor>().stats.damageType == "tank")
                goSibiling[i].transform.SetSiblingIndex(sindex++);
        }
        for (int i = 0; i < goSibiling.Length; ++i)
        {
            if (goSibiling[i].GetComponent<Charactor>().stats.damageType == "sword")
                goSibiling[i].transform.SetSiblingIndex(sindex++);
        }
        for (int i = 0; i < goSibiling.Length; ++i)
        {
            if (goSibiling[i].GetComponent<Charactor>().stats.damageType == "cast")
                goSibiling[i].transform.SetSiblingIndex(sindex++);
        }
        for (int i = 0; i < goSibiling.Length; ++i)
        {
            if (goSibiling[i].GetComponent<Charactor>().stats.damageType == "range")
                goSibiling[i].transform.SetSiblingIndex(sindex++);
        }
    }

    /// <summary>
    /// Maps a saved sub-skill display name to RandomSkill by exact, case-sensitive match; an
    /// unrecognised name gives RandomSkill.None.
    /// </summary>
    RandomSkill ToRandomSkill(string randomSkill)
    {
        if (randomSkill == "Execute")
            return RandomSkill.LastHit;
        if (randomSkill == "Vanguard")
            return RandomSkill.FirstHit;
        if (randomSkill == "Deadly Dexterity")
            return RandomSkill.CriChace;
        if (randomSkill == "Gifted Speed")
            return RandomSkill.AttSpeed;
        if (randomSkill == "Vampire")
            return RandomSkill.Vomiting;
        if (randomSkill == "A light foot")
            return RandomSkill.MovSpeed;
        if (randomSkill == "Clarity")
            return RandomSkill.CoolTime;
        if (randomSkill == "Underweight")
            return RandomSkill.Evasion;
        if (randomSkill == "Expert")
            return RandomSkill.NomalDamage;
        if (randomSkill == "Hardskin")
            return RandomSkill.Defence;
        if (randomSkill == "Warrior")
            return RandomSkill.HPup;
        if (randomSkill == "Speach Skill")
            return RandomSkill.CastSpeed;
        if (randomSkill == "Stab Wound")
            return RandomSkill.CriDamage;

        return RandomSkill.None;
    }

    /// <summary>
    /// Reads "SelectedEmployes" as a comma list of keys. For the first ten, it reads the string
    /// stored under each key as name, job, level, sub-skill name and sub-skill rank. The list needs
    /// at least ten keys, and each record needs five fields with integer level and rank, or the
    /// indexing and Convert.ToInt32 throw.
    /// </summary>
    void LevelDataUpdate()
    {
        string playername = string.Empty;
        string jobName = string.Empty;
        int level = 0;
        string ranName = string.Empty;
        int ranRank = 0;

        string[] split = PlayerPrefs.GetString("SelectedEmployes").Split(',');
        for (int i = 0; i < GongDaeSize; i++)
        {
            // Each field is taken by position from a fresh split of the same record.
            playername = PlayerPrefs.GetString(split[i]).Split(',')[0];
            jobName = PlayerPrefs.GetString(split[i]).Split(',')[1];
            level = System.Convert.ToInt32(PlayerPrefs.GetString(split[i]).Split(',')[2]);
            ranName = PlayerPrefs.GetString(split[i]).Split(',')[3];
            ranRank = System.Convert.ToInt32(PlayerPrefs.GetString(split[i]).Split(',')[4]);

            // Job names are matched exactly, and some differ from the field names: "Judgement",
            // "Survivor", "Fighter" and "Sniper" select Judgment, Survival, Fight and Sniping. All
            // ten must match a branch so every goSibiling slot is filled before MakeSibling reads
            // it.
            if (jobName == "Defencer")
            {
                Defencer.GetComponent<Charactor>().stats.name = playername;
                Defencer.GetComponent<Charactor>().stats.itemLV = level;
                Defencer.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                // The saved rank integer is cast straight to RandomSkillRank.
                Defencer.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                // The template's stats are overwritten for every member, so this clone captures
                // this member's values; afterwards the template keeps the last member's values.
                goSibiling[sibilingIndex++] = Instantiate(Defencer, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Judgement")
            {
                Judgment.GetComponent<Charactor>().stats.name = playername;
                Judgment.GetComponent<Charactor>().stats.itemLV = level;
                Judgment.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Judgment.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Judgment, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Survivor")
            {
                Survival.GetComponent<Charactor>().stats.name = playername;
                Survival.GetComponent<Charactor>().stats.itemLV = level;
                Survival.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Survival.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Survival, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Battle")
            {
                Battle.GetComponent<Charactor>().stats.name = playername;
                Battle.GetComponent<Charactor>().stats.itemLV = level;
                Battle.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Battle.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Battle, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Anger")
            {
                Anger.GetComponent<Charactor>().stats.name = playername;
                Anger.GetComponent<Charactor>().stats.itemLV = level;
                Anger.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Anger.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Anger, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Fighter")
            {
                Fight.GetComponent<Charactor>().stats.name = playername;
                Fight.GetComponent<Charactor>().stats.itemLV = level;
                Fight.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Fight.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Fight, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Poison")
            {
                Poison.GetComponent<Charactor>().stats.name = playername;
                Poison.GetComponent<Charactor>().stats.itemLV = level;
                Poison.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Poison.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Poison, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Assassination")
            {
                Assassination.GetComponent<Charactor>().stats.name = playername;
                Assassination.GetComponent<Charactor>().stats.itemLV = level;
                Assassination.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Assassination.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Assassination, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Ice")
            {
                Ice.GetComponent<Charactor>().stats.name = playername;
                Ice.GetComponent<Charactor>().stats.itemLV = level;
                Ice.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Ice.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Ice, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Mental")
            {
                Mental.GetComponent<Charactor>().stats.name = playername;
                Mental.GetComponent<Charactor>().stats.itemLV = level;
                Mental.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Mental.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Mental, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Jinny")
            {
                Jinny.GetComponent<Charactor>().stats.name = playername;
                Jinny.GetComponent<Charactor>().stats.itemLV = level;
                Jinny.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Jinny.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Jinny, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Holy")
            {
                Holy.GetComponent<Charactor>().stats.name = playername;
                Holy.GetComponent<Charactor>().stats.itemLV = level;
                Holy.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Holy.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Holy, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Medical")
            {
                Medical.GetComponent<Charactor>().stats.name = playername;
                Medical.GetComponent<Charactor>().stats.itemLV = level;
                Medical.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Medical.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Medical, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Sniper")
            {
                Sniping.GetComponent<Charactor>().stats.name = playername;
                Sniping.GetComponent<Charactor>().stats.itemLV = level;
                Sniping.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Sniping.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Sniping, sponVec, Quaternion.identity, this.transform);
            }
            else if (jobName == "Fire")
            {
                Fire.GetComponent<Charactor>().stats.name = playername;
                Fire.GetComponent<Charactor>().stats.itemLV = level;
                Fire.GetComponent<Charactor>().stats.subSkill.rs = ToRandomSkill(ranName);
                Fire.GetComponent<Charactor>().stats.subSkill.rsrk = (RandomSkillRank)ranRank;
                goSibiling[sibilingIndex++] = Instantiate(Fire, sponVec, Quaternion.identity, this.transform);
            }
        }
    }

    /// <summary>
    /// Time.timeScale is global and survives scene loads, so it is set back to 1 here to keep the
    /// reloaded scene from running paused or slowed.
    /// </summary>
    public void ClickRetry()
    {
        SceneManager.LoadScene(6);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Application.Quit ends a built player and has no effect in the editor.
    /// </summary>
    public void ClickExit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Spawns each template as many times as its Size field says, at the origin under this object.
    /// Unlike LevelDataUpdate, it applies no saved data and records nothing in goSibiling, so
    /// MakeSibling would not order these members.
    /// </summary>
    void InitCharactor()
    {
        for (int i = 0; i < DefencerSize; ++i)
            Instantiate(Defencer, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < JudgmentSize; ++i)
            Instantiate(Judgment, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < SurvivalSize; ++i)
            Instantiate(Survival, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < BattleSize; ++i)
            Instantiate(Battle, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < AngerSize; ++i)
            Instantiate(Anger, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < FightSize; ++i)
            Instantiate(Fight, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < PoisonSize; ++i)
            Instantiate(Poison, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < AssassinationSize; ++i)
            Instantiate(Assassination, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < IceSize; ++i)
            Instantiate(Ice, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < MentalSize; ++i)
            Instantiate(Mental, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < JinnySize; ++i)
            Instantiate(Jinny, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < HolySize; ++i)
            Instantiate(Holy, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < MedicalSize; ++i)
            Instantiate(Medical, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < SnipingSize; ++i)
            Instantiate(Sniping, sponVec, Quaternion.identity, this.transform);
        for (int i = 0; i < FireSize; ++i)
            Instantiate(Fire, sponVec, Quaternion.identity, this.transform);
    }
}
