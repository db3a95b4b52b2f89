/*
 * Shows one buff icon on a party frame for the character whose number is the frame's grandparent
 * object name, checking each frame which buff value on that character is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FrameBuff : MonoBehaviour {
    public Sprite goyangIcon;
    public Sprite painIcon;
    public Sprite barrierIcon;
    public Sprite invicibilityIcon;

    private GameManager gm;
    private Charactor[] charactors;
    private Image im;
    private int charNum;

    private GongDae gongdae;
    private bool isConn;
    void Start()
    {
        gongdae = GameObject.FindGameObjectWithTag("GongDae").GetComponent<GongDae>();
        isConn = true;

        // The grandparent name is a 1-based number, e.g. "3" selects charactors[2]; a non-numeric
        // name makes Convert.ToInt32 throw. The index relies on GetComponentsInChildren returning
        // characters in hierarchy order.
        charNum = System.Convert.ToInt32(gameObject.transform.parent.parent.name) - 1;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();

        im = gameObject.GetComponent<Image>();
        im.enabled = false;
    }

    void Update()
    {
        if (isConn)
        {
            // Priority order is invincibility, then pain relief, then barrier; only the first
            // nonzero one is shown.
            if (charactors[charNum].buffdebuff.Invincibility != 0.0f)
            {
                im.sprite = invicibilityIcon;
                im.enabled = true;
            }
            else if (charactors[charNum].buffdebuff.painRelief != 0.0f)
            {
                im.sprite = painIcon;
                im.enabled = true;
            }
            else if (charactors[charNum].buffdebuff.barrier != 0.0f)
            {
                im.sprite = barrierIcon;
                im.enabled = true;
            }
            else
            {
                im.enabled = false;
            }
        }
    }
}
