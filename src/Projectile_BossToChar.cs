/*
 * Flies a boss projectile in a straight line from its spawn point to destination. On arrival it
 * spawns a short effect and a longer-lasting plate there and destroys itself, and leaving the
 * screen rectangle first destroys it.
 */
using UnityEngine;

public class Projectile_BossToChar : MonoBehaviour
{
    Vector2 dir;
    public float speed;
    public Vector2 destination;
    public float longTime;
    public GameObject effect;
    public GameObject plate;
    bool isStart;
    float angle;
    public Vector3 lastAngle;

    // Start is called before the first frame update
    void Start()
    {
        isStart = true;
        // Direction is fixed once from the spawn position, so destination must be set before Start
        // runs.
        dir = new Vector2(destination.x - transform.position.x, destination.y - transform.position.y);
        dir.Normalize();
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            OutDestroyObject();
            transform.position = new Vector2(transform.position.x + dir.x  * Time.deltaTime * speed, transform.position.y + dir.y  * Time.deltaTime * speed);
            // Arrival is any point within 0.1 units of destination.
            if (Vector2.Distance(transform.position, destination) < 0.1f)
            {
                // The lifetimes are written onto the referenced objects before Instantiate, so
                // each copy starts with 0.5 and longTime.
                effect.GetComponent<EffectDestroy>().time = 0.5f;
                plate.GetComponent<EffectDestroy>().time = longTime;
                Instantiate(effect, destination, Quaternion.identity);
                Instantiate(plate, destination, Quaternion.identity);
                Destroy(gameObject);
            }
        }
    }

    void OutDestroyObject()
    {
        Vector2 pos = transform.position;
        if (pos.x > -11 && pos.x < 5.5f && pos.y > -4.5f && pos.y < 6.5f)
            return;

        Destroy(gameObject);
    }

    float GetAngle(float x1, float y1, float x2, float y2)
    {
        float dx = x2 - x1;
        float dy = y2 - y1;

        float rad = Mathf.Atan2(dx, dy);
        float degree = rad * Mathf.Rad2Deg;

        return degree;
    }
}
