using UnityEngine;

/// <summary>
/// Plate with damage and tick settings used by its trigger.
/// </summary>
public class DotPlate : MonoBehaviour
{
    public float damage;

    public float dotTickTime;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerStay2D(Collider2D collision)
    {
    }

}
