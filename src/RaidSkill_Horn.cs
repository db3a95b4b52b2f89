/*
 * Raises each living character's max HP by the fraction upMaxHp for duration seconds, then takes
 * the same amount back and destroys itself.
 */
using UnityEngine;

public class RaidSkill_Horn : MonoBehaviour
{
    public float duration;
    public float upMaxHp;
    float startTime;

    Charactor[] charactors;

    /// <summary>
    /// Holds each character's bonus by index so the exact amount can be removed later; it has room
    /// for 10 characters.
    /// </summary>
    float[] upHp = new float[10];

    // Start is called before the first frame update
    void Start()
    {
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();

        startTime = Time.time;

        for (int i = 0; i < charactors.Length; i++)
        {
            if (charactors[i].stats.state != "die")
            {
                // With upMaxHp 0.2 and max HP 1000, upHp is 200 and max HP becomes 1200; at
                // expiry, 1200 - 200 = 1000.
                upHp[i] = charactors[i].GetMaxHp() * upMaxHp;
                charactors[i].MaxHpUp(charactors[i].GetMaxHp() + upHp[i]);
            }
        }
        transform.position = new Vector2(-7.5f, -0.40f);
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
                    charactors[i].MaxHpUp(charactors[i].GetMaxHp() - upHp[i]);
                }
            }
            Destroy(gameObject);
        }
    }
}
