using UnityEngine;

public class BackEffectChanger : MonoBehaviour {
	Animator parentAni;
	Animator ani;
	// Use this for initialization
	void Start ()
	{
		parentAni = gameObject.transform.parent.GetComponent<Animator>();
		ani = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Mirrors the parent's "cast" bool every frame. Both this object and its parent need an
		// Animator.
		if(parentAni.GetBool("cast"))
        {
			ani.SetBool("cast", true);
        }
        else
        {
			ani.SetBool("cast", false);
		}

	}
}
