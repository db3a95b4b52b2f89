/*
 * Plays the opening camera move. Start parks the camera low and zoomed in, and Update scrolls it
 * up at moveSpeed units per second once GameManager reports the game started. At y = 2.5 the
 * camera is clamped, GameManager's start-move flag is set, the canvas that UICanvas hides in Awake
 * is shown, and a zoom-out coroutine begins. While neither flag is set, Update keeps resetting the
 * starting pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMove : MonoBehaviour {
    public float moveSpeed;
    private UICanvas uiCanvas;
    private GameManager gm;

    void Awake()
    {
    }
    // Use this for initialization
    void Start () {
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        uiCanvas = GameObject.FindGameObjectWithTag("UICanvas").GetComponent<UICanvas>();
        transform.position = new Vector3(-2.65f, -12.5f, -10f);
        gameObject.GetComponent<Camera>().orthographicSize = 3.325f;
    }
	
	// Update is called once per frame
	void Update () {
        if (gm.GetIsStartGame() && !gm.GetIsStartMove())
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + moveSpeed * Time.deltaTime, -10.0f);
            if (transform.position.y >= 2.5f)
            {
                transform.position = new Vector3(transform.position.x, 2.5f, -10f);
                gm.SetIsStartMove(true);
                uiCanvas.GetComponent<Canvas>().enabled = true;
                // The coroutine is started by name, so the method must stay named CameraSizeUp;
                // with the start-move flag now set, neither Update branch runs, and the coroutine
                // alone moves the camera.
                StartCoroutine("CameraSizeUp");
            }
        }
        else if(!gm.GetIsStartMove() && !gm.GetIsStartGame())
        {
            transform.position = new Vector3(-2.65f, -12.5f, -10f);
            gameObject.GetComponent<Camera>().orthographicSize = 3.325f;
        }
    }

    private IEnumerator CameraSizeUp()
    {
        float cameraSize = 5.625f;
        Vector3 goalPos = new Vector3(0, 0, -10);

        while (true)
        {
            if(gameObject.GetComponent<Camera>().orthographicSize >= cameraSize -0.01f)
            {
                gameObject.GetComponent<Camera>().orthographicSize = cameraSize;
                transform.position = goalPos;
                yield break;
            }
            else
            {
                // Each frame closes 20% of the remaining gap, e.g. size 3.325 becomes 3.785, until
                // it is within 0.01 of 5.625 and snaps to the target.
                gameObject.GetComponent<Camera>().orthographicSize = Mathf.Lerp(
                    gameObject.GetComponent<Camera>().orthographicSize, cameraSize, 0.2f);
                transform.position = Vector3.Lerp(transform.position, goalPos, 0.2f);
            }
            yield return null;
        }
    }
}
