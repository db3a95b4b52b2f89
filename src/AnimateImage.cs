using UnityEngine;
using UnityEngine.UI;

public class AnimateImage : MonoBehaviour {
	private Image image;
	public float aniSpeed;
	float startTime;
	int count;
	public Sprite[] aniSprite;
	// Use this for initialization
	void Start () {
		image = gameObject.GetComponent<Image>();
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// aniSpeed is seconds per frame, not a rate. The timer resets to now, so a slow frame
		// never skips sprites. An empty aniSprite makes the modulo throw.
		if(startTime + aniSpeed < Time.time)
        {
			int spriteIndex = count % aniSprite.Length;
			image.sprite = aniSprite[spriteIndex];
			startTime = Time.time;
			count++;
		}
	}
}
