/*
 * Applies a party-wide speed factor for duration seconds. Start writes speedUp into every living
 * character's timeDistortion and spawns the particle; once the time is up, Update restores 1.0 to
 * living characters and destroys this object.
 */
using UnityEngine;

public class RaidSkill_TimeDistortion : MonoBehaviour {
    public float duration;
    public float speedUp;
    public GameObject timeParticle;
    private float startTime;
    private Charactor[] charactors;

    void Start()
    {
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        startTime = Time.time;
        Instantiate(timeParticle);
        for (int i = 0; i < charactors.Length; ++i)
        {
            if(charactors[i].stats.state != "die")
                charactors[i].buffdebuff.timeDistortion = speedUp;
        }
    }

    void Update()
    {
        if(startTime + duration < Time.time)
        {
            for (int i = 0; i < charactors.Length; ++i)
            {
                if (charactors[i].stats.state != "die")
                    charactors[i].buffdebuff.timeDistortion = 1.0f;
            }
            Destroy(gameObject);
        }
    }
}
