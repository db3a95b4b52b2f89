/*
 * Moves a fireball, straight or wobbling, once StartAttack is called, and on the first Boss or
 * Enemy contact deals splash damage. Every servant and the boss whose centre lies within
 * splashRange of the fireball takes damage, and the caster is credited once per target. Start
 * caches the Animator, the Servant-tagged parent, the Boss and its servants, so those tagged
 * objects must exist when the fireball spawns.
 */
using UnityEngine;

public class Projectile_FireBall : MonoBehaviour
{
    public float damage;
    public Vector2 dir;
    public float speed;
    public GameObject effect;
    public Vector2 destination;
    public GameObject castCharactor;
    bool isStart;
    bool isHit; // 이미 터졌음 (Destroy는 프레임 끝에 일어난다)
    float angle;
    public float splashRange;
    public bool snakeMode;
    public bool lastMode;
    public Vector3 lastAngle;

    Animator ani;
    GameObject servantMG;
    Boss boss;
    Servant[] servants;

    /// <summary>
    /// Start sets nothing here, so even snake shots wait for this call, which also switches the
    /// animator to its attack state.
    /// </summary>
    public void StartAttack()
    {
        isStart = true;
        ani.SetBool("attack", true);
        if(lastMode)
            transform.rotation=Quaternion.Euler(lastAngle);
    }

    // Start is called before the first frame update
    void Start()
    {
        ani = gameObject.GetComponent<Animator>();
        servantMG = GameObject.FindGameObjectWithTag("Servant");
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        servants = servantMG.GetComponentsInChildren<Servant>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            OutDestroyObject();
            // The servant list is re-read every frame, so servants spawned or killed since Start
            // are included in the splash.
            servants = servantMG.GetComponentsInChildren<Servant>();
            // Draws the splash radius as debug lines every frame while the fireball flies.
            DebugCircle(transform.position, Color.red);
            if (!snakeMode)
                transform.position = new Vector2(transform.position.x + dir.x * Time.deltaTime * speed, transform.position.y + dir.y * Time.deltaTime * speed);
            else
            {
                transform.eulerAngles = new Vector3(0, 0, -GetAngle(transform.position.x, transform.position.y, transform.position.x + dir.x * Time.deltaTime * speed, transform.position.y + dir.y * Time.deltaTime * speed + Mathf.Sin(angle) * 0.005f) + 90);
                transform.position = new Vector2(transform.position.x + dir.x * Time.deltaTime * speed, transform.position.y + dir.y * Time.deltaTime * speed + Mathf.Sin(angle) * 0.005f);
                // Half the wobble amplitude and rate of the basic projectile: one cycle takes
                // about 2π / 0.05 ≈ 126 frames.
                angle += 0.05f;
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

    private void OnTriggerEnter2D(Collider2D collision)
    {

        // A second collider entered in the same step, before the destroy, does not splash again.
        if (!isHit && (collision.gameObject.tag == "Boss" || collision.gameObject.tag == "Enemy"))
        {
            isHit = true;
            Instantiate(effect, (Vector2)transform.position + dir * 0.1f, Quaternion.identity);

            // The collider that was touched gets no direct damage; like any other target, it is
            // hit only if its position is within splashRange.
            for (int i = 0; i < servants.Length; i++)
            {
                // Servants destroyed since the list was read test false and are skipped.
                if (servants[i])
                {
                    if (InCircle(transform.position.x, transform.position.y,
                        servants[i].transform.position.x, servants[i].transform.position.y, splashRange))
                    {
                        servants[i].SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
                        // Credit is added per target in range, so a blast catching two servants
                        // and the boss adds 3 × damage.
                        castCharactor.GetComponent<Casters>().AddCumulativeDamage(damage);
                    }
                }
            }

            if (boss)
            {
                if (InCircle(transform.position.x, transform.position.y,
                    boss.transform.position.x, boss.transform.position.y, splashRange))
                {
                    boss.SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
                    castCharactor.GetComponent<Casters>().AddCumulativeDamage(damage);
                }
            }

            Destroy(gameObject);
        }

    }
    protected float LengthPts(float x1, float y1, float x2, float y2)
    {
        return Mathf.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
    }

    /// <summary>
    /// Strictly inside: with splashRange 1.5, a target at distance 1.5 is missed and one at 1.2 is
    /// hit.
    /// </summary>
    protected bool InCircle(float x, float y, float mx, float my, float bSize)
    {
        if (LengthPts(x, y, mx, my) < bSize)
        {
            return true;
        }
        return false;
    }

    protected void DebugCircle(Vector2 pos, Color color)
    {
        // Precomputes 360 points one degree apart on a circle of radius splashRange, then joins
        // consecutive points with 359 segments.
        float[] x = new float[360];
        float[] y = new float[360];
        for (int i = 0; i < 360; i++)
        {
            float angle = i * Mathf.Deg2Rad;
            x[i] = (splashRange) * Mathf.Cos(angle);
            y[i] = (splashRange) * Mathf.Sin(angle);
        }

        for (int i = 0; i < 359; i++)
        {
            Vector2 s = pos;
            Vector2 e = pos;
            s.x += x[i];
            s.y += y[i];
            e.x += x[i + 1];
            e.y += y[i + 1];
            Debug.DrawLine(s, e, color);
        }
    }
}
