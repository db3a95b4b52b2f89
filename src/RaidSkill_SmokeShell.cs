/*
 * Spawns a smoke particle and, for duration seconds, sets the smokeShell value of each living
 * character to defence. On expiry it clears that value to 0 and destroys itself.
 */
using UnityEngine;

public class RaidSkill_SmokeShell : MonoBehaviour
{
    float startTime;
    public float duration;
    public float defence;
    public GameObject smokeParticle;

    Charactor[] charactors;

    // Start is called before the first frame update
    void Start()
    {
        Instantiate(smokeParticle);
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();

        startTime = Time.time;
        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.state != "die")
            {
                charactors[i].buffdebuff.smokeShell = defence;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (startTime + duration < Time.time)
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                // Life is checked again at expiry, so the set of characters that is reset can
                // differ from the set that was buffed.
                if (charactors[i].stats.state != "die")
                {
                    charactors[i].buffdebuff.smokeShell = 0;
                }
            }
            Destroy(gameObject);
        }
    }
}
