/*
 * Watches the boss found at Start and, once it is destroyed, kills every servant under this object
 * one time by zeroing its hp and calling Demaged(1000).
 */
using UnityEngine;

public class ServantManager : MonoBehaviour
{
    public GameObject servant;
    Boss boss;
    Servant[] servants;
    bool stop;

    // Start is called before the first frame update
    void Start()
    {
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!stop)
        {
            if (!boss)
            {
                // Set first so the cleanup runs only once.
                stop = true;
                servants = GetComponentsInChildren<Servant>();
                for (int i = 0; i < servants.Length; i++)
                {
                    servants[i].stats.hp = 0;
                    servants[i].Demaged(1000);
                }
                Debug.Log("제거완료");
            }
        }
    }
}
