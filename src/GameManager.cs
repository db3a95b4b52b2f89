/*
 * Runs one raid battle. Start finds the UI canvas, the party characters under the "GongDae" object
 * and the boss, then rings the party in a circle. Each frame, Update checks for game over and
 * redraws sprites by height, and once the game has started it sends mouse clicks either to a
 * pending raid skill or to character selection and move orders. Every movement goes through the
 * CharactorMove coroutine, started by name with a MoveToCoroutine value. The formation methods
 * compute one destination per array slot and start one coroutine per character. ClickStart must
 * run first, because isStartGame gates click handling and formations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private Boss boss;
    private UICanvas uiCanvas;
    /// <summary>
    /// Filled once in Start. The index order is the identity used by SetFrameClick,
    /// UseSelect_ClickFrame and the formation methods.
    /// </summary>
    private Charactor[] charactor;
    /// <summary>
    /// Current selection: isCharactorClick says whether a character is selected and charName names
    /// it. InitMoveInfo clears it after a move order is issued.
    /// </summary>
    private CharMove charMoveInfo;
    /// <summary>
    /// GameObject of the selected character. Move orders use its position as the origin of their
    /// raycasts.
    /// </summary>
    private GameObject clickedObject;

    private bool isGongDaeMove;
    private bool isStartGame;
    /// <summary>
    /// Set once when the end condition is first met, so the GameOver coroutine starts only one
    /// time.
    /// </summary>
    private bool isGameOver;

    /// <summary>
    /// While true, Update routes clicks to the skill handlers, and selection and movement are
    /// skipped.
    /// </summary>
    private bool selectSkillBtn;
    /// <summary>
    /// Set when a skill fires. Other code reads it and clears it through the accessors, together
    /// with coolTimeSkillName.
    /// </summary>
    private bool isSkillCooltime;

    public GameObject Barrier;
    public GameObject Celestial;
    public GameObject Horn;
    public GameObject SmokeShell;
    public GameObject Uplift;
    public GameObject Detection;
    public GameObject TimeDistortion;

    /// <summary>
    /// Stage 5 uses slightly wider offsets in Spread. The value is also passed to GameOverManager.
    /// </summary>
    public int stage;

    public GameObject StartChatBackground;
    public GameObject StartChat;

    public GameObject StartBtn;
    public GameObject TargetBtn;
    public GameObject StopBtn;

    public Sprite bossAgro;
    public Sprite servantAgro;

    public Sprite playSp;
    public Sprite stopSp;

    public GameObject clickFrame;

    public GameObject GameOverObject;
    public GameObject StopObject;
    public Vector2 centerPos;

    public bool isTargetBoss;

    /// <summary>
    /// Update ends the game when this reaches the number of characters. It is not changed in this
    /// class.
    /// </summary>
    public int deadCount;
    public int money;
    public int killCount;

    private int skillState = -1;         // 어떤거 클릭하는지 미리 저장해놓는거
    /// <summary>
    /// ClickSelectRaidSkill sets 0, ClickRandRaidSkill sets 1 and ClickRaidSkill sets 2. Update
    /// dispatches only 0 and 1, and -1 means no skill is pending.
    /// </summary>
    private int skillWay = -1;          // (특정 캐릭 선택 , 특수 클릭, 일반 클릭)

    private string coolTimeSkillName = string.Empty;

    /// <summary>
    /// Position among the living tanks, not an array slot. It persists between ClickTankTakingOver
    /// calls so each press moves aggro to the next tank.
    /// </summary>
    private int gmAgroIndex;


    // 모은 돈을 골드에 더해 저장
    public void RefreshGameData()
    {
        // Money is zeroed afterwards, so a second call adds nothing twice. The total is persisted
        // under the "Gold" key.
        Global.gold += money;
        PlayerPrefs.SetInt("Gold", Global.gold);
        money = 0;
    }

    public bool GetIsGameOver()
    {
        return isGameOver;
    }
    public bool GetIsStartGame()
    {
        return isStartGame;
    }
    public void SetIsStartGame(bool b)
    {
        isStartGame = b;
    }

    public bool GetIsStartMove()
    {
        return isGongDaeMove;
    }

    public void SetIsStartMove(bool b)
    {
        isGongDaeMove = b;
    }

    public bool GetSelectSkillBtn()
    {
        return selectSkillBtn;
    }

    public bool GetIsSkillCooltime()
    {
        return isSkillCooltime;
    }

    public void SetIsSkillCooltime(bool b)
    {
        isSkillCooltime = b;
    }

    public string GetCoolTimeSkillName()
    {
        return coolTimeSkillName;
    }
    public void InitCoolTimeSkillName()
    {
        coolTimeSkillName = string.Empty;
    }

    public CharMove GetClickInfo()
    {
        return charMoveInfo;
    }
    // Awake is called before Start
    void Awake()
    {
        QualitySettings.vSyncCount = 0; // VSync를 꺼서 FPS값을 바꿀 수 있게 함
        Application.targetFrameRate = 60; // FPS값 60으로 지정
        // Keeps the device screen from dimming during a fight.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // The false argument requests windowed mode rather than fullscreen.
        Screen.SetResolution(1280, 720, false); // 화면 비율은 16:9로 지정
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each tag must exist in the scene. FindGameObjectWithTag returns null otherwise, and the
        // GetComponent call then throws.
        uiCanvas = GameObject.FindGameObjectWithTag("UICanvas").GetComponent<UICanvas>();
        // GetComponentsInChildren returns the characters in hierarchy order, which fixes every
        // index used below.
        charactor = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
        // Starts with nothing selected, so the first click on a character selects it.
        charMoveInfo.isCharactorClick = false;
        charMoveInfo.charName = string.Empty;
        charMoveInfo.damageType = string.Empty;
        // Places the party on an ellipse around this point before the fight. Spread later moves
        // them into formation.
        CharactorCircle(-2.65f, -13.5f);
    }

    // Update is called once per frame
    void Update()
    {
        // 보스 혹은 패작캐릭이 죽었는지 체크
        if (deadCount >= charactor.Length || boss == null)
        {
            // 중복 처리 방지
            if (!isGameOver)
            {
                // Clearing isStartGame stops all click handling below from this frame on.
                isStartGame = false;
                isGameOver = true;
                StartCoroutine("GameOver");
            }
        }
        // Runs every frame, before the start and after game over too, so draw order always follows
        // the y positions.
        SortCharactorOrder();
        if (isStartGame)
        {
            // A pending skill takes the click instead of selection and movement. skillWay 2 never
            // stays set here, because ClickRaidSkill resets it before returning.
            if (selectSkillBtn == true)
            {
                switch (skillWay)
                {
                    case 0:
                        UseSelectRaidSkill(skillState);
                        break;
                    case 1:
                        UseRandRaidSkill(skillState);
                        break;
                }
            }
            else
            {
                // Order matters. When this click has just selected a character, the same
                // mouse-down also reaches ClickMovePosition. There, a hit on a touch collider only
                // leads to a move when that object is tagged Boss.
                ClickCharactor();
                if (charMoveInfo.isCharactorClick == true)
                {
                    ClickMovePosition();
                }
                // Tail clicks are checked every frame whatever the selection state.
                ClickOther();
            }
        }
    }

    private void ClickOther()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // 가질 수 있는 레이어를 한개로 제한
            int mask = (1 << LayerMask.NameToLayer("tail"));
            // Returns null for clicks outside the arena box, so tails there never respond.
            GameObject tail = GetClickedObject(mask);

            // The tail reacts only while its lastClick is above zero. The object on the tail layer
            // must carry a KON_Tail component.
            if (tail != null && tail.GetComponent<KON_Tail>().lastClick > 0)
            {
                tail.GetComponent<KON_Tail>().ClickThisOb();
            }
        }
    }

    private void ClickCharactor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // 가질 수 있는 레이어를 한개로 제한
            int mask = (1 << LayerMask.NameToLayer("touchColider"));
            GameObject nowclickedObject = GetClickedObject(mask);

            // Only characters whose state is "idle" respond. Moving, casting or dead ones ignore
            // clicks, and the touch collider's parent must hold the Charactor.
            if (nowclickedObject != null && nowclickedObject.transform.parent.GetComponent<Charactor>().stats.state == "idle")   // TouchColider가 클릭 되었다면?
            {
                if (charMoveInfo.isCharactorClick == false)     // Charactor 클릭 여부
                {                                               // 선택한 캐릭터가 아무도 없을 경우
                    // No character selected yet: show the frame on the clicked character and
                    // record it as the selection.
                    clickFrame.GetComponent<ClickFrame>().pos = nowclickedObject.transform.parent.gameObject;
                    clickFrame.GetComponent<ClickFrame>().isOn = true;
                    clickedObject = nowclickedObject.transform.parent.gameObject;
                    charMoveInfo.charName = nowclickedObject.transform.parent.GetComponent<Charactor>().stats.name;
                    charMoveInfo.isCharactorClick = true;
                }
                else
                {
                    // Clicking the selected character again toggles the selection off.
                    if (nowclickedObject.transform.parent.gameObject == clickedObject)                  // 클릭한 캐릭터를 한 번더 클릭한 경우
                    {
                        clickFrame.GetComponent<ClickFrame>().isOn = false;
                        charMoveInfo.charName = string.Empty;
                        charMoveInfo.isCharactorClick = false;
                        clickedObject = null;
                    }
                    else                                                    // 이미 선택한 캐릭터와 다른 캐릭터를 클릭하는 경우
                    {
                        MoveToCoroutine mc;
                        Vector2 clickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Ray2D ray2d = new Ray2D();
                        Vector2 ourPos = clickedObject.transform.position;
                        Vector2 targetPos = clickedPos;
                        // Ray2D normalises the direction. The cast therefore starts one unit from
                        // the selected character, along the line toward the click.
                        ray2d.direction = targetPos - ourPos;
                        ray2d.origin = ourPos + ray2d.direction * 1f;
                        Vector2 _rayPos = ray2d.direction;
                        // Finds the first touch collider along that line, which is the clicked
                        // character or one standing in the way.
                        RaycastHit2D hit =
                            Physics2D.Raycast(ray2d.origin, _rayPos, Mathf.Infinity, 1 << LayerMask.NameToLayer("touchColider"));
                        if (hit)
                        {
                            // Stops 0.2 units short of the hit point, so the mover halts just
                            // before the other character's collider. The selection is then
                            // cleared.
                            clickedPos = hit.point - (ray2d.direction * 0.2f);

                            mc.charName = charMoveInfo.charName;
                            mc.damageType = charMoveInfo.damageType;
                            mc.destination = clickedPos;
                            mc.speed = 0;
                            mc.isConstSpeed = false;

                            StartCoroutine("CharactorMove", mc);
                            charMoveInfo.InitMoveInfo();
                        }
                    }
                }
            }
        }
    }

    GameObject GetClickedObject(int layerMask)
    {
        RaycastHit2D hit;
        GameObject returnValue = null;
        Vector2 clickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Clicks outside the arena box, x from -9.5 to 4.0 and y from -3.0 to 5.0, return null
        // without a raycast. Callers treat them like empty ground.
        if (clickedPos.x > -9.5f && clickedPos.x < 4.0f &&
           clickedPos.y > -3.0f && clickedPos.y < 5.0f)
        {
            // A zero direction makes this a point test: it returns the collider under the cursor
            // on the given layers.
            hit = Physics2D.Raycast(clickedPos, Vector2.zero, Mathf.Infinity, layerMask);
            if (hit.collider != null)
            {
                returnValue = hit.collider.gameObject;
            }
            return returnValue;
        }
        return null;
    }

    // 누른 곳에 이동하게
    private void ClickMovePosition()
    {
        if (Input.GetMouseButtonDown(0))
        {
            MoveToCoroutine mc;
            Vector2 clickedPos;

            // Looks for both bosses and characters. Only the Boss tag leads to a move, and a click
            // on a character does nothing here.
            int targetMask = (1 << LayerMask.NameToLayer("boss") | 1 << LayerMask.NameToLayer("touchColider"));
            GameObject target = GetClickedObject(targetMask);

            // Empty ground, or a click outside the GetClickedObject box. The point is clamped into
            // the walkable area.
            if (target == null)
            {
                clickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (clickedPos.x < -9.5f)
                {
                    // Points left of the arena are pulled just inside, to x -9.3.
                    clickedPos.x = -9.3f;
                }
                // A click right of x 4.0 cancels the selection instead of moving. For example, (5,
                // 1) is outside the box, so target is null, and this branch hides the frame and
                // clears the selection.
                if (clickedPos.x > 4.0f)
                {
                    for (int i = 0; i < charactor.Length; i++)
                    {
                        if (charactor[i].stats.name == charMoveInfo.charName)
                        {
                            // The frame is hidden only when the selected name belongs to one of
                            // the characters.
                            clickFrame.GetComponent<ClickFrame>().isOn = false;
                        }
                    }
                    charMoveInfo.InitMoveInfo();
                    return;
                }
                // Vertical clamps: below -2.5 becomes -2.3 and above 4.5 becomes 4.3. For example,
                // (-10, 6) becomes (-9.3, 4.3).
                if (clickedPos.y < -2.5f)
                {
                    clickedPos.y = -2.3f;
                }
                if (clickedPos.y > 4.5f)
                {
                    clickedPos.y = 4.3f;
                }

                if (clickedPos.x >= -9.5 && clickedPos.x <= 4.0 &&
                   clickedPos.y >= -2.5 && clickedPos.y <= 4.5)
                {
                    mc.charName = charMoveInfo.charName;
                    mc.damageType = charMoveInfo.damageType;
                    mc.destination = clickedPos;
                    mc.speed = 0;
                    mc.isConstSpeed = false;

                    StartCoroutine("CharactorMove", mc);
                    charMoveInfo.InitMoveInfo();
                }
            }
            else
            {
                // For a boss click, the ray runs from the selected character toward the click
                // point. The destination is where it first meets a boss collider, so the character
                // stops at the boss's edge on that side.
                if (target.tag == "Boss") // 보스 터치 경우 레이캐스팅 계산
                {
                    clickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Ray2D ray2d = new Ray2D();
                    Vector2 ourPos = clickedObject.transform.position;
                    Vector2 clickedPos2 = clickedPos;
                    ray2d.origin = ourPos;
                    ray2d.direction = clickedPos2 - ourPos;

                    Vector2 _rayPos = ray2d.direction;
                    Debug.Log("방향 " + _rayPos);
                    RaycastHit2D hit =
                        Physics2D.Raycast(ourPos, _rayPos, Mathf.Infinity, 1 << LayerMask.NameToLayer("boss"));
                    if (hit)
                    {
                        clickedPos = hit.point;
                        Debug.Log("보스클릭 " + clickedPos);
                        Debug.Log("보스 " + target.transform.position);
                        mc.charName = charMoveInfo.charName;
                        mc.damageType = charMoveInfo.damageType;
                        mc.destination = clickedPos;
                        mc.speed = 0;
                        mc.isConstSpeed = false;

                        StartCoroutine("CharactorMove", mc);
                        charMoveInfo.InitMoveInfo();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the named character (first match). It stops any cast or attack, then walks the
    /// character toward moveInfo.destination each frame in a straight line. Unknown or empty names
    /// start no movement.
    /// </summary>
    IEnumerator CharactorMove(MoveToCoroutine moveInfo)
    {
        bool isCharactor = false;
        int charIndex = -1;
        Vector2 dir = Vector2.zero;
        float speed = 0;

        for (int i = 0; i < charactor.Length; i++)
        {
            if (charactor[i].stats.name == moveInfo.charName)
            {
                if (charactor[i].GetAnimator().GetBool("cast") == true)
                {
                    // Medical characters keep their cast bar value. All others have it reset to
                    // empty.
                    if (charactor[i].stats.jobDivision != "Medical")
                    {
                        charactor[i].castBar.fillAmount = 0;
                    }
                    charactor[i].GetAnimator().SetBool("cast", false);
                }
                if (charactor[i].GetAnimator().GetBool("attack") == true)
                {
                    charactor[i].GetAnimator().SetBool("attack", false);
                }
                // A character already walking or dead keeps its current order. Casting and
                // attacking were cleared above before this check, so they stay cancelled.
                if (charactor[i].stats.state == "move" ||
                    charactor[i].stats.state == "die")
                {
                    yield break;
                }

                charactor[i].stats.state = "move";
                isCharactor = true;
                charIndex = i;
                // The direction is computed once at the start and used for the whole walk.
                dir = moveInfo.destination - (Vector2)(charactor[i].transform.position);
                dir.Normalize();
                // Faces the sprite left when moving left.
                if (dir.x < 0)
                {
                    charactor[i].gameObject.GetComponent<SpriteRenderer>().flipX = true;
                }
                else
                {
                    charactor[i].gameObject.GetComponent<SpriteRenderer>().flipX = false;
                }

                // Formation orders from ClickStart use a fixed speed. All other orders use the
                // character's own moveSpeed.
                if (moveInfo.isConstSpeed == false)
                {
                    speed = charactor[i].stats.moveSpeed;
                }
                else
                {
                    speed = moveInfo.speed;
                }
                charactor[i].gameObject.GetComponent<Animator>().SetBool("walk", true);
                // Hides the selection frame as soon as any character starts moving.
                clickFrame.GetComponent<ClickFrame>().isOn = false;
                break;
            }
        }

        // Runs once per frame until the character arrives or dies. The state is "move" for the
        // whole walk, and the check above drops any new move order for the same character until
        // this loop sets it back to "idle".
        while (isCharactor)
        {
            if (charactor[charIndex].stats.state == "die")
            {
                break;
            }
            // The character has arrived once it is within 0.1 of the target on both axes. Each
            // frame's step, speed × deltaTime, must stay below that 0.2-wide window, or the
            // position can jump past it. At 2.5 units/s and 60 fps the step is about 0.042.
            if ((moveInfo.destination.x + 0.1f >= charactor[charIndex].transform.position.x &&
                moveInfo.destination.x - 0.1f <= charactor[charIndex].transform.position.x) &&
                (moveInfo.destination.y + 0.1f >= charactor[charIndex].transform.position.y &&
                moveInfo.destination.y - 0.1f <= charactor[charIndex].transform.position.y))
            {
                // Snaps to the exact destination and returns to idle, which lets the character
                // take clicks and new orders again.
                charactor[charIndex].transform.position = moveInfo.destination;
                charactor[charIndex].stats.state = "idle";
                charactor[charIndex].gameObject.GetComponent<Animator>().SetBool("walk", false);
                break;
            }

            // Uses scaled deltaTime, so walking halts while ClickStop has set timeScale to 0.
            charactor[charIndex].transform.position = new Vector2(charactor[charIndex].transform.position.x + dir.x * speed * Time.deltaTime,
                charactor[charIndex].transform.position.y + dir.y * speed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Selection by array index, for example from a character box. Unlike ClickCharactor, it has no
    /// idle check. When another character is already selected, a different index does nothing.
    /// </summary>
    public void SetFrameClick(int charNum)
    {
        if (charMoveInfo.isCharactorClick == false)     // Charactor 클릭 여부
        {                                               // 선택한 캐릭터가 아무도 없을 경우
            clickFrame.GetComponent<ClickFrame>().pos = charactor[charNum].gameObject;
            clickFrame.GetComponent<ClickFrame>().isOn = true;
            clickedObject = charactor[charNum].gameObject;
            charMoveInfo.charName = charactor[charNum].stats.name;
            charMoveInfo.isCharactorClick = true;
        }
        else
        {
            if (charactor[charNum].gameObject == clickedObject)                  // 클릭한 캐릭터를 한 번더 클릭한 경우
            {
                clickFrame.GetComponent<ClickFrame>().isOn = false;
                charMoveInfo.charName = string.Empty;
                charMoveInfo.isCharactorClick = false;
                clickedObject = null;
            }
        }
    }

    // 8M 이속증가
    public void Click8M(float val)
    {
        if (boss != null)
        {
            // Passing true for isTankNode makes Spread centre on the boss whatever position is
            // given.
            Spread(val, boss.transform.position, true, false);
        }
    }

    /// <summary>
    /// Builds a formation around groudPos: tanks flank the centre, then rows of sword, cast and
    /// range characters lie progressively lower. val sets the spacing. Slots are filled in type
    /// blocks but handed out by array index. A character therefore lands in its own type's row only
    /// when the array lists types in that order.
    /// </summary>
    void Spread(float val, Vector2 groudPos, bool isTankNode, bool firstMode)
    {
        // Does nothing before ClickStart or after the boss is gone, since it reads the boss
        // position.
        if (isStartGame == false || boss == null)
        {
            return;
        }

        Vector2[] targetPos = new Vector2[charactor.Length];
        int tankCount = 0;
        int swordCount = 0;
        int castCount = 0;
        int rangeCount = 0;
        int tempCount = 0;

        float playPos = 0;

        if (isTankNode)
        {
            groudPos = boss.transform.position;
        }

        // Types other than the four named ones are not counted. Their slots at the end of
        // targetPos stay at (0, 0).
        for (int i = 0; i < charactor.Length; i++)
        {
            if (charactor[i].stats.damageType == "tank")
            {
                tankCount++;
            }
            else if (charactor[i].stats.damageType == "sword")
            {
                swordCount++;
            }
            else if (charactor[i].stats.damageType == "cast")
            {
                castCount++;
            }
            else if (charactor[i].stats.damageType == "range")
            {
                rangeCount++;
            }
        }

        // The first tank goes to the lower left of the centre. Every later tank shares the same
        // lower-right spot.
        for (int i = 0; i < tankCount; i++)
        {
            float ypos = 0.5f;
            float xpos = 1f;
            if (stage == 5)
            {
                ypos = 0.5f;
                xpos = 1.2f;
            }
            if (i == 0)
            {
                targetPos[i].x = groudPos.x - xpos;
                targetPos[i].y = groudPos.y - ypos;
                tempCount++;
            }
            else
            {
                targetPos[i].x = groudPos.x + xpos;
                targetPos[i].y = groudPos.y - ypos;
                tempCount++;
            }
        }

        if (swordCount % 2 != 0)
        {
            playPos = 0.0f;                         // 캐릭터 배치 수가 홀수 일 경우 0을 곱하여 미사용
        }
        else
        {
            playPos = 0.5f;                        // 캐릭터 배치 수가 짝수 일 경우  0.5를 곱하여 val / 2 값을 적용
        }

        // Starts the row at -(n/2) so members spread evenly around the centre. For 3 swords,
        // tempCount runs -1, 0, 1 with playPos 0.
        tempCount = swordCount / 2 * -1;

        for (int i = tankCount; i < swordCount + tankCount; i++)
        {
            float xVal = 0.8f;
            float yVal = 1.5f;
            if (stage == 5)
            {
                yVal = 1.5f;
                xVal = 0.9f;
            }
            // Worked example with 4 swords and val 1.6: tempCount runs -2 to 1 and playPos is 0.5.
            // Multiplied by 1.6 and 0.8, the x offsets are -1.92, -0.64, 0.64 and 1.92.
            targetPos[i].x = groudPos.x + ((tempCount * val) + (playPos * val)) * xVal;
            // The sword row sits a fixed 1.5 below the centre. The outer members are raised by
            // |tempCount| × their x distance from the boss × 0.05, which bows the row into a
            // curve.
            targetPos[i].y = groudPos.y - yVal + Mathf.Abs(tempCount) *
                (Mathf.Abs(boss.transform.position.x - targetPos[i].x) * 0.05f);
            tempCount++;
        }

        if (castCount % 2 != 0)
        {
            playPos = 0.0f;                         // 캐릭터 배치 수가 홀수 일 경우 0을 곱하여 미사용
        }
        else
        {
            playPos = 0.5f;                         // 캐릭터 배치 수가 짝수 일 경우  0.5를 곱하여 val / 2 값을 적용
        }

        tempCount = castCount / 2 * -1;

        for (int i = swordCount + tankCount; i < castCount + swordCount + tankCount; i++)
        {
            float yVal = 2.2f;
            if (stage == 5)
            {
                yVal = 2.3f;
            }
            targetPos[i].x = groudPos.x + ((tempCount * val) + (playPos * val));
            // Cast row depth scales with val: 1.6 × 2.2 = 3.52 below the centre, with the same
            // outward lift as the sword row.
            targetPos[i].y = groudPos.y - (val * yVal)
                + Mathf.Abs(tempCount) * (Mathf.Abs(boss.transform.position.x - targetPos[i].x)) * 0.05f;
            tempCount++;
        }

        if (rangeCount % 2 != 0)
        {
            playPos = 0.0f;                         // 캐릭터 배치 수가 홀수 일 경우 0을 곱하여 미사용
        }
        else
        {
            playPos = 0.5f;                        // 캐릭터 배치 수가 짝수 일 경우  0.5를 곱하여 val / 2 값을 적용
        }
        tempCount = rangeCount / 2 * -1;

        for (int i = castCount + swordCount + tankCount;
            i < rangeCount + castCount + swordCount + tankCount; i++)
        {
            float yVal = 3.0f;
            if (stage == 5)
            {
                yVal = 3.1f;
            }
            targetPos[i].x = groudPos.x + ((tempCount * val) + (playPos * val));
            // Range row depth: 1.6 × 3.0 = 4.8 below the centre, the deepest row.
            targetPos[i].y = groudPos.y - (val * yVal)
                + Mathf.Abs(tempCount) * (Mathf.Abs(boss.transform.position.x - targetPos[i].x)) * 0.05f;
            tempCount++;
        }

        for (int i = 0; i < charactor.Length; i++)
        {
            MoveToCoroutine mtc;
            mtc.charName = charactor[i].stats.name;
            mtc.damageType = charactor[i].stats.damageType;
            mtc.destination = targetPos[i];
            // firstMode, used only by ClickStart, forces a fixed walk speed of 2.5.
            if (firstMode)
            {
                mtc.isConstSpeed = true;
                mtc.speed = 2.5f;
            }
            else
            {
                mtc.isConstSpeed = false;
                mtc.speed = 0;
            }


            // One coroutine per character. Characters already walking or dead keep their current
            // order, so they skip this one.
            StartCoroutine("CharactorMove", mtc);
        }
    }

    public void ClickTankTakingOver()
    {
        if (isStartGame == false)
        {
            return;
        }

        int tankCount = 0;
        for (int i = 0; i < charactor.Length; i++)
        {
            if (charactor[i].stats.damageType == "tank")
            {
                if (charactor[i].stats.state != "die")
                {
                    tankCount++;
                }
            }
        }

        // With no living tank the method returns, which also keeps the modulo below from dividing
        // by zero.
        if (tankCount == 0)
        {
            return;
        }

        // Cycles the aggro holder through the living tanks: gmAgroIndex counts living tanks, not
        // array slots.
        gmAgroIndex++;
        // The increment comes before the wrap. With 3 living tanks and gmAgroIndex 0, the next
        // tank is living tank 1. As tanks die, the count shrinks and the index wraps within the
        // new range.
        gmAgroIndex %= tankCount;

        // Clears haveAgro on every entry and finds the array slot of the gmAgroIndex-th living
        // tank, which then gets it.
        int tankIndex = -1;
        int livingTank = 0;
        for (int i = 0; i < charactor.Length; i++)
        {
            charactor[i].stats.haveAgro = false;
            // The post-increment compares the count before adding one, so the gmAgroIndex-th
            // living tank (counting from 0) is matched. Non-tanks also lose haveAgro here.
            if (charactor[i].stats.damageType == "tank" && charactor[i].stats.state != "die" && livingTank++ == gmAgroIndex)
            {
                tankIndex = i;
            }
        }

        // gmAgroIndex is below the living-tank count, so the loop always finds a slot and
        // tankIndex is valid here.
        charactor[tankIndex].stats.haveAgro = true;
    }

    /// <summary>
    /// Packs the attackers in rows of three behind the tank that holds aggro. Tanks stay where they
    /// stand. val sets the horizontal spacing.
    /// </summary>
    public void ClickLump(float val)
    {
        if (isStartGame == false || boss == null)
        {
            return;
        }

        Vector2[] targetPos = new Vector2[charactor.Length];
        int tankCount = 0;
        int attackCount = 0;

        float playPos = 0;

        int agroIndex = 0;

        int counter = 0;
        int row = 0;
        int remainder = 0;

        for (int i = 0; i < charactor.Length; i++)              // 체인 혹은 중심 설정
        {
            if (charactor[i].stats.damageType == "tank")
            {
                // agroIndex defaults to 0. When several tanks have haveAgro, the last one in the
                // array wins.
                if (charactor[i].stats.haveAgro)
                {
                    agroIndex = i;
                }
                tankCount++;
            }
            else
            {
                attackCount++;
            }
        }

        // The first tankCount slots keep the current positions of the first tankCount array
        // entries, whatever their type.
        for (int i = 0; i < tankCount; i++)                   // 탱커 초기화
        {
            targetPos[i].x = charactor[i].transform.position.x;
            targetPos[i].y = charactor[i].transform.position.y;
        }

        // Centring is chosen by the total attacker count, not per row.
        if (attackCount % 2 != 0)
        {
            playPos = 0.0f;                         // 캐릭터 배치 수가 홀수 일 경우 0을 곱하여 미사용
        }
        else
        {
            playPos = 0.5f;                         // 캐릭터 배치 수가 짝수 일 경우  0.5를 곱하여 val / 2 값을 적용
        }

        for (int i = tankCount; i < attackCount + tankCount; i++)
        {
            counter = i - tankCount;
            // Worked example for counter 4: row is 2 and remainder is 0. With an even attacker
            // count, the x offset is 0.5 × val, and y is 2 × 0.7 + 0.3 = 1.7 below the aggro tank.
            row = counter / 3 + 1;
            remainder = counter % 3 - 1;

            targetPos[i].x = charactor[agroIndex].transform.position.x + ((remainder * val) + (playPos * val));
            targetPos[i].y = charactor[agroIndex].transform.position.y - (row * 0.7f) - 0.3f;
        }

        for (int i = 0; i < charactor.Length; i++)
        {
            MoveToCoroutine mtc;
            mtc.charName = charactor[i].stats.name;
            mtc.damageType = charactor[i].stats.damageType;
            mtc.destination = targetPos[i];
            mtc.isConstSpeed = false;
            mtc.speed = 0;

            StartCoroutine("CharactorMove", mtc);
        }
    }

    /// <summary>
    /// Pressing again while any skill is pending cancels it. Otherwise it arms a character-target
    /// skill for UseSelectRaidSkill or UseSelect_ClickFrame.
    /// </summary>
    public void ClickSelectRaidSkill(int state)
    {
        if (selectSkillBtn)
        {
            selectSkillBtn = false;
            skillState = -1;
            skillWay = -1;
        }
        else
        {
            selectSkillBtn = true;
            skillState = state;                 // 0 : ClickFrame 스킬 1 : ClickObject 스킬
            skillWay = 0;
        }
    }
    public void UseSelect_ClickFrame(int num)   // CharBoxStats에서 받아옴
    {
        // When no skill is pending, skillState is -1: nothing is applied, but the pending state is
        // still reset below.
        switch (skillState)
        {
            case 0:                             // 고억
                // Each buff stores a strength, a duration and Time.time as its start, so the buff
                // logic can measure expiry.
                charactor[num].buffdebuff.painRelief = 0.6f;
                charactor[num].buffdebuff.painRelief_duration = 16f;
                charactor[num].buffdebuff.painRelief_startTime = Time.time;
                Debug.Log("스킬 - 고억 적용");
                isSkillCooltime = true;
                coolTimeSkillName = "PainRelief";
                break;
            case 1:
                charactor[num].buffdebuff.Invincibility = 1.0f;
                charactor[num].buffdebuff.Invincibility_duration = 8f;
                charactor[num].buffdebuff.Invincibility_startTime = Time.time;
                Debug.Log("스킬 - 무적 적용");
                isSkillCooltime = true;
                coolTimeSkillName = "Invincibility";
                break;
            case 2:                             // 집중치료
                charactor[num].Healed(987654321); // 캐릭터 hp 풀피
                Debug.Log("스킬 - 집중치료 적용");
                isSkillCooltime = true;
                coolTimeSkillName = "IntensiveCare";
                break;
        }
        selectSkillBtn = false;
        skillState = -1;
        skillWay = -1;
    }

    private void UseSelectRaidSkill(int state)
    {
        // Only a click on a character's touch collider inside the arena box uses the skill. Other
        // clicks leave it pending. The target's state is not checked.
        if (Input.GetMouseButtonDown(0))
        {
            // 가질 수 있는 레이어를 한개로 제한
            int mask = (1 << LayerMask.NameToLayer("touchColider"));
            GameObject nowclickedObject = GetClickedObject(mask);
            if (nowclickedObject != null)
            {
                switch (state)
                {
                    case 0:
                        nowclickedObject.transform.parent.GetComponent<Charactor>().buffdebuff.painRelief = 0.6f;
                        nowclickedObject.transform.parent.GetComponent<Charactor>().buffdebuff.painRelief_duration = 14f;
                        nowclickedObject.transform.parent.GetComponent<Charactor>().buffdebuff.painRelief_startTime = Time.time;
                        isSkillCooltime = true;
                        coolTimeSkillName = "PainRelief";
                        break;
                    case 1:
                        nowclickedObject.transform.parent.GetComponent<Charactor>().buffdebuff.Invincibility = 1.0f;
                        nowclickedObject.transform.parent.GetComponent<Charactor>().buffdebuff.Invincibility_duration = 8f;
                        nowclickedObject.transform.parent.GetComponent<Charactor>().buffdebuff.Invincibility_startTime = Time.time;
                        isSkillCooltime = true;
                        coolTimeSkillName = "Invincibility";
                        break;
                    case 2:                             // 집중치료
                        nowclickedObject.transform.parent.GetComponent<Charactor>().Healed(987654321); // 캐릭터 hp 풀피
                        isSkillCooltime = true;
                        coolTimeSkillName = "IntensiveCare";
                        break;
                }
                selectSkillBtn = false;
                skillState = -1;
                skillWay = -1;
            }
        }
    }

    /// <summary>
    /// Same toggle as ClickSelectRaidSkill, but it arms a ground-target skill for UseRandRaidSkill.
    /// </summary>
    public void ClickRandRaidSkill(int state)
    {
        if (selectSkillBtn)
        {
            selectSkillBtn = false;
            skillState = -1;
            skillWay = -1;
        }
        else
        {
            selectSkillBtn = true;
            skillState = state;                 // 0 : ClickFrame 스킬 1 : ClickObject 스킬
            skillWay = 1;
        }
    }
    private void UseRandRaidSkill(int state)
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 clickedPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Accepts clicks above y -3.0 and left of x 4.5. There is no lower x or upper y limit.
            if (clickedPos.y > -3.0f && clickedPos.x < 4.5f)
            {
                // Only state 0 spawns anything, the Barrier at the click point. Any other state
                // just clears the pending skill.
                switch (state)
                {
                    case 0:
                        isSkillCooltime = true;
                        coolTimeSkillName = "Barrier";
                        Instantiate(Barrier, clickedPos, Quaternion.identity);
                        break;
                }
                selectSkillBtn = false;
                skillState = -1;
                skillWay = -1;
            }
        }
    }

    /// <summary>
    /// Fires at once instead of waiting for a click. Whatever the toggle above produced, the method
    /// ends with no skill pending, which also cancels one left armed by the other two buttons.
    /// </summary>
    public void ClickRaidSkill(int state)
    {
        if (selectSkillBtn)
        {
            selectSkillBtn = false;
            skillState = -1;
            skillWay = -1;
        }
        else
        {
            selectSkillBtn = true;
            skillState = state;                 // 0 : ClickFrame 스킬 1 : ClickObject 스킬
            skillWay = 2;                       // 일반 스킬
        }

        switch (state)
        {
            case 0:
                isSkillCooltime = true;
                coolTimeSkillName = "Celestial";
                // Instantiate without a position keeps each prefab's own transform.
                Instantiate(Celestial);
                break;
            case 1:
                isSkillCooltime = true;
                coolTimeSkillName = "Horn";
                Instantiate(Horn);
                break;
            case 2:
                isSkillCooltime = true;
                coolTimeSkillName = "SmokeShell";
                Instantiate(SmokeShell);
                break;
            case 3:
                isSkillCooltime = true;
                coolTimeSkillName = "Uplift";
                Instantiate(Uplift);
                break;
            case 4:
                isSkillCooltime = true;
                coolTimeSkillName = "Detection";
                Instantiate(Detection);
                break;
            case 5:
                isSkillCooltime = true;
                coolTimeSkillName = "TimeDistortion";
                Instantiate(TimeDistortion);
                break;
        }
        selectSkillBtn = false;
        skillState = -1;
        skillWay = -1;
    }

    /// <summary>
    /// Spaces the characters evenly on an ellipse with radii 1.5 (x) and 1.2 (y), starting at 45°.
    /// With 4 characters the angles are 45°, 135°, 225° and 315°.
    /// </summary>
    void CharactorCircle(float xpos, float ypos)
    {
        float x, y;

        float z = 0f;

        float angle = 45f;
        float angleCount = charactor.Length;
        for (int i = 0; i < angleCount; i++)
        {
            x = (Mathf.Cos(Mathf.Deg2Rad * angle) * 1.5f) + xpos;
            y = (Mathf.Sin(Mathf.Deg2Rad * angle) * 1.2f) + ypos;
            charactor[i].transform.position = new Vector3(x, y, z);
            angle += (360f / angleCount);
        }
    }

    public void ClickStart()
    {
        Vector2 spreadPos = boss.transform.position;
        // Must come before Spread, which returns early while isStartGame is false.
        isStartGame = true;

        // Restarts every boss skill timer at the moment the fight begins.
        boss.skills.overlapStartTime = Time.time;
        boss.skills.breathStartTime = Time.time;
        boss.skills.rangeStartTime = Time.time;
        boss.skills.servantStartTime = Time.time;
        boss.skills.wideStartTime = Time.time;

        // Moves the party into formation around the boss at the fixed opening speed.
        Spread(1.6f, spreadPos, true, true);
        StartBtn.SetActive(false);
        // 클릭시 체팅창 크기 및 위치 변경
        StartChatBackground.GetComponent<RectTransform>().localPosition = new Vector3(457f, 243f, 0f);
        StartChatBackground.GetComponent<RectTransform>().sizeDelta = new Vector2(420f, 280f);
        // The chat's vertical offset follows its line count: GetUpCount × 20 - 7.
        StartChat.transform.localPosition = new Vector3(6f, StartChat.GetComponent<Chat>().GetUpCount() * 20 - 7, 0f);
        StartChat.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void ClickAgroChange()
    {
        // The flag and the button sprite switch together: true shows servantAgro and false shows
        // bossAgro.
        if (isTargetBoss == false)
        {
            isTargetBoss = true;
            TargetBtn.GetComponent<Image>().sprite = servantAgro;
        }
        else
        {
            isTargetBoss = false;
            TargetBtn.GetComponent<Image>().sprite = bossAgro;
        }
    }

    // 포기 누르기
    public void ClickGiveUp()
    {
        SceneManager.LoadScene("Select");
        // Time.timeScale carries across scene loads, so a paused game is unpaused here.
        Time.timeScale = 1;
    }

    // 취소 누르기
    public void ClickCancel()
    {
        // Closes the pause panel and resumes.
        StopObject.SetActive(false);
        Time.timeScale = 1;
        StopBtn.GetComponent<Image>().sprite = playSp;
    }

    // Stop 버튼 누르기
    public void ClickStop()
    {
        // Pausing sets timeScale to 0. This stops deltaTime-based walking and delays
        // WaitForSeconds, so a pending game-over screen waits too.
        if (Time.timeScale == 1)
        {
            StopObject.SetActive(true);
            Time.timeScale = 0;
            StopBtn.GetComponent<Image>().sprite = stopSp;
        }
        else
        {
            Time.timeScale = 1;
            StopBtn.GetComponent<Image>().sprite = playSp;
        }
    }

    // 정렬 비교 함수
    int CompareToSort(Pair<float, int> x, Pair<float, int> y)
    {
        // Sorts pairs by First in descending order: a larger First comes first.
        if (x.First > y.First)
            return -1;
        else if (x.First < y.First)
            return 1;
        else
            return 0;
    }

    // y축을 기준으로 스프라이트 출력 순서를 밑에 있는 놈이 위로 가게 정렬
    private void SortCharactorOrder()
    {
        for (int now = 0; now < charactor.Length; now++)
        {
            // Sorting order is 1 plus the number of other characters standing higher, so lower
            // characters draw on top. For y values 2, 0 and -1, the orders are 1, 2 and 3. Equal y
            // values get the same order.
            int sortingOrder = 1;
            float compare = charactor[now].transform.position.y;
            for (int j = 0; j < charactor.Length; j++)
            {
                if (compare < charactor[j].transform.position.y && now != j)
                {
                    sortingOrder++;
                }
            }
            charactor[now].GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
        }
    }

    IEnumerator GameOver()
    {
        bool lose = false;
        // WaitForSeconds uses scaled time, so a pause extends this delay.
        yield return new WaitForSeconds(2.0f);

        // The outcome is read after the delay: if the boss still exists, the party lost.
        if (boss != null)
        {
            lose = true;
        }
        else
        {
            lose = false;
        }

        GameOverObject.SetActive(true);
        GameOverObject.GetComponent<GameOverManager>().SetIsLose(lose);
        GameOverObject.GetComponent<GameOverManager>().SetStage(stage);
        // Hands over the whole character array for the result screen.
        GameOverObject.GetComponent<GameOverManager>().ShowResult(charactor);
    }
}
