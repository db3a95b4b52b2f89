using UnityEngine;

/// <summary>
/// Trap that hits each party member once on contact.
/// </summary>
public class CircleTrap : MonoBehaviour
{
    public float damage;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only objects tagged "Charactor" take damage; the receiver need not define Demaged.
        if (collision.gameObject.tag == "Charactor")
        {
            collision.gameObject.SendMessage("Demaged", damage, SendMessageOptions.DontRequireReceiver);
               
        }
    }
}
