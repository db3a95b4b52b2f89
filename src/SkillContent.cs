/*
 * Builds the raid skill bar from the party's job divisions and removes skills whose source
 * characters have all died. Start instantiates each skill prefab at most once under this object,
 * and a private flag per skill records that it is available. DieCheck recounts living characters
 * per job division and hides the buttons of skills left with none. Start must run first, since
 * DieCheck reads the characters it collects.
 */
using UnityEngine;

public class SkillContent : MonoBehaviour {
    public GameObject gongDaeOb;

    public GameObject PainRelief;
    public GameObject Invincibility;
    public GameObject Barrier;
    public GameObject Celestial;
    public GameObject Horn;
    public GameObject SmokeShell;
    public GameObject Uplift;
    public GameObject Detection;
    public GameObject TimeDistortion;
    public GameObject IntensiveCare;

    /// <summary>
    /// Flags start false; true means the prefab was instantiated in Start and no DieCheck since has
    /// found its source division empty.
    /// </summary>
    private bool isPainRelief;
    private bool isInvincibility;
    private bool isBarrier;
    private bool isCelestial;
    private bool isHorn;
    private bool isSmokeShell;
    private bool isUplift;
    private bool isDetection;
    private bool isTimeDistortion;
    private bool isIntensiveCare;

    /// <summary>
    /// Collected from gongDaeOb in Start, in hierarchy order; DieCheck reuses this array without
    /// searching again.
    /// </summary>
    private Charactor[] charactors;
	
