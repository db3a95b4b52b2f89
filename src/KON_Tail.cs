/*
 * A clickable object that, on each click, fires a poison projectile from its own position toward
 * the boss and shows the remaining click count.
 */
using UnityEngine;
using UnityEngine.UI;

public class KON_Tail : MonoBehaviour {
	public int lastClick;
	public GameObject poison;
	private Boss boss;

	void Start () {
		boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ClickThisOb() {
		// The poison object is configured before Instantiate, so the spawned copy starts with this
		// damage, speed and direction.
		poison.GetComponent<Projectile>().damage = 500;
		poison.GetComponent<Projectile>().speed = 4.5f;
		Vector2 dir = boss.transform.position - transform.position;
		dir.Normalize();
		poison.GetComponent<Projectile>().dir = dir;
		GameObject poi = Instantiate(poison, transform.position, Quaternion.identity);
		poi.GetComponent<Projectile>().StartAttack();
		lastClick--;
		gameObject.GetComponentInChildren<Text>().text = "x " + lastClick;
		// With lastClick at 1, one click brings it to 0 and the object is destroyed.
		if(lastClick <= 0)
		Destroy(gameObject);
	}
}
