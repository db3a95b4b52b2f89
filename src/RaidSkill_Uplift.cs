/*
 * Spawns one effect per character with job division "Fight" and lives for duration seconds; while
 * it is alive, FighterAttacked turns damage dealt into a heal for the living character with the
 * lowest health ratio.
 */
using UnityEngine;

public class RaidSkill_Uplift : MonoBehaviour {
    public float duration;
    public GameObject effect;

    private float startTime;
    private Charactor[] charactors;
    private int[] figterIndex;
    private int fightIndex = -1;
    // Use this for initialization
    void Start () {
        int fightCount = 0;
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        for (int i = 0; i < charactors.Length; ++i)
        {
            if (charactors[i].stats.jobDivision == "Fight")
                ++fightCount;
        }
        // Two passes: the first sizes the index array, and the second fills it with the fighters'
        // positions in charactors.
        figterIndex = new int[fightCount];
        fightCount = 0;
        for (int i = 0; i < charactors.Length; ++i)
        {
            if (charactors[i].stats.jobDivision == "Fight")
            {
                figterIndex[fightCount] = i;
                ++fightCount;
            }
        }
        for (int i = 0; i < figterIndex.Length; ++i)
        {
            // The index is set on the effect template before each Instantiate, so each copy
            // carries its own fighter's index.
            effect.GetComponent<GoYangEffect>().index = figterIndex[i];
            Instantiate(effect);
        }
        startTime = Time.time;
    }
	
	// Update is called once per frame
	void Update () {
		if(startTime + duration < Time.time)
        {
            Destroy(gameObject);
        }
	}

    public void FighterAttacked(float deal)
    {
        FindEmergency(deal);
    }

    private void FindEmergency(float deal)
    {
        int Emerg = 0;
        float hpRatio = 1.0f;
        for (int i = 0; i < charactors.Length; ++i)
        {
            if (charactors[i].stats.state == "die")
                continue;
            else
            {
                // Starting hpRatio at 1.0 means only characters below full health qualify; if none
                // do, Emerg stays 0.
                if (hpRatio > charactors[i].stats.hp / charactors[i].GetMaxHp())
                {
                    Emerg = i;
                    hpRatio = charactors[i].stats.hp / charactors[i].GetMaxHp();
                }
            }
        }
        // The heal is 90% to 110% of a third of deal, e.g. deal 30 gives 9 to 11.
        float heal = Random.Range((deal / 3.0f) * 0.9f, (deal / 3.0f) * 1.1f);
        charactors[Emerg].SendMessage("Healed", heal, SendMessageOptions.DontRequireReceiver);
    }
}
