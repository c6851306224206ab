using System;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using UnityEngine;

[Serializable] public class purchaseCharacter : MonoBehaviour
{
	private GameObject
		returnGO;

	private string
		returnFunc;

	public GameObject
		requesterGO;

	public UILabel
		headerText;

	public UILabel
		priceText;

	public UILabel
		testCharacter;

	public CharacterList
		characterList;

	public RuntimeAnimatorController
		animalAnimations;

	public purchaseCharacter()
	{
		returnFunc = string.Empty;
	}

	public virtual void open(Hashtable @params)
	{
		int charId;
		// Despite the name, this holds the price shown in the label.
		charId = RuntimeServices.UnboxInt32(@params["Price"]);
		priceText.text = string.Empty + charId;
		SIS.DBManager.GetFunds("Coins");
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		// The id must be a valid index into characterList.characterPrefabs.
		setCharacter(RuntimeServices.UnboxInt32(@params["id"]));
		string charName;
		charName = (string)RuntimeServices.Coerce(@params["charName"], typeof(string));
		charName = charName.ToUpper();
		// Builds the localisation key, e.g. "Big cat" becomes "CHARNAME_BIG_CAT".
		charName = "CHARNAME_" + charName.Replace(" ", "_");
		headerText.text = LocalizationManager.GetTermTranslation(charName);
		testCharacter.text = LocalizationManager.GetTermTranslation("USE100COINS")
			 + (" '") + LocalizationManager.GetTermTranslation(charName)
			 + ("' ") + LocalizationManager.GetTermTranslation("FOR_ONE_GAME")
			 + (" ?");
		// Starts at a tenth of full size so the ScaleTo to one gives a pop-in, with easeOutBack
		// overshooting slightly.
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Hashtable hash;
		Hashtable tempObject_7786;
		tempObject_7786 = (Hashtable)new Boo.Lang.Hash();
		tempObject_7786.Add("scale", Vector3.one);
		tempObject_7786.Add("time", 0.6f);
		tempObject_7786.Add("islocal", (bool)true);
		tempObject_7786.Add("easetype", (string)"easeOutBack");
		tempObject_7786.Add("oncompletetarget", (GameObject)gameObject);
		tempObject_7786.Add("oncomplete", (string)"animCharacter");
		hash = tempObject_7786;
		iTween.ScaleTo(gameObject, (Hashtable)hash);
	}

	public virtual void setCharacter(int id)
	{
		GameObject charSelectGO;
		GameObject charactertGo;
		charSelectGO = null;
		charactertGo = null;
		charSelectGO = GameObject.Find("PurchaseCharacter/CharacterWidget/SelectCharacter");
		if (charSelectGO.transform.childCount > 0)
		{
			// Only the first child is removed, so the widget is expected to hold at most one
			// character at a time.
			UnityEngine.Object.Destroy(charSelectGO.transform.GetChild(0).gameObject);
		}
		charactertGo = NGUITools.AddChild(charSelectGO, characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(charactertGo.transform, LayerMask.NameToLayer("NGUI"));
		((Animator)(charactertGo.GetComponent(typeof(Animator)))).runtimeAnimatorController = animalAnimations;
		charactertGo.AddComponent(typeof(animationControllerCharChooser));
		// z = 2 places the character model at a fixed depth inside the widget.
		charactertGo.transform.localPosition = new Vector3(charactertGo.transform.localPosition.x, charactertGo.transform.localPosition.y, (float)2);
	}

	public virtual void animCharacter()
	{
	}

	/// <summary>
	/// Only a button named "ButtonYes" counts as yes; any other sender reports false.
	/// </summary>
	public virtual void buttonYNPressed(GameObject obj)
	{
		AudioController.Play("Button");
		bool result;
		result = false;

		if (((obj) as UnityEngine.Object).name.Equals((string)("ButtonYes")))
		{
			result = true;
		}
		// The caller is optional; without "Go" and "Func" the popup just closes.
		if ((returnGO != null) && (returnFunc != string.Empty))
		{
			returnGO.SendMessage(returnFunc, (object)result);
		}
		closeRequester();
	}

	public virtual void closeRequester()
	{
		Hashtable hash2;
		Hashtable tempObject_8438;
		tempObject_8438 = (Hashtable)new Boo.Lang.Hash();
		tempObject_8438.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		tempObject_8438.Add("time", 0.3f);
		tempObject_8438.Add("islocal", (bool)true);
		tempObject_8438.Add("easetype", (string)"easeInQuad");
		tempObject_8438.Add("oncompletetarget", (GameObject)gameObject);
		// The panel is deactivated only after the shrink finishes, so it stays visible during the
		// animation.
		tempObject_8438.Add("oncomplete", (string)"endCloseRequester");
		hash2 = tempObject_8438;
		iTween.ScaleTo(gameObject, (Hashtable)hash2);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
}
