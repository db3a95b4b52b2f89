/*
 * Drives a scripted party chat log. On a randomized timer it picks one line, in priority order,
 * from these cases: a briefing line, a question and its answer, a boss phase callout, a game-over
 * or clear reaction, a one-time death line, or an occasional idle remark. Each line is spoken by
 * one of the characters under the object tagged GongDae. MakeChat turns the chosen case into a
 * "name : text" string, and MakeTextInstance lays that string out as one or more stacked UI Text
 * boxes. Start must run first, because it caches the game manager, boss and characters and seeds
 * each character's state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Chat : MonoBehaviour {

	private GameManager gm;
	public  GameObject chatBox;

	private Boss boss;
	private Charactor[] charactors;
	/// <summary>
	/// Holds one entry per character, at the same index as in charactors; entry 0 also carries the
	/// number of briefing lines.
	/// </summary>
	private ChatInfo[] chatInfo;

	/// <summary>
	/// Holds the latest composed line for MakeTextInstance; inside MakeChat it briefly holds the
	/// bare sentence, until the caller replaces it with the returned line.
	/// </summary>
	private string chat;
	private string nextchat;

	private Color chatColor;
	/// <summary>
	/// Holds the boxes currently on screen, oldest first, so the oldest can be removed when the log
	/// overflows.
	/// </summary>
	private Queue<GameObject> chatQue;
	/// <summary>
	/// Counts how many times the log container has been shifted up by 20 units.
	/// </summary>
	private int upCount;

	/// <summary>
	/// Counts every box ever created; it sets each new box's vertical offset and never goes down.
	/// </summary>
	private int chatCount;

	private int briefingCount;
	/// <summary>
	/// Index of the question that was asked, reused to pick the matching answer.
	/// </summary>
	private int questionCase;

	/// <summary>
	/// These two flags sequence briefing, then question, then answer; at most one of them is set at
	/// a time.
	/// </summary>
	private bool canBriefingQuestion;
	private bool canBriefingReceive;


	private float startTime;
	/// <summary>
	/// Seconds until the next check; the first check comes one second after Start.
	/// </summary>
	float randomTime = 1.0f;
	/// <summary>
	/// Boss phase last announced; it starts at 0, so the first change to phase 1 produces a
	/// callout.
	/// </summary>
	int previousPattern;
	string saveQuestionName = string.Empty;

	GongDae gongdae;

	/// <summary>
	/// Returns the live queue rather than a copy, so callers see later enqueues and dequeues.
	/// </summary>
	public Queue<GameObject> GetChat()
    {
		return chatQue;
    }
	public int GetUpCount()
    {
		return upCount;
    }

	void Start ()
	{
		gongdae = GameObject.FindGameObjectWithTag("GongDae").GetComponent<GongDae>();
		gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		charactors = GameObject.FindGameObjectWithTag("GongDae").GetComponentsInChildren<Charactor>();
		boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
		chatQue = new Queue<GameObject>();
		startTime = Time.time;
		chatInfo = new ChatInfo[charactors.Length];

		for(int i = 0; i <chatInfo.Length; i++)
        {
			// Seeding each entry with the current state means a character who is already dead at
			// start is never announced as dying.
			chatInfo[i].stateChange = charactors[i].stats.state;
		}

		if(chatInfo.Length > 0)
        {
			chatInfo[0].BriefingCount = boss.stats.briefingCount;
        }
	
		chat = string.Empty;
		nextchat = string.Empty;
		chatColor = Color.white;
	}
	
	void Update ()
	{
		if(startTime + randomTime < Time.time)
        {
			// The interval is rolled before CheckSituation, so the game-over branches, which set
			// their own shorter intervals, override it for the next wait.
			randomTime = Random.Range(1.5f, 3.5f);
			
			if (CheckSituation())
			{
				MakeTextInstance(chat);
			}

			startTime = Time.time;
		}
	}
	/// <summary>
	/// Posts whatever chat holds when the wait ends, not what it held when the coroutine started.
	/// </summary>
	IEnumerator WaitSecondAndMakeText(float time)
    {
		yield return new WaitForSeconds(time);
		MakeTextInstance(chat);
	}
	/// <summary>
	/// Branches are tried top to bottom and the first match wins. So every briefing line comes
	/// before the question, and a boss phase change outranks game-over and death lines.
	/// </summary>
	bool CheckSituation()
	{
		// Before the game starts, character 0 speaks one briefing line per check until
		// briefingCount reaches entry 0's count; briefing stops if that character is dead.
		if (!gm.GetIsStartGame() && !gm.GetIsGameOver() &&
			charactors[0].stats.state != "die" && briefingCount < chatInfo[0].BriefingCount)
        {
			chatColor = charactors[0].stats.jobColor;
			chat = MakeChat(charactors[0].stats.name, ChatProperty.Briefing);
			return true;
        }else if(!gm.GetIsStartGame() && !gm.GetIsGameOver() && canBriefingQuestion)
        {
			// The integer Random.Range excludes its upper bound, so any character except index 0
			// asks the question; the asker's name is kept for the answer.
			int charactorNum = Random.Range(1, charactors.Length);
			chatColor = charactors[charactorNum].stats.jobColor;
			chat = MakeChat(charactors[charactorNum].stats.name, ChatProperty.BriefingQuestion);
			saveQuestionName = charactors[charactorNum].stats.name;
			return true;
		}
		else if (!gm.GetIsStartGame() && !gm.GetIsGameOver() && canBriefingReceive)
		{
			chatColor = charactors[0].stats.jobColor;
			chat = MakeChat(charactors[0].stats.name, ChatProperty.BriefingReceive);
			return true;
		}
		else if(boss.phase != previousPattern && boss)
        {
			chatColor = charactors[0].stats.jobColor;
			chat = MakeChat(charactors[0].stats.name, ChatProperty.Pattern);
			previousPattern = boss.phase;
			return true;
        }else if(gm.GetIsGameOver() && boss)
        {
			int charactorNum = Random.Range(0, charactors.Length);
			chatColor = charactors[charactorNum].stats.jobColor;
			chat = MakeChat(charactors[charactorNum].stats.name, ChatProperty.Over);
			// Reactions after a loss come faster than the usual 1.5 to 3.5 seconds; the clear
			// branch below goes faster still, at 0.1 to 0.35 seconds.
			randomTime = Random.Range(0.7f, 2.5f);
			return true;
        }else if(gm.GetIsGameOver() && !boss)
        {
			int charactorNum = Random.Range(0, charactors.Length);
			chatColor = charactors[charactorNum].stats.jobColor;
			chat = MakeChat(charactors[charactorNum].stats.name, ChatProperty.Clear);
			randomTime = Random.Range(0.1f, 0.35f);
			return true;
        }
		else
        {
			// Announces at most one death per check; if two characters die together, the second is
			// reported on the next check.
			for(int i = 0; i < charactors.Length; i ++)
            {
				if (charactors[i].stats.state == "die" &&chatInfo[i].stateChange != "die" )
				{
					chatColor = charactors[i].stats.jobColor;
					chat = MakeChat(charactors[i].stats.name, ChatProperty.Die);
					// Marking the entry makes each death announced only once.
					chatInfo[i].stateChange = "die";
					return true;
				}
			}
		}

		// Reached only when nothing above matched; a roll of 0 out of 0 to 19 gives a 1 in 20
		// chance of an idle remark.
		if(Random.Range(0,20) ==0)
        {
			int charactorNum = Random.Range(0, charactors.Length);
			chatColor = charactors[charactorNum].stats.jobColor;
			chat = MakeChat(charactors[charactorNum].stats.name, ChatProperty.JustChat);
			return true;
        }

		return false;
	}
	/// <summary>
	/// Returns "speaker : sentence". The Briefing, BriefingQuestion and BriefingReceive cases also
	/// advance the briefing state as a side effect.
	/// </summary>
	string MakeChat(string chatName, ChatProperty property)
	{
		int chatChoice = 0;

		// Here name is the inherited object name, so each call renames this GameObject to the
		// speaker, and the return line reads it back.
		name = chatName;

		switch(property)
        {
			case ChatProperty.Die:
                string[] die = new string[5];
                die[0] = "im so sorry..";
                die[1] = "it is a bug.. really!!";
                die[2] = "Ah!! Because of the mouse!!";
                die[3] = "WTF?";
                die[4] = "i will get some chicken.";

                chatChoice = Random.Range(0, die.Length);
                chat = die[chatChoice];

                break;
			case ChatProperty.Briefing:
				string[] briefing = new string[chatInfo[0].BriefingCount];
				briefing[0] = "did you know how to do it?";
				briefing[1] = "if you dont know, read the basics..";
				briefing[2] = "we have to clear it in time.";
				briefing[3] = "i'll trust your controls.";
				briefing[4] = "Any questions?";
				// briefingCount selects the line, so lines are spoken in order, one per call.
				chat = briefing[briefingCount];
				briefingCount++;
				// After the last line, enables the question step, and the briefing branch in
				// CheckSituation stops matching.
				if(briefingCount == chatInfo[0].BriefingCount)
                {
					canBriefingQuestion = true;
                }
				break;
			case ChatProperty.Pattern:
				string bossChat = string.Empty;
                // Only phases 1 and 2 have lines; for any other phase or boss, bossChat stays
                // empty and the result is just the speaker's name and the separator.
                if (boss.bossNum == BossName.Slime)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "the slime is faster!!";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "just a little more!!";
                    }
                }
                else if (boss.bossNum == BossName.BlueSlime)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "the boss slime more faster and breaking up.";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "there is more slime.";
                    }
                }
                else if (boss.bossNum == BossName.KingSlime)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "omg.. the king slime throws jelly!";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "it throws jelly faster.. D:";
                    }
                }
                else if (boss.bossNum == BossName.DarknessTree)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "watch the breath of the tree.";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "be careful of small trees.";
                    }
                }
                else if (boss.bossNum == BossName.Flower)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "The bees are coming!";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "flower`s wide skill getting faster!!";
                    }
                }
                else if (boss.bossNum == BossName.HeartOfTree)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "attack the flower first!! they are multiplying!";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "flowers are accelerating. D:";
                    }
                }
                else if (boss.bossNum == BossName.Ghost)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "you have to remove the overlap!";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "a wide area attack is coming! use big survival skills!";
                    }
                }
                else if (boss.bossNum == BossName.Mimic)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "We have to avoid breathing.. :d";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "a wide area attack is coming! use big survival skills!";
                    }

                }else if(boss.bossNum == BossName.SkeletonKing)
                {
					if(boss.phase==1)
                    {
						bossChat = "if we kill a soldier, we will have a powerful damage to the king.";
                    }else if(boss.phase == 2)
                    {
						bossChat = "The king is putting a buff on the soldiers!";
					}

				}else if(boss.bossNum == BossName.Lizard)
                {
					if(boss.phase==1)
                    {
						bossChat = "we have to be careful of the underlying thorns...";
					}else if(boss.phase == 2)
                    {
						bossChat = "hugh~ there is nothing! :D";
                    }

				}else if(boss.bossNum == BossName.SandWorm)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "It's trying to eat us!!! we need one victim or powerful skill";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "omg.. It's trying to eat faster!";
                    }
                }else if(boss.bossNum == BossName.Scorpion)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "more than six people need access for remove overlap..";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "watch the poison..";
                    }
                }else if(boss.bossNum == BossName.KingOfNature)
                {
                    if (boss.phase == 1)
                    {
                        bossChat = "i dont know what its skill..";
                    }
                    else if (boss.phase == 2)
                    {
                        bossChat = "please just a little more!!";
                    }
                }
				chat = bossChat;
				break;
			case ChatProperty.BriefingQuestion:
				string[] briefingQuestion = new string[3];
				// The index is stored so BriefingReceive picks the answer at the same index; for
				// example, question 2, about the big skill, gets answer 2.
				questionCase = Random.Range(0, briefingQuestion.Length);
				briefingQuestion[0] = "im pro!! let's get started fast!!";
				briefingQuestion[1] = "ok lets do it!!";
				briefingQuestion[2] = "when do we use our big skill?";
				chat = briefingQuestion[questionCase];
				// Clearing the question flag lets CheckSituation reach the answer branch on the
				// next check.
				canBriefingReceive = true;
				canBriefingQuestion = false;
				break;
			case ChatProperty.BriefingReceive:
				string[] briefingReceive = new string[3];
				// Uses the asker's name saved in CheckSituation.
				briefingReceive[0] = "hey " + saveQuestionName + ", if u die, \"no gold\"";
				briefingReceive[1] = "lets get it.";
				briefingReceive[2] = "actually, idk..:D  it is free.";
				chat = briefingReceive[questionCase];
				canBriefingReceive = false;
				saveQuestionName = string.Empty;
				break;
			case ChatProperty.Over:
				string[] over = new string[4];
				chatChoice = Random.Range(0, over.Length);
				over[0] = "omg.....";
				over[1] = "what the hell?";
				over[2] = "wtfwtfwtfwtfwtfwtfwtfwtfwtfwtfwtfwtfwtfwtf";
				over[3] = "D:";
				chat = over[chatChoice];
				break;
			case ChatProperty.Clear:
				string[] clear = new string[5];
				chatChoice = Random.Range(0, clear.Length);
				clear[0] = "omg!!!!!!!";
				clear[1] = "wowowowow";
				clear[2] = "really?";
				clear[3] = "We did it!! :D";
				clear[4] = "wwwwooooowwwww";
				chat = clear[chatChoice];
				break;
			case ChatProperty.JustChat:
				string[] justChat = new string[4];
				chatChoice = Random.Range(0, justChat.Length);
				justChat[0] = "Is there chicken?";
				justChat[1] = "o_O??";
				justChat[2] = "omg.";
				justChat[3] = "Why does not this boss get damaged?";
				chat = justChat[chatChoice];
				break;
        }

		return name + " : " + chat;
	}
	/// <summary>
	/// Each loop pass creates one Text box. Text that is too long is split, and the remainder is
	/// handled by the next pass until nothing is left.
	/// </summary>
	void MakeTextInstance(string chatText)
    {
		while (true)
		{
			GameObject goChatBox = Instantiate(chatBox, transform, false);
			goChatBox.GetComponent<Text>().text = string.Empty;
			goChatBox.GetComponent<Text>().color = chatColor;
			chatQue.Enqueue(goChatBox);

			int count = 0;
			int line = 0;
			for (int i = 0; i < chatText.Length; ++i)
			{
				// ASCII characters count as one width unit and all other characters as two.
				if (chatText[i] >= 0 && chatText[i] <= 127 || chatText[i] == ' ')
					count += 1;
				else
					count += 2;
				// For example, with 50 ASCII characters the count reaches 37 at index 36, so the
				// first 36 characters stay in this box.
				if (count >= 37)
				{
					line = i;
					break;
				}
			}
			if (count >= 37)
			{
				// The remainder is indented by three spaces; in the example it becomes 3 + 14 = 17
				// characters, which fits in the next box.
				nextchat = "   ";
				for (int i = 0; i < line; ++i)
					goChatBox.GetComponent<Text>().text += chatText[i];
				for (int i = line; i < chatText.Length; i++)
					nextchat += chatText[i];
			}
			else
			{
				goChatBox.GetComponent<Text>().text = chatText;
				nextchat = string.Empty;
			}

			// Each box is placed 20 units lower than the previous one within the container.
			goChatBox.transform.localPosition = new Vector3(goChatBox.transform.localPosition.x, goChatBox.transform.localPosition.y - chatCount * 20,
					goChatBox.transform.localPosition.z);

			chatCount++;

			// From the twelfth box on, each new box removes the oldest box and lifts the container
			// by 20. This keeps at most 11 boxes on screen and keeps the newest line at the same
			// screen height.
			if (chatCount >= 12)
			{
				GameObject goChat = chatQue.Dequeue();
				Destroy(goChat);
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 20, transform.localPosition.z);
				upCount++;
			}

			chatText = nextchat;

			// Ends once the last piece has fitted in a single box.
			if (nextchat == string.Empty)
				break;
		}

	}
}
