using UnityEngine;

/// <summary>
/// Removes its object time seconds after it starts.
/// </summary>
public class EffectDestroy : MonoBehaviour
{
    public float time;

    void Start()
    {
        Destroy(gameObject, time);
    }
}
