/*
 * Changes the stored coin balance and shows it. addCoins and useCoins adjust the Coins funds
 * through SIS.DBManager, save, and refresh every active label in coinLabels. resultAddCoins,
 * resultAddCoins2 and resultAddCoins3 form a chain driven by iTween completion callbacks. The
 * panel slides up, the reward is credited and shown for two seconds, and the panel slides back
 * down and is hidden. LudoGame is then sent showResults3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class coinHandler : MonoBehaviour
{
	public UnityEngine.GameObject panelAddCoins;

	public UnityEngine.GameObject coinLabel;

	public UnityEngine.GameObject[] coinLabels;

	public UILabel youWon;

	public virtual void addCoins(int amount)
	{
		// The balance is read before the change, so the labels below get the old value. For
		// example, 200 coins plus an amount of 50 saves 250, but "200" is written into each label
		// before UpdateValue is sent.
		var coinsBefore = SIS.DBManager.GetFunds("Coins");
		SIS.DBManager.IncreaseFunds("Coins", amount);
		SIS.DBManager.Save();
		UnityEngine.GameObject.Find("EffectController").SendMessage("playEffect", (object)0);
		{
			int i = default(int);
			for (i = 0; (i < ((Array)(coinLabels)).Length); i++)
			{
				UnityEngine.GameObject currentCoinLabel;
				currentCoinLabel = coinLabels[i];
				// Labels that are inactive in the hierarchy are left untouched.
				if (!(currentCoinLabel.activeInHierarchy)) {
					continue;
				}
				((UILabel)(((UILabel)(currentCoinLabel.GetComponent(typeof(UILabel)))))).text = ((string)(((string)(string.Empty)) + coinsBefore));
				currentCoinLabel.SendMessage("UpdateValue", string.Empty);
			}
		}
	}

	public virtual void useCoins(int amount)
	{
		var coinsBefore = SIS.DBManager.GetFunds("Coins");
		// Spending goes through IncreaseFunds with the amount negated, and unlike addCoins it
		// plays no effect.
		SIS.DBManager.IncreaseFunds("Coins", -amount);
		SIS.DBManager.Save();
		{
			int i = default(int);
			for (i = 0; (i < ((Array)(coinLabels)).Length); i++)
			{
				UnityEngine.GameObject currentCoinLabel;
				currentCoinLabel = coinLabels[i];
				if (!(currentCoinLabel.activeInHierarchy)) {
					continue;
				}
				((UILabel)(((UILabel)(currentCoinLabel.GetComponent(typeof(UILabel)))))).text = ((string)(((string)(string.Empty)) + coinsBefore));
				currentCoinLabel.SendMessage("UpdateValue", string.Empty);
			}
		}
	}

	/// <summary>
	/// The label is filled with the old balance; resultAddCoins2 credits the reward once through
	/// addCoins.
	/// </summary>
	public virtual void resultAddCoins(int amount)
	{
		panelAddCoins.SetActive(true);
		// The panel starts at local y -32 and iTween lifts it to 60 in 0.3 s. resultAddCoins2
		// receives amount through oncompleteparams.
		var moveToY = -32;
		var _pos = panelAddCoins.transform.localPosition;
		_pos.y = moveToY;
		panelAddCoins.transform.localPosition = _pos;
		((UILabel)coinLabel.GetComponent(typeof(UILabel))).text = string.Empty + SIS.DBManager.GetFunds("Coins");
		youWon.text = I2.Loc.LocalizationManager.GetTermTranslation("YOUWON") + " " + amount + " " + I2.Loc.LocalizationManager.GetTermTranslation("COINS");
		iTween.MoveTo(panelAddCoins, (new Boo.Lang.Hash { { "y", (60) }, { "time", (0.3f) }, { "islocal", (true) }, { "easetype", ("easeOutCubic") }, { "oncomplete", ("resultAddCoins2") }, { "oncompletetarget", (gameObject) }, { "oncompleteparams", (amount) } }));
	}

	public virtual IEnumerator resultAddCoins2(int amount)
	{
		UnityEngine.GameObject.Find("EffectController").SendMessage("playEffect", (object)0);
		addCoins((int)(amount));
		yield return (new UnityEngine.WaitForSeconds((float)(2f)));
		//wait 2sec
		
		iTween.MoveTo(panelAddCoins, (new Boo.Lang.Hash { { "y", (-32) }, { "time", (0.3f) }, { "islocal", (true) }, { "easetype", ("easeInCubic") }, { "oncomplete", ("resultAddCoins3") }, { "oncompletetarget", (gameObject) } }));
	}

	public virtual void resultAddCoins3()
	{
		panelAddCoins.SetActive(false);
		UnityEngine.GameObject.Find("LudoGame").SendMessage("showResults3");
	}

	public virtual void Main()
	{
	}
}
