using UnityEngine;

/// <summary>
/// Uplift effect that follows the Fight hero at index while the Uplift lasts.
/// </summary>
public class GoYangEffect : MonoBehaviour
{
    public int index;

    private Charactor[] charactors;

    void Start()
    {
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
    }

    void Update()
    {
        // 통합지휘가 끝나면 이펙트도 제거
        if (!GameObject.FindGameObjectWithTag("Uplift"))
        {
            Destroy(gameObject);
            return;
        }
        transform.position = charactors[index].transform.position;
    }
}
