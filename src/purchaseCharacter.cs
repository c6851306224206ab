/*
 * Runs a yes/no pop-up about spending coins on a character for one game. open fills the labels
 * from a hashtable, shows the character model and scales the panel in. A button press sends the
 * answer to the caller's object and method named in that hashtable; the panel then scales out and
 * deactivates requesterGO.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using UnityEngine;

[Serializable] public class purchaseCharacter : MonoBehaviour
{
	/// <summary>
	/// returnGO and returnFunc, stored by open, name where buttonYNPressed sends its answer.
	/// </summary>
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
		int price;
		price = RuntimeServices.UnboxInt32(@params["Price"]);
		priceText.text = string.Empty + price;
		SIS.DBManager.GetFunds("Coins");
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		setCharacter(RuntimeServices.UnboxInt32(@params["id"]));
		string charName;
		charName = (string)RuntimeServices.Coerce(@params["charName"], typeof(string));
		// Builds the localization key; for example, "Red Fox" becomes "CHARNAME_RED_FOX".
		charName = charName.ToUpper();
		charName = "CHARNAME_" + charName.Replace(" ", "_");
		headerText.text = LocalizationManager.GetTermTranslation(charName);
		testCharacter.text = LocalizationManager.GetTermTranslation("USE100COINS")
			 + (" '") + LocalizationManager.GetTermTranslation(charName)
			 + ("' ") + LocalizationManager.GetTermTranslation("FOR_ONE_GAME")
			 + (" ?");
		// Starting at a tenth of full size makes each opening grow out with an overshooting ease
		// over 0.6 seconds.
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Hashtable args;
		args = new Boo.Lang.Hash();
		args.Add("scale", Vector3.one);
		args.Add("time", 0.6f);
		args.Add("islocal", true);
		args.Add("easetype", "easeOutBack");
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete", "animCharacter");
		iTween.ScaleTo(gameObject, args);
	}

	public virtual void setCharacter(int id)
	{
		GameObject charSelectGO;
		GameObject characterGo;
		charSelectGO = null;
		characterGo = null;
		charSelectGO = GameObject.Find("PurchaseCharacter/CharacterWidget/SelectCharacter");
		// Only the first child is removed before the new model is added, and Unity destroys it
		// after the current update.
		if (charSelectGO.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(charSelectGO.transform.GetChild(0).gameObject);
		}
		// id must index characterPrefabs, and the prefab needs an Animator for the cast that
		// follows.
		characterGo = NGUITools.AddChild(charSelectGO, characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(characterGo.transform, LayerMask.NameToLayer("NGUI"));
		((Animator)(characterGo.GetComponent(typeof(Animator)))).runtimeAnimatorController = animalAnimations;
		characterGo.AddComponent(typeof(animationControllerCharChooser));
		characterGo.transform.localPosition = new Vector3(characterGo.transform.localPosition.x, characterGo.transform.localPosition.y, 2);
	}

	public virtual void animCharacter()
	{
	}

	public virtual void buttonYNPressed(GameObject obj)
	{
		AudioController.Play("Button");
		bool result;
		result = false;

		// Any button not named ButtonYes counts as no.
		if (((obj) as UnityEngine.Object).name.Equals((string)("ButtonYes")))
		{
			result = true;
		}
		// The answer is sent only when a caller was given; the panel closes either way.
		if ((returnGO != null) && (returnFunc != string.Empty))
		{
			returnGO.SendMessage(returnFunc, (object)result);
		}
		closeRequester();
	}

	public virtual void closeRequester()
	{
		Hashtable args;
		args = new Boo.Lang.Hash();
		args.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		args.Add("time", 0.3f);
		args.Add("islocal", true);
		args.Add("easetype", "easeInQuad");
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete", "endCloseRequester");
		// After 0.3 seconds of shrinking, endCloseRequester hides the whole requester object.
		iTween.ScaleTo(gameObject, args);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
}
