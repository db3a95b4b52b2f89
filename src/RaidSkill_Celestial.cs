/*
 * Heals the raid for duration seconds. Every tick seconds it gives one heal of healDemage ±10% to
 * the living character with the lowest hp-to-max-hp ratio. When the duration ends it moves itself
 * off-screen and destroys itself.
 */
using UnityEngine;

public class RaidSkill_Celestial : MonoBehaviour
{
    public float duration;
    public float tick;
    public float healDemage;
    public int leastHealNum;

    Charactor[] charactors;

    float startTime;
    float startTick;
    public GameObject particle;

    // Start is called before the first frame update
    void Start()
    {
        Instantiate(particle);
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();

        startTick = Time.time;
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if(startTick+tick<Time.time)
        {
            FindEmergency();
            startTick = Time.time;
        }

        if (startTime + duration < Time.time)
        {
            transform.position = new Vector2(-1000, -1000);
            Destroy(gameObject, 0.1f);
        }
    }

    void FindEmergency()
    {
        int min = 0;
        // Only characters below full health can replace these start values; if none is below full
        // health, character 0 receives the heal.
        float minHp = 1;
        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.state == "die")
                continue;
            // A character at 300 of 1000 hp (0.3) wins over one at 800 of 1000 (0.8).
            if (minHp > charactors[i].stats.hp/ charactors[i].GetMaxHp())
            {
                min = i;
                minHp = charactors[i].stats.hp / charactors[i].GetMaxHp();
            }
        }

        float healDemage = Random.Range(this.healDemage * 0.9f, this.healDemage * 1.1f);
        charactors[min].SendMessage("Healed", healDemage, SendMessageOptions.DontRequireReceiver);
    }
}
