using UnityEngine;

public class Scroller : MonoBehaviour
{
    private Vector3 startPosition;

    public float scrollSpeed;
    public float tileSizeZ = 1f;

    void Start()
    {
        // Store the starting position of the object
        startPosition = transform.position;
    }

    /// <summary>
    /// Mathf.Repeat wraps the offset into [0, tileSizeZ). With speed 0.5, tile 1 and time 3 the
    /// offset is 0.5.
    /// </summary>
    void Update()
    {
        // Calculate the new position
        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);

        transform.position = startPosition + Vector3.up * newPosition;
    }
}
