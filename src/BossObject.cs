/*
 * Spawns the boss for the current stage as a child of this object. Global.stage serves both as the
 * index into boss and as a BossName, so the array order must follow the enum. Awake instantiates
 * the boss and applies hard-mode changes before the boss's own Start copies stats.hp into maxHP,
 * so the extra HP counts as full health. Start then passes the stage to the GameManager and, for
 * stage 13, spawns KON_Trap.
 */
using UnityEngine;

public class BossObject : MonoBehaviour
{
    public int stage;
    public GameObject[] boss;
    public GameObject KON_Trap;
    private GameManager gm;
    private Charactor[] charactors;
    void Awake()
    {
        stage = Global.stage;
        // Stages 5 and 13 lower this object by 0.8 units before instantiation, so the boss is
        // created at the shifted position.
        if (stage == 5 || stage == 13)
            transform.position = new Vector3(transform.position.x, transform.position.y-0.8f, transform.position.z);
        GameObject makeBoss = Instantiate(boss[stage], transform.position, Quaternion.identity, transform);
        HardMode(makeBoss);
    }
    void Start()
    {
        gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
        gm.stage = stage;
        if (stage == 13)
        {
            Instantiate(KON_Trap);
        }
  
    }
    private void HardMode(GameObject makeBoss)
    {
        if(Global.isHardMode)
        {
            Boss boss = makeBoss.GetComponent<Boss>();
            // Each case edits the freshly spawned boss by adding to, multiplying or overwriting
            // values. Ghost, Lizard and KingOfNature also turn on the overlap, servant and range
            // skills respectively, which Attack starts once phase and cooldown allow. Some of
            // these values are later rewritten by the boss's Pattern method. A stage with no
            // matching case keeps its normal values.
            switch ((BossName)stage)
            {
                case BossName.Slime:
                    boss.stats.damage *= 1.55f;
                    boss.stats.level += 5;
                    break;
                case BossName.BlueSlime:
                    boss.skills.servantCount = 3;
                    boss.stats.level += 5;
                    break;
                case BossName.KingSlime:
                    boss.stats.level += 5;
                    boss.skills.throwPlateSpeed = 6;
                    break;
                case BossName.DarknessTree:
                    boss.stats.hp += 3000;
                    boss.stats.level += 5;
                    boss.skills.rangeSpeed = 20;
                    break;
                case BossName.Flower:
                    boss.stats.hp += 1000;
                    boss.stats.level += 5;
                    boss.skills.wideDamage *= 1.1f;
                    break;
                case BossName.HeartOfTree:
                    boss.stats.hp += 2000;
                    boss.stats.level += 10;
                    boss.stats.attSpeed = 2.2f;
                    boss.stats.damage += 10;
                    boss.skills.servantSpeed -= 5;
                    break;
                case BossName.Ghost:
                    boss.stats.level += 10;
                    boss.skills.isOverlapSkill = true;
                    boss.skills.wideDamage += 15;
                    boss.stats.damage *= 1.25f;
                    break;
                case BossName.Mimic:
                    boss.stats.level += 10;
                    boss.skills.breathSpeed = 10f;
                    boss.skills.wideDamage += 10f;
                    break;
                case BossName.SkeletonKing:
                    boss.stats.level += 10;
                    boss.stats.hp += 10000;
                    boss.skills.servantCount += 2;
                    break;
                case BossName.Lizard:
                    boss.skills.isServantSkill = true;
                    boss.stats.level += 10;
                    break;
                case BossName.SandWorm:
                    boss.skills.throwPlateSpeed--;
                    boss.skills.sandWormSpeed -= 10f;
                    boss.stats.level += 10;
                    break;
                case BossName.Scorpion:
                    boss.stats.hp += 1000;
                    boss.stats.level += 10;
                    boss.stats.damage *= 1.2f;
                    boss.skills.wideDamage += 3f;
                    break;
                case BossName.KingOfNature:
                    boss.stats.hp += 5000;
                    boss.stats.level += 15;
                    boss.stats.damage += 10;
                    boss.skills.isRangeSkill = true;
                    break;
            }
        }
    }
}
