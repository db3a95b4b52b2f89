/*
 * Fades the logo after a 0.8 second pause, lowering alpha by 0.035 per frame until it reaches 0.2
 * (about 23 frames), so fade speed follows the frame rate; it then loads build scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LogoManager : MonoBehaviour {
    public Image MainBackGround;
	// Use this for initialization
	void Start () {
        StartCoroutine("Fade");
    }
	
    // Update is called once per frame
	void Update () {
	}

    IEnumerator Fade()
    {
        float alphaPoint = 1.0f;
        yield return new WaitForSeconds(0.8f);
        while (true)
        {
            if (alphaPoint <= 0.2f)
            {
                break;
            }
            MainBackGround.color = new Color(1f, 1f, 1f, alphaPoint);
            alphaPoint -=  0.035f;
            yield return null;
        }
        StopAllCoroutines();
        SceneManager.LoadScene(1);
    }
}
