/*
 * Offers a character the player does not own, either as a store purchase or for one game paid with
 * 100 coins or earned by watching a rewarded video. open must run first: it stores the caller's
 * GameObject and method name, builds the product id from the character name, fills the labels and
 * chooses which alternative section to show. Every outcome reports true or false to that caller
 * through SendMessage. closeRequester then shrinks the dialog, and endCloseRequester deactivates
 * requesterGO. Store events are subscribed only while the component is enabled.
 */
using UnityEngine.Purchasing;
using I2.Loc;
using SIS;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using System;

/// <summary>
/// Dialog that offers to buy a character, or to use it for one game by paying 100 coins or watching
/// a rewarded video.
/// </summary>
[System.Serializable]
public class BuyOrTryAgain : MonoBehaviour
{
	/// <summary>
	/// Caller and method that receive the bool result. open sets them, and each exit path checks
	/// them before sending.
	/// </summary>
	private GameObject returnGO = null;
	private string returnFunc = string.Empty;
	
	public GameObject requesterGO;
	public UILabel headerText;
	public UILabel priceText;
	public UILabel use100coins;
	public UILabel lookVideo;
	public CharacterList characterList;
	public RuntimeAnimatorController animalAnimations;
	public GameObject coinSection;
	public GameObject videoSection;
	/// <summary>
	/// Stays empty until open builds it, so buttonPurchase is only meaningful after open.
	/// </summary>
	private string iapIdentifier = string.Empty;
	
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
	
