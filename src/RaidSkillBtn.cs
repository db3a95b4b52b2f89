/*
 * Drives one raid-skill button: a click is forwarded to the GameManager according to skillState.
 * After the GameManager raises its cooldown flag naming this skillName, the button is disabled and
 * its label counts down whole seconds. When the cooldown ends, the saved label and interactability
 * return.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaidSkillBtn : MonoBehaviour
{
    public string skillName;
    public int skillState;
    public int skillNum;
    public float coolTime;
    GameManager gm;
    Color preColor;
    string preText;
    int lastTime;
    float coolstartTime;
    // Start is called before the first frame update
    void Start()
    {
        lastTime = (int)coolTime;
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        preColor = gameObject.GetComponent<Image>().color;
        preText= gameObject.GetComponentInChildren<Text>().text;
    }

    // Update is called once per frame
    void Update()
    {
        // The red selection highlight is cleared once the GameManager no longer reports a selected
        // skill button.
        if (gameObject.GetComponent<Image>().color != preColor && !gm.GetSelectSkillBtn())
        {
            gameObject.GetComponent<Image>().color = preColor;
        }
        if (gm.GetIsSkillCooltime() && skillName == gm.GetCoolTimeSkillName())
        {
            gameObject.GetComponent<Button>().interactable = false;
            coolstartTime = Time.time;
            // Clearing the name and flag consumes the request, so only this button reacts, and
            // only once.
            gm.InitCoolTimeSkillName();
            gm.SetIsSkillCooltime(false);
        }

        // A coolstartTime of 0 means no cooldown is running.
        if (coolstartTime > 0)
        {
            // Remaining whole seconds, truncated: coolTime 10 with 3.4 s elapsed gives (int)6.6 =
            // 6.
            lastTime = (int)(coolstartTime-Time.time + coolTime);
            gameObject.GetComponentInChildren<Text>().text = lastTime.ToString();
            if (coolstartTime + coolTime < Time.time)
            {
                gameObject.GetComponentInChildren<Text>().text= preText;
                gameObject.GetComponent<Button>().interactable = true;
                coolstartTime = 0;
            }
        }
    }

    public void Click()
    {
        if (!gm.GetIsStartGame())
            return;

        if (skillState == 0)
        {
            gm.ClickSelectRaidSkill(skillNum);
        }
        else if (skillState == 1)
        {
            gm.ClickRandRaidSkill(skillNum);
        }
        else if(skillState==2)
        {
            gm.ClickRaidSkill(skillNum);
        }

        // States 0 and 1 toggle a selection, shown red while the GameManager has a selected
        // button; state 2 gets no highlight.
        if (skillState != 2)
        {
            if (gm.GetSelectSkillBtn())
            {
                gameObject.GetComponent<Image>().color = Color.red;
            }
            else
            {
                gameObject.GetComponent<Image>().color = preColor;
            }
        }
    }
}
