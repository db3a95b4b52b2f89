/*
 * Updates the party health frames every frame and moves a selection marker onto the frame of the
 * character GameManager reports as clicked; frame clicks are passed back to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RaidFrame : MonoBehaviour {
    public Image[] frames;
    public Image selectImage;
    private GameManager gm;
    private Boss boss;
    private Charactor[] charactors;
    private CharMove cm;
    
	// Use this for initialization
	void Start () {
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
    }
	
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < charactors.Length; ++i)
        {
            float hpRatio = charactors[i].stats.hp / charactors[i].GetMaxHp();
            // This simplifies to hpRatio squared, so a character at half health shows a
            // quarter-filled frame.
            frames[i].fillAmount = 1.0f - (1.0f - (hpRatio * hpRatio));
            cm = gm.GetClickInfo();
            if (cm.isCharactorClick)
            {
                if (cm.charName == charactors[i].stats.name)
                {
                    selectImage.enabled = true;
                    selectImage.transform.position = frames[i].transform.position;
                }
            }
            else
            {
                selectImage.enabled = false;
            }
        }
	}

    public void ClickFrame(int num)
    {
        // Clicks are ignored until GameManager reports the game started; after that, the
        // selected-skill-button state decides which GameManager handler receives the frame number.
        if (!gm.GetIsStartGame()) return;

        if (gm.GetSelectSkillBtn())
        {
            gm.UseSelect_ClickFrame(num);
        }
        else
        {
            gm.SetFrameClick(num);
        }
    }
}