	void Start () {
        charactors = gongDaeOb.GetComponentsInChildren<Charactor>();
		for(int i = 0; i < charactors.Length; ++i)
        {
            // Each flag guards its own prefab, so two "Jinny" characters still produce one Barrier
            // button, and because every check is independent, one pass over the party fills every
            // skill.
            if (charactors[i].stats.jobDivision == "Jinny" && isBarrier == false)
            {
                // Passing transform parents the copy under this object, which is where DieCheck
                // later looks for RaidSkillBtn components.
                Instantiate(Barrier, transform);
                isBarrier = true;
            }
            if (charactors[i].stats.jobDivision == "Holy" && isCelestial == false)
            {
                Instantiate(Celestial, transform);
                isCelestial = true;
            }
            if (charactors[i].stats.jobDivision == "Poison" && isPainRelief == false)
            {
                Instantiate(PainRelief, transform);
                isPainRelief = true;
            }
            if (charactors[i].stats.jobDivision == "Battle" && isHorn == false)
            {
                Instantiate(Horn, transform);
                isHorn = true;
            }
            if (charactors[i].stats.jobDivision == "Assassination" && isSmokeShell == false)
            {
                Instantiate(SmokeShell, transform);
                isSmokeShell = true;
            }
            if (charactors[i].stats.jobDivision == "Fight" && isUplift == false)
            {
                Instantiate(Uplift, transform);
                isUplift = true;
            }
            if (charactors[i].stats.jobDivision == "Sniping" && isDetection == false)
            {
                Instantiate(Detection, transform);
                isDetection = true;
            }
            if (charactors[i].stats.jobDivision == "Mental" && isInvincibility == false)
            {
                Instantiate(Invincibility, transform);
                isInvincibility = true;
            }
            if (charactors[i].stats.jobDivision == "Medical" && isIntensiveCare == false)
            {
                Instantiate(IntensiveCare, transform);
                isIntensiveCare = true;
            }
            // TimeDistortion is the one skill fed by three divisions; any one of Anger, Fire or
            // Ice is enough.
            if ((charactors[i].stats.jobDivision == "Anger" || 
                charactors[i].stats.jobDivision == "Fire" || 
                charactors[i].stats.jobDivision == "Ice") 
                && isTimeDistortion == false)
            {
                Instantiate(TimeDistortion, transform);
                isTimeDistortion = true;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Running this when nobody has died leaves all buttons as they are, since each available
    /// skill's division still has a living member.
    /// </summary>
    public void DieCheck()
    {
        // Each counter ends as the number of living characters in its division: it is raised for
        // every member and lowered again for one whose state is "die". For example, two Holy
        // characters with one dead leave SungJaCount at 1.
        int ByungSaCount = 0;
        int SungJaCount = 0;
        int GiSaCount = 0;
        int BunNoCount = 0;
        int AsinCount = 0;
        int JunSaCount = 0;
        int GeonKiCount = 0;
        int SeokungCount = 0;
        int ShimSaCount = 0;
        int SeoungKiCount = 0;
        int UisaCount = 0;

        for (int i = 0; i < charactors.Length; ++i)
        {
            if(charactors[i].stats.jobDivision == "Holy")
            {
                ++SungJaCount;
                if (charactors[i].stats.state == "die")
                    --SungJaCount;
            }
            if (charactors[i].stats.jobDivision == "Jinny")
            {
                ++ByungSaCount;
                if (charactors[i].stats.state == "die")
                    --ByungSaCount;
            }
            if (charactors[i].stats.jobDivision == "Poison")
            {
                ++GiSaCount;
                if (charactors[i].stats.state == "die")
                    --GiSaCount;
            }
            if (charactors[i].stats.jobDivision == "Anger")
            {
                ++BunNoCount;
                if (charactors[i].stats.state == "die")
                    --BunNoCount;
            }
            if (charactors[i].stats.jobDivision == "Battle")
            {
                ++JunSaCount;
                if (charactors[i].stats.state == "die")
                    --JunSaCount;
            }
            if (charactors[i].stats.jobDivision == "Assassination")
            {
                ++AsinCount;
                if (charactors[i].stats.state == "die")
                    --AsinCount;
            }
            if (charactors[i].stats.jobDivision == "Fight")
            {
                ++GeonKiCount;
                if (charactors[i].stats.state == "die")
                    --GeonKiCount;
            }
            if (charactors[i].stats.jobDivision == "Sniping")
            {
                ++SeokungCount;
                if (charactors[i].stats.state == "die")
                    --SeokungCount;
            }
            if (charactors[i].stats.jobDivision == "Mental")
            {
                ++ShimSaCount;
                if (charactors[i].stats.state == "die")
                    --ShimSaCount;
            }
            if (charactors[i].stats.jobDivision == "Medical")
            {
                ++SeoungKiCount;
                if (charactors[i].stats.state == "die")
                    --SeoungKiCount;
            }
            // Anger, Fire and Ice all feed UisaCount, so TimeDistortion stays while any of them is
            // alive.
            if (charactors[i].stats.jobDivision == "Anger" ||
                charactors[i].stats.jobDivision == "Fire" ||
                charactors[i].stats.jobDivision == "Ice")
            {
                ++UisaCount;
                if (charactors[i].stats.state == "die")
                    --UisaCount;
            }
        }

        // Flags only go from true to false here, and nothing in this class sets them back, so a
        // removed skill stays removed. A division absent from the start counts 0 and its flag,
        // already false, stays false.
        if (ByungSaCount == 0)
            isBarrier = false;
        if (SungJaCount == 0)
            isCelestial = false;
        if (GiSaCount == 0)
            isPainRelief = false;
        if (JunSaCount == 0)
            isHorn = false;
        if (AsinCount == 0)
            isSmokeShell = false;
        if (GeonKiCount == 0)
            isUplift = false;
        if (SeokungCount == 0)
            isDetection = false;
        if (ShimSaCount == 0)
            isInvincibility = false;
        if (SeoungKiCount == 0)
            isIntensiveCare = false;
        if (UisaCount == 0)
            isTimeDistortion = false;

        // GetComponentsInChildren without includeInactive skips objects already deactivated, so
        // each call only checks buttons still shown.
        RaidSkillBtn[] skillBtns = gameObject.GetComponentsInChildren<RaidSkillBtn>();
        // Each button is tested against all ten names; a match whose flag is still true is left
        // active.
        for(int i = 0;i < skillBtns.Length; ++i)
        {
            // skillName must match these strings exactly; a button with any other name is never
            // hidden.
            if((skillBtns[i].skillName == "PainRelief") && !isPainRelief)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "Barrier") && !isBarrier)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "Celestial") && !isCelestial)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "Horn") && !isHorn)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "SmokeShell") && !isSmokeShell)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "Uplift") && !isUplift)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "Detection") && !isDetection)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "Invincibility") && !isInvincibility)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "IntensiveCare") && !isIntensiveCare)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
            if ((skillBtns[i].skillName == "TimeDistortion") && !isTimeDistortion)
            {
                skillBtns[i].gameObject.SetActive(false);
            }
        }
    }
}
