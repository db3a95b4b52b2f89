/*
 * Spreads a ghost trap's damage among the party members who step into it. OnTriggerEnter2D marks
 * members, and Update, on a fixed interval, either splits the damage among the marked ones or,
 * when none entered, hits every living member for the full amount. The object destroys itself
 * shortly after destroyTime.
 */
using UnityEngine;

public class GhostTrap : MonoBehaviour
{
    private int manCount = 0;
    public bool isOverlap;
    public float damage;
    public float destroyTime;
    private float startTime;
    private Boss boss;
    private Charactor[] charactor;
    private bool[] saveIndex;
    private int indexCount;
    void Start()
    {
        // One flag per party member, matched by position in the charactor array.
        saveIndex = new bool[15];
        for (int i = 0;  i < saveIndex.Length; i++)
        {
            saveIndex[i] = false;
        }
        charactor = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        startTime = Time.time;
        // The extra 0.1 seconds lets the object outlive destroyTime slightly.
        Destroy(gameObject, destroyTime + 0.1f);
    }

    void Update()
    {
        // The damage interval is two thirds of destroyTime: with destroyTime 3 it fires at 2
        // seconds, and the next check at 4 would come after the object is removed at 3.1, so it
        // fires once.
        if (startTime + destroyTime / 1.5f < Time.time)
        {
            if (manCount == 0)
            {
                for (int i = 0; i < charactor.Length; i++)
                {
                    if(charactor[i].stats.state != "die")
                        charactor[i].SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                for (int i = 0; i < charactor.Length; i++)
                {
                    if (saveIndex[i])
                    {
                        // Damage is split evenly: damage 300 with three marked members deals 100
                        // to each.
                        charactor[i].SendMessage("Demaged", damage / manCount, SendMessageOptions.DontRequireReceiver);

                        // With isOverlap, each marked member also receives an overlap debuff
                        // carrying the boss's current overlapDamage and overlapTime.
                        if (isOverlap)
                        {
                            OverlapDebuff overlap;
                            overlap.overlapDamage = boss.skills.overlapDamage;
                            overlap.overlapTime = boss.skills.overlapTime;
                            charactor[i].SendMessage("Debuff", overlap, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            // Resetting startTime restarts the interval from this tick.
            startTime = Time.time;
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each member is counted on its first entry only and never decremented, so leaving keeps
        // the share and the mark.
        if (collision.gameObject.tag == "Charactor")
        {
            for (int i = 0; i < charactor.Length; i++)
            {
                if (collision.gameObject == charactor[i].gameObject && !saveIndex[i])
                {
                    saveIndex[i] = true;
                    manCount++;
                }
            }
            Debug.Log(manCount);
        }
    }
}
