/*
 * Turns a breath object to the Euler angles in rot when it starts, and removes it once the object
 * tagged "Boss" is gone; its trigger callbacks do nothing.
 */
using UnityEngine;

public class BreathTrap : MonoBehaviour
{

    private Boss boss;
    public float damage;

    public float dotTickTime;

    public Vector3 rot;
    private float startTime;
    private bool isTime;
    // Start is called before the first frame update
    void Start()
    {
        isTime = false;
        startTime = Time.time;
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        transform.rotation = Quaternion.Euler(rot);
    }

    // Update is called once per frame
    void Update()
    {
        // A destroyed Unity object compares equal to null, so this removes the breath in the frame
        // after the boss object is destroyed.
        if (boss == null)
            Destroy(gameObject);
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
    }
}
