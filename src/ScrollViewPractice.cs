using UnityEngine;
using UnityEngine.UI;

public class ScrollViewPractice : MonoBehaviour
{
    ScrollRect scrollRect;
    // Start is called before the first frame update
    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    private void SetContentSize()
    {
        float x = 100;
        float y = 100;

        // Sets the scroll content to a fixed 100 by 100 size.
        scrollRect.content.sizeDelta = new Vector2(x, y);
    }
}
