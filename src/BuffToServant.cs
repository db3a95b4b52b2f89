/*
 * Once at start, finds the object tagged Servant and, for each Servant beneath it, tints the
 * sprite red and multiplies damage and attack speed by the buff factors.
 */
using UnityEngine;

public class BuffToServant : MonoBehaviour {
	public float buffDamage;
	public float buffSpeed;
	GameObject servantMG;
	// Use this for initialization
	void Start () {
		servantMG = GameObject.FindGameObjectWithTag("Servant");
		Servant[] servants = servantMG.GetComponentsInChildren<Servant>();
		// Only servants present at Start are buffed.
		for(int i = 0; i<servants.Length;i++)
        {
			servants[i].gameObject.GetComponent<SpriteRenderer>().color = Color.red;
			servants[i].stats.damage *= buffDamage;
			servants[i].stats.attSpeed *= buffSpeed;
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
