/*
 * Drives a purchase requester for one character or for a bundle that unlocks all characters. open
 * takes a Hashtable with "charName", "callFrom", "Go" and "Func" keys, builds the localized
 * header, works out the store product id, fills both price labels, spawns an animated preview and
 * scales the panel in. The purchase buttons hand the product id to IAPManager, whose static events
 * this component listens to only while enabled. A matching success sends true to the caller's
 * callback and exit sends false; both then scale the panel out and deactivate it.
 */
using UnityEngine.Purchasing;
using I2.Loc;
using SIS;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using System;

[System.Serializable]
public class BuyAllCharacters : MonoBehaviour
{
	/// <summary>
	/// Callback target and method name stored by open; if either is unset, no result is sent back.
	/// </summary>
	private GameObject returnGO = null;
	private string returnFunc = string.Empty;
	
	public GameObject requesterGO;
	public UILabel headerText;
	public UILabel priceText;
	public UILabel priceUnlockAll;
	public CharacterList characterList;
	public RuntimeAnimatorController animalAnimations;
	/// <summary>
	/// Set in open from the GameFunctions bundleIdentifier plus the lowercased character name with
	/// spaces removed, e.g. "x" and "Big Cat" give "x.bigcat".
	/// </summary>
	private string iapIdentifier = string.Empty;
	public GameObject chooserPanel;
	private string unlockAllBundleId = "com.dormeza.ludo3d.unlockall";
	
	/// <summary>
	/// Pairing this with OnDisable stops the static events from reaching an inactive requester and
	/// prevents duplicate handlers on repeated enabling.
	/// </summary>
	public virtual void OnEnable()
	{
		IAPManager.purchaseFailedEvent += purchaseFailed;
		IAPManager.purchaseSucceededEvent += purchaseSuccessfull;
	}
	
	public virtual void OnDisable()
	{
		IAPManager.purchaseFailedEvent -= purchaseFailed;
		IAPManager.purchaseSucceededEvent -= purchaseSuccessfull;
	}
	
