using UnityEngine;

public class DieToDamagedBoss : MonoBehaviour {
	private Boss boss;
	// Use this for initialization
	void Start () {
		// An object tagged "Boss" with a Boss component must exist when this starts.
		boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
