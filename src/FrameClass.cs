/*
 * Picks a class icon for one party frame once in Start, from the damage type and job division of
 * the character numbered by the frame's grandparent name, and tints it with that character's job
 * color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FrameClass : MonoBehaviour {
    public Sprite def;
    public Sprite melee;
    public Sprite range;
    public Sprite magic;
    public Sprite heal;
    private GameManager gm;
    private Charactor[] charactors;
    private int charNum;

    private GongDae gongdae;
    private bool isConn;
    void Start()
    {
        gongdae = GameObject.FindGameObjectWithTag("GongDae").GetComponent<GongDae>();
        isConn = true;

        // Same 1-based grandparent-name lookup as the other frame scripts: "1" maps to
        // charactors[0].
        charNum = System.Convert.ToInt32(gameObject.transform.parent.parent.name) - 1;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
            if (isConn)
            {
                // Tests run in order and the first match wins, so a "sword" character with job
                // division "Holy" gets the melee icon, not the heal one.
                if (charactors[charNum].stats.damageType == "tank")
                {
                    gameObject.GetComponent<Image>().sprite = def;
                }
                else if (charactors[charNum].stats.damageType == "sword")
                {
                    gameObject.GetComponent<Image>().sprite = melee;
                }
                else if(charactors[charNum].stats.jobDivision == "Jinny"
                    || charactors[charNum].stats.jobDivision == "Holy"
                    || charactors[charNum].stats.jobDivision == "Medical")
            {
                    gameObject.GetComponent<Image>().sprite = heal;
                }
                else if (charactors[charNum].stats.damageType == "cast"
                || charactors[charNum].stats.jobDivision == "Fire")
                {
                    gameObject.GetComponent<Image>().sprite = magic;
                }
                else if (charactors[charNum].stats.damageType == "range")
                {
                    gameObject.GetComponent<Image>().sprite = range;
                }
                // The tint is applied even when no branch matched, in which case the Image keeps
                // whatever sprite it already had.
                gameObject.GetComponent<Image>().color = charactors[charNum].stats.jobColor;
            }
    }

    void Update()
    {
    }
}
