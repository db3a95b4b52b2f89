/*
 * Pages through the help sprites on one background image; stepping back past the first page or
 * forward past the last loads build scene 1. count starts at 0, and with no sprites either button
 * leaves right away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HelpManager : MonoBehaviour {
    public Image MainBackGround;
    public Sprite[] helps;
    private int size;
    private int count;
    // Use this for initialization
    void Start () {
        size = helps.Length;
        if(helps.Length > 0)
        {
            MainBackGround.sprite = helps[count];
        }
    }

    public void ClickBack()
    {
        count--;
        if(count < 0)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            MainBackGround.sprite = helps[count];
        }
    }

    public void ClickNext()
    {
        count++;
        if (count >= size)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            MainBackGround.sprite = helps[count];
        }
    }
}
