/*
 * Runs a wave sequence of servants parented under the object tagged Servant. Once the game manager
 * reports that movement has started, it spawns two type-0 servants. Then, each time no Servant
 * remains under that parent, it spawns the next wave: first two type-1, then two type-1 plus two
 * type-0. After the last wave is cleared, it sends Demaged to the boss with a very large value.
 * The phase field goes from 0 to 4 and stays there.
 */
using UnityEngine;

public class SkeletonEmpty : MonoBehaviour
{
	public Boss boss;
	private GameManager gm;
	public GameObject[] Servant;
	private GameObject servantsParentGameObject;
	int servantIndex;
	int maxServant = 8;
	int phase;
	// Use this for initialization
	void Start ()
	{
		gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		servantsParentGameObject = GameObject.FindGameObjectWithTag("Servant");
    }
	
	// Update is called once per frame
	void Update ()
	{
		if (phase == 0 && gm.GetIsStartMove())
		{
			MakeServant(Servant[0], servantIndex++,true,0);
			MakeServant(Servant[0], servantIndex++,false,0);
			phase ++;

		}else if(phase == 1)
        {
			// Counts Servant components in the whole subtree on every frame.
			if (servantsParentGameObject.GetComponentsInChildren<Servant>().Length == 0)
            {
				MakeServant(Servant[1], servantIndex++, true,1);
				MakeServant(Servant[1], servantIndex++, false,1);
				phase++;
            }

        }else if(phase == 2)
        {
			if (servantsParentGameObject.GetComponentsInChildren<Servant>().Length == 0)
			{
				MakeServant(Servant[1], servantIndex++, true, 1);
				MakeServant(Servant[1], servantIndex++, false, 1);
				MakeServant(Servant[0], servantIndex++, true, 0);
				MakeServant(Servant[0], servantIndex++, false, 0);
				phase++;
			}
		}else if(phase == 3)
        {
			if (servantsParentGameObject.GetComponentsInChildren<Servant>().Length == 0)
			{
				// With DontRequireReceiver, SendMessage raises no error if the boss has no Demaged
				// handler.
				boss.SendMessage("Demaged", 987654321.0f, SendMessageOptions.DontRequireReceiver);
				phase++;
			}
		}
		
	}

	private void MakeServant(GameObject ob,int servantIndex,bool isLeft,int servantNum)
	{
		Vector2 pos = gameObject.transform.position;
        // Type 0 spawns at y 2.3 and type 1 at y 3.3, with the same left and right x positions;
        // any other type keeps this object's position.
        if (servantNum == 0)
        {
			if (isLeft)
				pos.x = -6.7f;
			else
				pos.x = 0.89999986f;
			pos.y = 2.3f;
        }else if(servantNum == 1)
        {
			if (isLeft)
				pos.x = -6.7f;
			else
				pos.x = 0.89999986f;
			pos.y = 3.3f;
        }

		// The sorting order is set on the prefab before instantiating, so each spawn gets the next
		// servantIndex and draws above earlier ones.
		ob.GetComponent<SpriteRenderer>().sortingOrder = servantIndex;
		Instantiate(ob, pos, Quaternion.identity, servantsParentGameObject.transform);
    }
}
