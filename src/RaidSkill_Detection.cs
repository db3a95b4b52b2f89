/*
 * Places a marker just left of the boss and, for duration seconds, sets every living character's
 * detection value to miss, resetting it to 0 afterwards.
 */
using UnityEngine;

public class RaidSkill_Detection : MonoBehaviour
{
    public float duration;
    public float miss;

    Charactor[] charactors;
    Boss boss;
    float startTime;

    // Start is called before the first frame update
    void Start()
    {
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();

        startTime = Time.time;
        for (int i = 0; i < charactors.Length; i++)
        {
            // Characters dead at cast time are left unchanged, both at the start and at the end.
            if(charactors[i].stats.state !="die")
            {
                charactors[i].buffdebuff.detection = miss;
            }
        }
        // The offset is 0.05 units left of the boss's position at Start, and the marker does not
        // follow the boss afterwards.
        transform.position = new Vector2(boss.transform.position.x-0.05f, boss.transform.position.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (startTime + duration < Time.time)
        {
            for (int i = 0; i < charactors.Length; i++)
            {
                if (charactors[i].stats.state != "die")
                {
                    charactors[i].buffdebuff.detection = 0;
                }
            }
            Destroy(gameObject);
        }
    }
}
