/*
 * Punishes an empty strike zone. If no party member has entered the trigger by the time Update
 * runs, every member takes damage and the trap removes itself. A member who enters takes the
 * damage alone.
 */
using UnityEngine;

public class SandwormTrap : MonoBehaviour
{
    public float damage;
    private Charactor[] charactors;
    private int hitCount;
    private bool check;
    void Start()
    {
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
    }
    // Update is called once per frame
    void Update()
    {
        // Once check is set, Update does nothing more, so the trap is then removed only through
        // DestroyObject.
        if(!check && hitCount == 0)
        {
            for (int i= 0; i< charactors.Length; i++)
            {
                charactors[i].SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
            }
            DestroyObject();
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Charactor")
        { 
            // Counts entries, so the same member re-entering is counted and hit again.
            hitCount++;
            collision.gameObject.SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
            check = true;
        }
    }
}
