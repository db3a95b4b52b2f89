/*
 * Moves a player-side projectile each frame once started, either in a straight line along dir or
 * with a sine wobble, and destroys it when it leaves a fixed screen rectangle. On first contact
 * with a Boss- or Enemy-tagged collider it sends damage, spawns the impact effect and destroys
 * itself. Straight shots wait for StartAttack, while snake shots start themselves in Start.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float damage;
    public Vector2 dir;
    public float speed;
    public GameObject effect;
    public Vector2 destination;
    public GameObject castCharactor;
    /// <summary>
    /// Movement and the bounds check run only while this is true, and nothing here ever clears it.
    /// </summary>
    bool isStart;
    bool isHit; // 이미 맞혔음 (Destroy는 프레임 끝에 일어난다)
    float angle;
    public bool snakeMode;
    public bool lastMode;
    public bool KONMode;
    public Vector3 lastAngle;

    public void StartAttack()
    {
        isStart = true;
        // lastMode shots are turned to lastAngle at launch, but movement still follows dir, not
        // the rotation.
        if(lastMode)
            transform.rotation=Quaternion.Euler(lastAngle);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (snakeMode)
            isStart = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            OutDestroyObject();
            if (!snakeMode)
                transform.position = new Vector2(transform.position.x + dir.x * Time.deltaTime * speed, transform.position.y + dir.y * Time.deltaTime * speed);
            else
            {
                // Faces the sprite along this frame's step: GetAngle measures from +y toward +x,
                // so negating it and adding 90 gives the usual angle from +x; a step of (1, 0)
                // gives -90 + 90 = 0.
                transform.eulerAngles = new Vector3(0, 0, -GetAngle(transform.position.x, transform.position.y, transform.position.x + dir.x * Time.deltaTime * speed, transform.position.y + dir.y * Time.deltaTime * speed + Mathf.Sin(angle)*0.01f) + 90);
                transform.position = new Vector2(transform.position.x + dir.x * Time.deltaTime * speed, transform.position.y + dir.y * Time.deltaTime * speed + Mathf.Sin(angle) * 0.01f);
                // angle grows per frame, not per second, so one sine cycle takes about 2π / 0.1 ≈
                // 63 frames.
                angle += 0.1f;
            }
        }
    }

    void OutDestroyObject()
    {
        Vector2 pos = transform.position;
        // Anything outside x -11..5.5 or y -4.5..6.5 is destroyed.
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

        // Destroy waits for the frame's end, so a second collider entered in the same step is passed
        // over: only the first target is hit.
        if (!isHit && (collision.gameObject.tag == "Boss" || collision.gameObject.tag == "Enemy"))
        {
            isHit = true;
            // KON shots also cancel the target's cast, and they do not add to the caster's
            // cumulative damage.
            if (KONMode)
            {
                collision.gameObject.SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
                collision.gameObject.SendMessage("CancelCast", SendMessageOptions.DontRequireReceiver);
                Instantiate(effect, (Vector2)transform.position + dir * 0.1f, Quaternion.identity);
                Destroy(gameObject);
            }
            else
            {
                collision.gameObject.SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
                Instantiate(effect, (Vector2)transform.position + dir * 0.1f, Quaternion.identity);
                // castCharactor must carry a Casters component here.
                castCharactor.GetComponent<Casters>().AddCumulativeDamage(damage);
                Destroy(gameObject);
            }
        }              
    }
}
