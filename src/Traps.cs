using UnityEngine;

/// <summary>
/// Empty behaviour kept as a shared trap component.
/// </summary>
public class Traps : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
