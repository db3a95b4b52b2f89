using UnityEngine;

public class RaidSkill_Barrier : MonoBehaviour
{
    public float duration;
    public float barrierDefence;
    float startTime;

    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (startTime + duration < Time.time)
        {
            // Moved far away first so it stops overlapping anything during the 0.1 s before it is
            // destroyed.
            transform.position = new Vector2(-1000, -1000);
            Destroy(gameObject, 0.1f);
        }
    }
}
