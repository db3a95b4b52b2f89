using UnityEngine;

public class UICanvas : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Hidden from the start; CameraMove shows it when the opening pan ends.
        this.GetComponent<Canvas>().enabled = false;
	}

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
