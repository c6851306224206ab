/*
 * Sells premium boards as one fixed store product. open must be called first: it shows the dialog,
 * fills in the price and stores the caller. That caller gets true through SendMessage after a
 * purchase, or false on exit. Purchase results arrive later through the store events, which are
 * subscribed only while the component is enabled. Closing shrinks the dialog, and requesterGO is
 * deactivated when the shrink ends.
 */
using UnityEngine.Purchasing;
using I2.Loc;
using SIS;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using System;

/// <summary>
/// Dialog that sells premium boards as one fixed product.
/// </summary>
[System.Serializable]
public class BuyPremiumBoards : MonoBehaviour
{
	/// <summary>
	/// Caller and method that receive the bool result; both are set by open.
	/// </summary>
	private GameObject returnGO = null;
	private string returnFunc = string.Empty;
	
	public GameObject requesterGO;
	public UILabel priceText;
	private string iapIdentifier = "com.dormeza.ludo3d.unlockpremiumboards";
	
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
	/// Params must contain "Go" and "Func"; no character is involved.
	/// </summary>
	public virtual void open(Hashtable @params)
	{
		requesterGO.SetActive(true);
		// "1" is shown as the price when the store has no product for this id.
		string price = "1";
		Product iapProduct = IAPManager.controller.products.WithID(iapIdentifier);
		if (!(iapProduct == null))
		{
			price = iapProduct.metadata.localizedPriceString;
		}
		priceText.text = price;
		returnGO = (GameObject) @params["Go"];
		returnFunc = (string) @params["Func"];
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		// The oncomplete names animCharacter, which is not defined in this class.
		iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.6f,
				"islocal", true,
				"easetype", "easeOutBack",
				"oncompletetarget", gameObject,
				"oncomplete", "animCharacter"
			));
	}
	
	public virtual void buttonPurchase()
	{
		// Only the contacting-store notice appears now. The outcome comes later through
		// purchaseFailed or purchaseSuccessfull.
		IAPManager.PurchaseProduct(iapIdentifier);
		Hashtable @params = new Hashtable {{"Info", LocalizationManager.GetTermTranslation("CONTACTING_STORE")}, {"Placement", "Bottom"}};
		GameObject.Find("Panel-QuickMessage").SendMessage("open", @params);
	}
	
	public virtual void exitButton()
	{
		// Sends false, meaning nothing was bought, before closing.
		if (returnGO != null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, false);
		}
		closeRequester();
	}
	
	public virtual void closeRequester()
	{
		// Shrinks over 0.3 s, and endCloseRequester then deactivates requesterGO.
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
			// No callback is passed, so the dialog stays open behind the error message.
			Hashtable @params = new Hashtable{{"Info", LocalizationManager.GetTermTranslation("IAP_ERROR") + ": " + action}};
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", @params);
		}
	}
	
	public virtual void purchaseSuccessfull(string action)
	{
		// Other products' success events are ignored, so only the premium-board purchase shows the
		// unlocked notice and closes the dialog.
		if (action == iapIdentifier)
		{
			Debug.Log("PURCHASE SUCCESSFULL: " + action);
			Hashtable @params = new Hashtable {{"Info", LocalizationManager.GetTermTranslation("BOARD_PREMIUM_UNLOCKED")}, {"Placement", "Top"}};
			GameObject.Find("Panel-QuickMessage").SendMessage("open", @params);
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
