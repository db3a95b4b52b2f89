using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shows one buff icon beside the character, chosen by priority: invincibility, then pain relief,
/// then barrier.
/// </summary>
public class StateBuffIconManager : MonoBehaviour
{
    
    public Sprite goyangIcon;
    public Sprite painIcon;
    public Sprite barrierIcon;
    public Sprite invicibilityIcon;

    private Image buffImage;

    private Charactor ct;
    private SpriteRenderer player_sr;
    private float buffTime;

    // Start is called before the first frame update
    void Start()
    {
        ct = GetComponentInParent<Charactor>();
        player_sr = ct.gameObject.GetComponent<SpriteRenderer>();
        buffImage = GetComponentInChildren<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if(player_sr.flipX)
        {
            // The icon is moved to the other side when the sprite flips so it stays on the same
            // visual side of the body.
            transform.localPosition = new Vector2(-37, -102);
        }
       else
        {
            transform.localPosition = new Vector2(57, -102);
        }

        if (ct.buffdebuff.barrier != 0 || ct.buffdebuff.Invincibility != 0 || ct.buffdebuff.painRelief!=0)
        {
            // The sprite is chosen every frame, so the icon always shows the highest-priority buff
            // still running.
            buffImage.enabled = true;
            if (ct.buffdebuff.Invincibility != 0)
            {
                buffImage.sprite = invicibilityIcon;
            }
            else if (ct.buffdebuff.painRelief != 0)
            {
                buffImage.sprite = painIcon;
            }
            else if (ct.buffdebuff.barrier != 0)
            {
                buffImage.sprite = barrierIcon;
            }
        }
        else if (buffImage.enabled)
        {
            buffImage.enabled = false;
        }
    }
}
