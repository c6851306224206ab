/*
 * Runs the die. initDice colours the die and places it ready to be clicked, and Update shows a
 * reminder; outside Local mode, Update throws the die itself if no click comes. A throw runs
 * throwDice → throwDice1 → throwDice2 → throwDiceEnd through iTween completion callbacks. The die
 * spins by a random amount, each Euler angle snaps to a multiple of 90, and the upward face is
 * read. The die then either re-rolls or sends setDiceNum to LudoGame. lockDice stays set from the
 * throw until the result is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class diceControl : MonoBehaviour
{
	private UnityEngine.GameObject die;

	private UnityEngine.Vector3 dicePos;

	private int diceNum;

	private UnityEngine.Vector3 randRot;

	public bool lockDice;

	public UnityEngine.Camera diceCam;

	private float diceHoldXPos;

	public bool enableTossAgain;

	private int enableTossAgainCounter;

	public UnityEngine.Material[] diceColors;

	private float diceRollSpeed = 0.5f;

	public bool diceRollFast;

	public bool initDiceDone;

	private float waitClickDiceTimer;

	private float waitClickDiceTimerWaitTime = 5f;

	private bool clickDiceWarning;

	private fieldColorEnum currentDiceColor;

	private UnityEngine.GameObject game;

	public virtual void Start()
	{
		die = gameObject;
		// The resting position is kept for initDice and setDiceOnlineGame, and the die is then
		// parked at y 1000 until one of them brings it back.
		dicePos = die.transform.position;
		var moveToY = 1000;
		var pos = die.transform.position;
		pos.y = moveToY;
		die.transform.position = pos;
		diceHoldXPos = diceCam.aspect - 0.15f;
		if ((UnityEngine.Screen.width == 2436))
		{
			diceHoldXPos = diceCam.aspect - 0.45f;
		}
		game = UnityEngine.GameObject.Find("LudoGame");
	}

	public virtual void Update()
	{
		if (initDiceDone)
		{
			if (!(lockDice))
			{
				if ((clickDiceWarning))
				{
					if ((Time.realtimeSinceStartup > waitClickDiceTimer))
					{
						throwDice(currentDiceColor);
					}
				}
				else
				{
					// In Local mode the timer is re-armed for 15 s without arming the warning, so
					// Update only repeats the message. Otherwise it is re-armed for 5 s with the
					// warning, and the next expiry throws the die with the colour given to
					// initDice. For example, initDice at t = 0 gives the message at 5 s and an
					// automatic throw at 10 s.
					if ((Time.realtimeSinceStartup > waitClickDiceTimer))
					{
						if ((((LudoGame)game.GetComponent(typeof(LudoGame))).playMode == "Local"))
						{
							waitClickDiceTimer = Time.realtimeSinceStartup + waitClickDiceTimerWaitTime*3f;
						}
						else
						{
							waitClickDiceTimer = Time.realtimeSinceStartup + waitClickDiceTimerWaitTime;
							clickDiceWarning = true;
						}
						if (!(((LudoGame)game.GetComponent(typeof(LudoGame))).gamePaused))
						{
							game.SendMessage("showMessage", I2.Loc.LocalizationManager.GetTermTranslation("CLICK_DIE"));
						}
					}
				}
			}
		}
	}

	public virtual void initDice(fieldColorEnum col)
	{
		currentDiceColor = col;
		if ((col == fieldColorEnum.Red))
		{
			GetComponent<Renderer>().material = diceColors[0];
		}
		if ((col == fieldColorEnum.Blue))
		{
			GetComponent<Renderer>().material = diceColors[1];
		}
		if ((col == fieldColorEnum.Yellow))
		{
			GetComponent<Renderer>().material = diceColors[2];
		}
		if ((col == fieldColorEnum.Green))
		{
			GetComponent<Renderer>().material = diceColors[3];
		}
		die.transform.position = (dicePos);
		die.transform.localScale = (new UnityEngine.Vector3(0.2f, 0.2f, 0.2f));
		die.transform.eulerAngles = (new UnityEngine.Vector3(UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359)));
		initDiceDone = true;
		// The first wait is 10 s in Local mode and 5 s otherwise.
		if ((((LudoGame)game.GetComponent(typeof(LudoGame))).playMode == "Local"))
		{
			waitClickDiceTimer = Time.realtimeSinceStartup + waitClickDiceTimerWaitTime*2f;
		}
		else
		{
			waitClickDiceTimer = Time.realtimeSinceStartup + waitClickDiceTimerWaitTime;
		}
	}

	public virtual void throwDice(fieldColorEnum col)
	{
		lockDice = true;
		clickDiceWarning = false;
		enableTossAgainCounter = 0;
		if (!(initDiceDone))
		{
			initDice(col);
		}
		throwDice1();
	}

	public virtual void throwDice1()
	{
		enableTossAgainCounter++;
		if (!(initDiceDone))
		{
			die.transform.eulerAngles = (new UnityEngine.Vector3(UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359)));
		}
		// Clearing initDiceDone stops Update's click timer during the roll. It also makes a
		// re-roll from throwDiceEnd start from a fresh random orientation.
		initDiceDone = false;
		randRot = new UnityEngine.Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value) * 10f;
		// The spin takes 0.4 s, or 0.25 s when diceRollFast is set.
		var diceTimerReduce = diceRollSpeed*0.8f;
		if ((diceRollFast))
		{
			diceTimerReduce = diceRollSpeed*0.5f;
		}
		iTween.RotateBy(die, (new Boo.Lang.Hash { { "amount", (randRot) }, { "time", (diceTimerReduce) }, { "easetype", ("easeInQuint") }, { "oncomplete", ("throwDice2") }, { "oncompleteTarget", (die) } }));
	}

	public virtual void throwDice2()
	{
		var x = transform.eulerAngles.x;
		var y = transform.eulerAngles.y;
		var z = transform.eulerAngles.z;
		// Snapping every axis leaves the die square, so one local axis points straight up or down
		// for throwDiceEnd.
		x = getAngle(x);
		y = getAngle(y);
		z = getAngle(z);
		var diceTimer = diceRollSpeed*0.5f;
		iTween.RotateTo(die, (new Boo.Lang.Hash { { "rotation", (new UnityEngine.Vector3(x, y, z)) }, { "time", (diceTimer) }, { "easetype", ("easeOutCubic") }, { "oncomplete", ("throwDiceEnd") }, { "oncompleteTarget", (die) } }));
	}

	public virtual IEnumerator throwDiceEnd()
	{
		//wait for animation
		float diceWaitTimerStart;
		diceWaitTimerStart = Time.realtimeSinceStartup;
		// The first check sees almost no elapsed time, so this waits one 0.3 s yield before the
		// face is read.
		while (true)
		{
			if ((Time.realtimeSinceStartup-diceWaitTimerStart)>0.3f)
			{
				break;
			}
			yield return (new UnityEngine.WaitForSeconds(0.3f));
		}
		// The face on top is the local axis that points up: the inverse of setDiceNumber.
		if ((Mathf.Abs(transform.up.y) > 0.5f))
		{
			diceNum = ((transform.up.y > 0) ? 5 : 2);
		}
		else
		{
			if ((Mathf.Abs(transform.forward.y) > 0.5f))
			{
				diceNum = ((transform.forward.y > 0) ? 1 : 6);
			}
			else
			{
				diceNum = ((transform.right.y > 0) ? 4 : 3);
			}
		}
		// enableTossAgainCounter counts the rolls of this throw, so at most three are made. For
		// example, a 4 and then a 3 each re-roll, and the third result is sent whatever it is. A 6
		// always ends the throw.
		if ((enableTossAgain && (diceNum != 6)) && (enableTossAgainCounter < 3))
		{
			throwDice1();
		}
		else
		{
			lockDice = false;
			game.SendMessage("setDiceNum", diceNum);
		}
	}

	public virtual void setDiceOnlineGame(System.Collections.Hashtable info)
	{
		var col = RuntimeServices.UnboxInt32(info["col"]);
		if ((col == 0))
		{
			GetComponent<Renderer>().material = diceColors[0];
		}
		if ((col == 1))
		{
			GetComponent<Renderer>().material = diceColors[1];
		}
		if ((col == 2))
		{
			GetComponent<Renderer>().material = diceColors[2];
		}
		if ((col == 3))
		{
			GetComponent<Renderer>().material = diceColors[3];
		}
		setDiceNumber(RuntimeServices.UnboxInt32(info["num"]));
		die.transform.position = (dicePos);
		die.transform.localScale = (new UnityEngine.Vector3(0.2f, 0.2f, 0.2f));
		// With initDiceDone false, Update's click timer stays off for a die shown this way.
		initDiceDone = false;
	}

	public virtual void setDiceNumber(int num)
	{
		UnityEngine.Vector3 angles;
		// Any number outside 1–5 falls through to the rotation that throwDiceEnd reads as 6.
		if ((num == 1))
		{
			angles = (new UnityEngine.Vector3(-90, 0, 0));
		}
		else
		{
			if ((num == 2))
			{
				angles = (new UnityEngine.Vector3(180, 0, 0));
			}
			else
			{
				if ((num == 3))
				{
					angles = (new UnityEngine.Vector3(0, 0, -90));
				}
				else
				{
					if ((num == 4))
					{
						angles = (new UnityEngine.Vector3(0, 0, 90));
					}
					else
					{
						if ((num == 5))
						{
							angles = (UnityEngine.Vector3.zero);
						}
						else
						{
							angles = (new UnityEngine.Vector3(90, 0, 0));
						}
					}
				}
			}
		}
		die.transform.eulerAngles = (angles);
	}

	public virtual float getAngle(float angle)
	{
		// Rounds to the nearest multiple of 90 with wrap-around, for example 350 → 0, 100 → 90 and
		// 200 → 180. Values below 0 or at least 360 also give 0.
		if ((angle >= 315) || (angle < 45))
		{
			angle = 0;
		}
		else
		{
			if ((angle >= 45) && (angle < 135))
			{
				angle = 90;
			}
			else
			{
				if ((angle >= 135) && (angle < 225))
				{
					angle = 180;
				}
				else
				{
					if ((angle >= 225) && (angle < 315))
					{
						angle = 270;
					}
				}
			}
		}
		return angle;
	}

	public virtual void Main()
	{
	}
}
