/*
 * Positions a debuff icon beside its parent character, mirroring the offset with the character
 * sprite's flipX. While overlapCount is nonzero, it shows the overlap sprite with a red "x<count>"
 * label whose alpha fades over the overlap duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateDebuffIconManager : MonoBehaviour
{

    public Sprite OverlapIcon;

    private Text text;
    private Image overlapImage;

    private Charactor ct;
    private SpriteRenderer player_sr;
    private float overlapTime;

    // Start is called before the first frame update
    void Start()
    {
        ct = GetComponentInParent<Charactor>();
        player_sr = ct.gameObject.GetComponent<SpriteRenderer>();
        overlapImage = GetComponentInChildren<Image>();
        text = GetComponentInChildren<Text>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if(player_sr.flipX)
        {
            transform.localPosition = new Vector2(67, -102);
        }
        else
        {
            transform.localPosition = new Vector2(-67, -102);
        }

        

        if (ct.buffdebuff.overlapCount != 0 )
        {
            // The image and the text are enabled and disabled together, so text.enabled tracks
            // whether the icon is shown.
            if (!text.enabled)
            {
                overlapImage.enabled = true;
                overlapImage.sprite = OverlapIcon;
                text.enabled = true;
            }
            if (text.enabled)
            {
                float alpha = 1;
                // Remaining time divided by the total duration gives the alpha. With overlapTime 4
                // and 1 second elapsed, 3 remains and alpha is 0.75.
                overlapTime = ct.buffdebuff.overlapTime - (Time.time - ct.buffdebuff.overlapStartTime);
                alpha = overlapTime / ct.buffdebuff.overlapTime;

                text.color = Color.red;
                text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
                overlapImage.color = new Color(overlapImage.color.r, overlapImage.color.g, overlapImage.color.b, alpha);

                text.text = "x" + ct.buffdebuff.overlapCount;
            }
        }
        else if (text.enabled)
        {
            overlapImage.enabled = false;
            text.enabled = false;
        }
    }
}
