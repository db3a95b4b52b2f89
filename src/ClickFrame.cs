using UnityEngine;

public class ClickFrame : MonoBehaviour {
    public GameObject pos;
    public bool isOn;
	// Use this for initialization
	void Start () {
        // (-100, -100) parks the frame off screen; it follows pos only while isOn is set and pos
        // exists.
        this.transform.position = new Vector2(-100f, -100f);
    }
	
	// Update is called once per frame
	void Update () {
        if (isOn && pos)
        {
            transform.position = pos.transform.position;
        }
        else
        {
            transform.position = new Vector2(-100f, -100f);
        }
    }
}