	public virtual void open(Hashtable @params)
	{
		requesterGO.SetActive(true);
		string charName = (string) @params["charName"];
		string displayName = (string) @params["charName"];
		displayName = displayName.ToUpper();
		// "Big Cat" becomes the term "CHARNAME_BIG_CAT".
		displayName = "CHARNAME_" + displayName.Replace(" ", "_");
		displayName = LocalizationManager.GetTermTranslation(displayName);
		if (Equals(@params["callFrom"], "ResultScreen")) {
			headerText.text = LocalizationManager.GetTermTranslation("PURCHASE_CONTINUE_USING") + " '" + displayName + "'";
		} else {
			headerText.text = LocalizationManager.GetTermTranslation("USE") + " '" + displayName + "'";
		}
		string charNameLo = (string) @params["charName"];
		charNameLo = charNameLo.ToLower();
		charNameLo = charNameLo.Replace(" ", string.Empty);
		string idtm = ((GameFunctions) GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
		iapIdentifier = idtm + "." + charNameLo;
		// "1" is shown when the store catalog has no product with this id.
		string price = "1";
		Product iapProduct = IAPManager.controller.products.WithID(iapIdentifier);
		if (!(iapProduct == null))
		{
			price = iapProduct.metadata.localizedPriceString;
		}
		priceText.text = price;
		// The else branch resets price so the single-character price is not reused for the bundle
		// label.
		iapProduct = IAPManager.controller.products.WithID(unlockAllBundleId);
		if (!(iapProduct == null))
		{
			price = iapProduct.metadata.localizedPriceString;
		}
		else
		{
			price = "1";
		}
		priceUnlockAll.text = price;
		returnGO = (GameObject) @params["Go"];
		returnFunc = (string) @params["Func"];
		// A name missing from the list falls back to id 0.
		setCharacter(characterNameToId(charName));
		// Starts at a tenth of full size and tweens to 1; animCharacter, called on completion,
		// does nothing.
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.6f,
				"islocal", true,
				"easetype", "easeOutBack",
				"oncompletetarget", gameObject,
				"oncomplete", "animCharacter"
			));
	}
	
	public virtual void setCharacter(int id)
	{
		GameObject selChar = null;
		GameObject preview = null;
		// Only the first existing child is destroyed, so exactly one earlier preview is replaced.
		selChar = GameObject.Find("BuyAllCharacters/CharacterWidget/SelectCharacter");
		if (selChar.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(selChar.transform.GetChild(0).gameObject);
		}
		preview = NGUITools.AddChild(selChar, characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(preview.transform, LayerMask.NameToLayer("NGUI"));
		((Animator) preview.GetComponent(typeof(Animator))).runtimeAnimatorController = animalAnimations;
		preview.AddComponent(typeof(animationControllerCharChooser));
		Vector3 tempPos = preview.transform.localPosition;
		tempPos.z = 2;
		preview.transform.localPosition = tempPos;
	}
	
	public virtual int characterNameToId(string findName)
	{
		int returnValue;
		int counter = 0;
		returnValue = 0;
		// Loops over the prefab count, so characterNames needs at least as many entries; on
		// duplicate names the last match wins.
		for (counter = 0; counter < characterList.characterPrefabs.Length; counter++)
		{
			if (findName == characterList.characterNames[counter])
			{
				returnValue = counter;
			}
		}
		return returnValue;
	}
	
	public virtual void animCharacter()
	{
		
	}
	
	public virtual void buttonPurchase()
	{
		// The outcome arrives later through the IAPManager events; the quick message only reports
		// that the store is being contacted.
		IAPManager.PurchaseProduct(iapIdentifier);
		Hashtable @params = new Hashtable {{"Info", LocalizationManager.GetTermTranslation("CONTACTING_STORE")}, {"Placement", "Bottom"}};
		GameObject.Find("Panel-QuickMessage").SendMessage("open", @params);
	}
	
	public virtual void buttonPurchaseAll()
	{
		IAPManager.PurchaseProduct(unlockAllBundleId);
		Hashtable @params = new Hashtable {{"Info", LocalizationManager.GetTermTranslation("CONTACTING_STORE")}, {"Placement", "Bottom"}};
		GameObject.Find("Panel-QuickMessage").SendMessage("open", @params);
	}
	
	public virtual void exitButton()
	{
		if (returnGO != null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, false);
		}
		closeRequester();
	}
	
	public virtual void closeRequester()
	{
		iTween.ScaleTo(gameObject, new Hashtable{{"scale", new Vector3(0.1f, 0.1f, 0.1f)}, {"time", 0.3f}, {"islocal", true}, {"easetype", "easeInQuad"}, {"oncompletetarget", gameObject}, {"oncomplete", "endCloseRequester"}});
	}
	
	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
	
	public virtual void showCharChooser()
	{
		// Undoes the -3000 offset set in purchaseFailed; the error requester calls this back
		// through its Go/Func keys.
		if (chooserPanel.activeInHierarchy)
		{
			int y = 0;
			Vector3 temp = chooserPanel.transform.localPosition;
			temp.y = y;
			chooserPanel.transform.localPosition = temp;
		}
	}
	
	public virtual void purchaseFailed(string action)
	{
		Debug.Log("PURCHASE FAILED: " + action);
		// A user cancellation shows no error, and the requester stays open.
		if (action != "UserCancelled")
		{
			if (chooserPanel.activeInHierarchy)
			{
				int tempX = -3000;
				Vector3 temp = chooserPanel.transform.localPosition;
				temp.y = tempX;
				chooserPanel.transform.localPosition = temp;
			}
			Hashtable @params = new Hashtable{{"Info", LocalizationManager.GetTermTranslation("IAP_ERROR") + ": " + action}, {"Go", gameObject}, {"Func", "showCharChooser"}};
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", @params);
		}
	}
	
	public virtual void purchaseSuccessfull(string action)
	{
		// The events fire for any product, so only this requester's two ids are handled.
		if (action == iapIdentifier || action == unlockAllBundleId)
		{
			Debug.Log("PURCHASE SUCCESSFULL: " + action);
			if (returnGO != null && returnFunc != string.Empty)
			{
				returnGO.SendMessage(returnFunc, true);
			}
			closeRequester();
		}
	}
	
	public virtual void Main()
	{
	}
}
