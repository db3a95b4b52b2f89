/*
 * Drains a timer bar over the boss's widespreadTime, starting on the first frame GameManager
 * reports the game started, and once the bar is empty sets the boss's isWidespread flag on every
 * later frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WidespeadBar : MonoBehaviour {
    private GameManager gm;
    private Boss boss;
    private Image image;
    private float widespreadTime;
    private float startTime;
    private bool isStart;

    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        image = gameObject.GetComponent<Image>();
        widespreadTime = boss.skills.widespreadTime;
    }

	// Update is called once per frame
	void Update () {
        if (gm.GetIsStartGame() && boss != null)
        {
            if (!isStart)
            {
                startTime = Time.time;
                isStart = true;
            }

            if(image.fillAmount <= 0.0f)
            {
                boss.skills.isWidespread = true;
            }
            else
            {
                float remainTime = (startTime + widespreadTime) - Time.time;
                // With widespreadTime 30 and 12 seconds elapsed, fill is 18 / 30 = 0.6; negative
                // remaining time is clamped to 0 by Image.fillAmount, which triggers the flag
                // above.
                image.fillAmount = remainTime / boss.skills.widespreadTime;
            }
        }
	}
}
