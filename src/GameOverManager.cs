/*
 * Settles the end of a stage: it awards gold, updates the cleared-stage record on a win, and rolls
 * new levels for each character, storing everything in PlayerPrefs. The object deactivates itself
 * in Start, so SetIsLose and SetStage have to be called before ShowResult reads them. Global holds
 * static values shared across scenes: the gold total, the selected stage and two mode flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameOverManager : MonoBehaviour {
    private bool isLose;
    private int stage;
    private int bossLv;

    public Sprite goldOpen;
    public Sprite goldClose;
    public Image goldImage;
    public Text goldText;
    public GameObject[] textObjects;

    public void SetIsLose( bool b)
    {
        isLose = b;
    }

    public void SetStage(int b)
    {
        stage = b;
    }

    // Use this for initialization
    void Start () {
        // Boss level is read once here; a scene without a Boss tag leaves bossLv at 0, so for any
        // non-negative stored level the win branch uses the small 0-or-1 gain.
        if (GameObject.FindGameObjectWithTag("Boss"))
        {
            bossLv = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>().stats.level;
        }
        this.gameObject.SetActive(false);
    }

    public void ClickOK()
    {
        SceneManager.LoadScene("Select");
    }

    public void ClickRetry()
    {
        SceneManager.LoadScene(6);
    }

    public void ShowResult(Charactor[] charactors)
    {
        int gold = 0;

        // Only a win raises the record, and only when Global.stage + 1 exceeds the stored value,
        // so replaying an earlier stage never lowers it.
        if(PlayerPrefs.GetInt("ClearStage") < Global.stage + 1 && !isLose)
        {
            PlayerPrefs.SetInt("ClearStage", Global.stage + 1);
        }

        if (isLose)
        {
            goldImage.sprite = goldClose;
            // A loss pays a flat 20 gold; Global.gold is increased first, and the new total is
            // what gets saved.
            gold += 20;
            goldText.text = "+" + gold + " Gold";
            PlayerPrefs.SetInt("Gold", Global.gold += gold);
            for (int i = 0; i < textObjects.Length; ++i)
            {
                // Each saved string is comma-separated with at least five fields, and field 2 is
                // treated as the level. textObjects[i] needs four Text children, and charactors
                // needs at least as many entries as textObjects.
                string[] tempBuff = PlayerPrefs.GetString(charactors[i].stats.name).Split(',');
                Text[] texts = textObjects[i].GetComponentsInChildren<Text>();
                for (int j = 0; j < texts.Length; ++j)
                {
                    texts[j].color = charactors[i].stats.jobColor;
                }
                texts[0].text = tempBuff[0];
                texts[1].text = "->";
                texts[2].text = tempBuff[2];
                int gainLv;
                // Random.Range with ints excludes the upper bound, so a loss gives a 1 in 5 chance
                // of one extra level.
                int rand = Random.Range(0, 5);
                if (rand == 0)
                {
                    gainLv = System.Convert.ToInt32(tempBuff[2]) + 1;
                }
                else
                {
                    gainLv = System.Convert.ToInt32(tempBuff[2]);
                }
                texts[3].text = gainLv.ToString();
                // Only field 2 is rewritten; the other four fields are written back as read, and
                // anything after field 4 is dropped.
                PlayerPrefs.SetString(charactors[i].stats.name, 
                    tempBuff[0] + ',' + tempBuff[1] + ',' + gainLv.ToString() + ',' + tempBuff[3] + ',' + tempBuff[4]);
            }
            return;
        }

        goldImage.sprite = goldOpen;
        // Uses the stage passed to SetStage, not Global.stage; each range excludes its upper
        // bound, e.g. stage 0 pays 20 to 29, and stages outside 0 to 13 pay nothing.
        switch (stage)
        {
            case 0:
                gold = Random.Range(20, 30);
                break;
            case 1:
                gold = Random.Range(25, 35);
                break;
            case 2:
                gold = Random.Range(30, 40);
                break;
            case 3:
                gold = Random.Range(35, 45);
                break;
            case 4:
                gold = Random.Range(40, 50);
                break;
            case 5:
                gold = Random.Range(50, 70);
                break;
            case 6:
                gold = Random.Range(60, 80);
                break;
            case 7:
                gold = Random.Range(70, 90);
                break;
            case 8:
                gold = Random.Range(80, 100);
                break;
            case 9:
                gold = Random.Range(90, 110);
                break;
            case 10:
                gold = Random.Range(100, 120);
                break;
            case 11:
                gold = Random.Range(120, 150);
                break;
            case 12:
                gold = Random.Range(140, 180);
                break;
            case 13:
                gold = Random.Range(170, 210);
                break;
            default:
                break;
        }
        if (Global.isHardMode)
        {
            // Hard mode multiplies by 1, 2 or 3.
            gold = gold * Random.Range(1, 4);
        }
        goldText.text = "+" + gold + " Gold";
        PlayerPrefs.SetInt("Gold", Global.gold += gold);

        for (int i = 0; i < textObjects.Length; ++i)
        {
            string[] tempBuff = PlayerPrefs.GetString(charactors[i].stats.name).Split(',');
            Text[] texts = textObjects[i].GetComponentsInChildren<Text>();
            for(int j = 0; j < texts.Length; ++j)
            {
                texts[j].color = charactors[i].stats.jobColor;
            }
            texts[0].text = tempBuff[0];
            texts[1].text = "->";
            texts[2].text = tempBuff[2] + "LV";
            int gainLv;
            if (bossLv > System.Convert.ToInt32(tempBuff[2]))
            {
                // Integer math: with bossLv 10 and level 4, the gap 6 is divided by 2 or 3, giving
                // 3 or 2, plus 0 or 1, so the new level is 6 to 8.
                gainLv = System.Convert.ToInt32(tempBuff[2]) + ((bossLv - System.Convert.ToInt32(tempBuff[2]))/ Random.Range(2, 4)) + Random.Range(0 ,2);
            }
            else
            {
                gainLv = System.Convert.ToInt32(tempBuff[2]) + Random.Range(0, 2);
            }
            texts[3].text = gainLv.ToString();
            PlayerPrefs.SetString(charactors[i].stats.name,
                tempBuff[0] + ',' + tempBuff[1] + ',' + gainLv.ToString() + ',' + tempBuff[3] + ',' + tempBuff[4]);
        }
    }
}
public class Global
{
    public static int gold = 5000;
    public static int stage = 12;
    public static bool isAD = false;
    public static bool isHardMode = false;
}
