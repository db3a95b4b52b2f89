/*
 * Shows a fading stack counter for one character's overlapping debuff on a party frame, using the
 * same grandparent-name index as the other frame scripts. Icon and text stay hidden until
 * overlapCount reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FrameDebuff : MonoBehaviour {
    public Sprite debuffIcon;
    private GameManager gm;
    private Charactor[] charactors;
    private int charNum;
    private Text text;
    private Image im;
    private float overlapTime;

    private GongDae gongdae;
    private bool isConn;
    void Start()
    {
        gongdae = GameObject.FindGameObjectWithTag("GongDae").GetComponent<GongDae>();
        isConn = true;
        charNum = System.Convert.ToInt32(gameObject.transform.parent.parent.name) - 1;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        im = gameObject.GetComponent<Image>();
        text = gameObject.GetComponentInChildren<Text>();
        im.sprite = debuffIcon;
        im.enabled = false;
        text.enabled = false;
    }

    void Update()
    {
        if (isConn)
        {
            if (charactors[charNum].buffdebuff.overlapCount >= 1)
            {
                im.enabled = true;
                text.enabled = true;
                float alpha = 1.0f;
                // Remaining time divided by total gives the alpha: with overlapTime 10 and 4
                // seconds since overlapStartTime, 6 remain and alpha is 0.6, so the icon fades out
                // as the debuff runs down.
                overlapTime = charactors[charNum].buffdebuff.overlapTime - (Time.time - charactors[charNum].buffdebuff.overlapStartTime);
                alpha = overlapTime / charactors[charNum].buffdebuff.overlapTime;
                // Resetting to black first keeps the text's RGB fixed, so only the alpha changes
                // each frame.
                text.color = Color.black;
                text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
                im.color = new Color(im.color.r, im.color.g, im.color.b, alpha);
                text.text = "x" + charactors[charNum].buffdebuff.overlapCount;
            }
            else
            {
                im.enabled = false;
                text.enabled = false;
            }
        }
    }
}