	/// <summary>
	/// Expects "charName", "Go" and "Func" in params, and a missing "charName" throws at ToUpper.
	/// The header always uses the continue-using wording.
	/// </summary>
	public virtual void open(Hashtable @params)
	{
		requesterGO.SetActive(true);
		string charName = (string) @params["charName"];
		string stTemp = (string) @params["charName"];
		stTemp = stTemp.ToUpper();
		// Spaces become underscores in the term key, so "Red Fox" gives "CHARNAME_RED_FOX".
		stTemp = "CHARNAME_" + stTemp.Replace(" ", "_");
		stTemp = LocalizationManager.GetTermTranslation(stTemp);
		headerText.text = LocalizationManager.GetTermTranslation("PURCHASE_CONTINUE_USING") + " '" + stTemp + "'";
		string charNameLo = (string) @params["charName"];
		charNameLo = charNameLo.ToLower();
		// "Red Fox" becomes "redfox", so iapIdentifier is bundleIdentifier followed by ".redfox".
		charNameLo = charNameLo.Replace(" ", string.Empty);
		string idtm = ((GameFunctions) GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
		iapIdentifier = idtm + "." + charNameLo;
		// "1" is shown as the price when the store returns no product for this id.
		string pName = "1";
		Product iapProduct = IAPManager.controller.products.WithID(iapIdentifier);
		if (!(iapProduct == null))
		{
			pName = iapProduct.metadata.localizedPriceString;
		}
		priceText.text = pName;
		returnGO = (GameObject) @params["Go"];
		returnFunc = (string) @params["Func"];
		// A name not found in characterNames shows the prefab at index 0.
		setCharacter(characterNameToId(charName));
		// Only one alternative is shown: coins when the player has at least 100, otherwise the
		// video.
		if (DBManager.GetFunds("Coins") >= 100)
		{
			coinSection.SetActive(true);
			videoSection.SetActive(false);
			use100coins.text = LocalizationManager.GetTermTranslation("USE100COINS") + " '" + stTemp + "' " + LocalizationManager.GetTermTranslation("FOR_ONE_GAME") + " ?";
		}
		else
		{
			coinSection.SetActive(false);
			videoSection.SetActive(true);
			lookVideo.text = LocalizationManager.GetTermTranslation("VIDEO_LOOKAT") + " '" + stTemp + "' " + LocalizationManager.GetTermTranslation("FOR_ONE_GAME") + " ?";
		}
		// No oncomplete callback here, unlike the other dialogs.
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.6f,
				"islocal", true,
				"easetype", "easeOutBack"
			));
	}
	
	/// <summary>
	/// Swaps the preview model under SelectCharacter and gives it the shared animator controller
	/// and the chooser animation component.
	/// </summary>
	public virtual void setCharacter(int id)
	{
		GameObject selChar = null;
		GameObject preview = null;
		// Find only locates active objects, and open activates requesterGO before calling this.
		selChar = GameObject.Find("BuyOrTryAgain/CharacterWidget/SelectCharacter");
		if (selChar.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(selChar.transform.GetChild(0).gameObject);
		}
		preview = NGUITools.AddChild(selChar, characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(preview.transform, LayerMask.NameToLayer("NGUI"));
		((Animator) preview.GetComponent(typeof(Animator))).runtimeAnimatorController = animalAnimations;
		preview.AddComponent(typeof(animationControllerCharChooser));
		Vector3 tempPos = preview.transform.localPosition;
		// z = 2 places the model in depth relative to the widget.
		tempPos.z = 2;
		preview.transform.localPosition = tempPos;
	}
	
	/// <summary>
	/// Scans every prefab index, so the last matching name wins and no match returns 0.
	/// characterNames must be at least as long as characterPrefabs.
	/// </summary>
	public virtual int characterNameToId(string findName)
	{
		int returnValue;
		int counter = 0;
		returnValue = 0;
		for (counter = 0; counter < characterList.characterPrefabs.Length; counter++)
		{
			if (findName == characterList.characterNames[counter])
			{
				returnValue = counter;
			}
		}
		return returnValue;
	}
	
	public virtual void buttonPurchase()
	{
		IAPManager.PurchaseProduct(iapIdentifier);
		Hashtable @params = new Hashtable {{"Info", LocalizationManager.GetTermTranslation("CONTACTING_STORE")}, {"Placement", "Bottom"}};
		GameObject.Find("Panel-QuickMessage").SendMessage("open", @params);
	}
	
	/// <summary>
	/// Reports success without waiting for the coin deduction to be confirmed.
	/// </summary>
	public virtual void buttonUse100Coins()
	{
		// Deducts the coins through CoinHandler's useCoins. The only balance check is the one open
		// made when it chose to show the coin section.
		GameObject.Find("CoinHandler").SendMessage("useCoins", 100);
		if (returnGO != null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, true);
		}
		closeRequester();
	}
	
	/// <summary>
	/// The ads controller calls resultsFromVideoRewards(bool) back on this object.
	/// </summary>
	public virtual void buttonLookvideo()
	{
		// The ads controller is given this object and a method name so it can report the outcome
		// back.
		Hashtable @params = new Hashtable {{"Go", gameObject}, {"Func", "resultsFromVideoRewards"}};
		GameObject.Find("GleyAdsController").SendMessage("showRewardedVideoJS", @params);
	}
	
	/// <summary>
	/// True counts as success, just like a purchase. False keeps the dialog available for another
	/// choice.
	/// </summary>
	public virtual void resultsFromVideoRewards(bool success)
	{
		if (success)
		{
			if (returnGO != null && returnFunc != string.Empty)
			{
				returnGO.SendMessage(returnFunc, true);
			}
			closeRequester();
		}
		else
		{
			// Hidden directly, without the close animation, so the info dialog can show.
			// enableRequester brings it back after OK.
			requesterGO.SetActive(false);
			Hashtable @params = new Hashtable {{"Info", LocalizationManager.GetTermTranslation("VIDEO_REWARD_FAILED")}, {"Go", gameObject}, {"Func", "enableRequester"}, {"Width", 600}, {"Height", 400}};
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", @params);
		}
	}
	
	/// <summary>
	/// Callback from the info dialog after a failed video. The dialog is reactivated without
	/// replaying the grow animation, so it keeps its full scale.
	/// </summary>
	public virtual void enableRequester()
	{
		requesterGO.SetActive(true);
	}
	
	/// <summary>
	/// Sends false, meaning nothing was bought or used, before closing.
	/// </summary>
	public virtual void exitButton()
	{
		if (returnGO != null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, false);
		}
		closeRequester();
	}
	
	/// <summary>
	/// Shrinks over 0.3 s, and endCloseRequester deactivates the dialog once the shrink ends.
	/// Callers therefore get their result before the dialog disappears.
	/// </summary>
	public virtual void closeRequester()
	{
		iTween.ScaleTo(gameObject, new Hashtable{{"scale", new Vector3(0.1f, 0.1f, 0.1f)}, {"time", 0.3f}, {"islocal", true}, {"easetype", "easeInQuad"}, {"oncompletetarget", gameObject}, {"oncomplete", "endCloseRequester"}});
	}
	
	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
	
	public virtual void purchaseFailed(string action)
	{
		Debug.Log("PURCHASE FAILED: " + action);
		// A user cancel shows no error and leaves the dialog open.
		if (action != "UserCancelled")
		{
			// No "Go" or "Func" is passed, so dismissing the error calls nothing back here.
			Hashtable @params = new Hashtable{{"Info", LocalizationManager.GetTermTranslation("IAP_ERROR") + ": " + action}};
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", @params);
		}
	}
	
	/// <summary>
	/// Unlike BuyAllCharacters, this does not check the product id, so any successful purchase
	/// closes this dialog as a success.
	/// </summary>
	public virtual void purchaseSuccessfull(string action)
	{
		Debug.Log("PURCHASE SUCCESSFULL: " + action);
		if (returnGO != null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, true);
		}
		closeRequester();
	}
	
	public virtual void Main()
	{
	}
}
