/*
 * Grants characters from store results and free defaults, and plays a reveal when one is bought.
 * Start marks six starter characters as owned under both a bare id and a bundle-prefixed id.
 * Purchases then arrive through the IAPManager success event subscribed in OnEnable, which records
 * ownership, refreshes the character chooser, lifts and spins the bought model with iTween and,
 * outside a restore, logs an analytics event. restorePurchasesCalled, restoreTimerTrigger and
 * restoreTimer together form a short window after a restore in which analytics events are not
 * sent.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using SIS;
using UnityEngine;
using UnityEngine.Analytics;

[Serializable]
public class CharacterIAPController : MonoBehaviour
{
	public AudioClip winCharacterSound;

	/// <summary>
	/// Model that is lifted and spun after a purchase; iTween later calls tweenCharacterDown on
	/// this object to lower the same model.
	/// </summary>
	private GameObject tweeningCharacter;

	/// <summary>
	/// Public so other code can set it before a restore; the next success callback consumes it to
	/// open the 3-second window, and a failure clears it.
	/// </summary>
	public bool restorePurchasesCalled;

	/// <summary>
	/// Seconds left in the restore window; Update counts it down only while restoreTimerTrigger is
	/// set.
	/// </summary>
	private float restoreTimer;

	private bool restoreTimerTrigger;

	public virtual void Start()
	{
		unlockFreeCharacter("leo");
		unlockFreeCharacter("owl");
		unlockFreeCharacter("gorilla");
		unlockFreeCharacter("rhino");
		unlockFreeCharacter("bunny");
		unlockFreeCharacter("turtle");
		DBManager.Save();
	}

	public virtual void Update()
	{
		if (restoreTimerTrigger)
		{
			// Once the timer goes below zero the window closes and analytics resume, so three
			// seconds after the first restored item later callbacks log again.
			restoreTimer -= Time.deltaTime;
			if (!(restoreTimer >= 0))
			{
				restoreTimerTrigger = false;
			}
		}
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps a disabled controller from receiving
	/// purchase results.
	/// </summary>
	public virtual void OnEnable()
	{
		IAPManager.purchaseFailedEvent += purchaseFailed;
		IAPManager.purchaseSucceededEvent += iapCharacterPurchased;
	}

	public virtual void OnDisable()
	{
		IAPManager.purchaseFailedEvent -= purchaseFailed;
		IAPManager.purchaseSucceededEvent -= iapCharacterPurchased;
	}

	public virtual void purchaseFailed(string action)
	{
		Debug.Log("CharacterIAPController: purchase failed");
		restorePurchasesCalled = false;
	}

	/// <summary>
	/// Ownership is written under both spellings because the store may report either; with
	/// bundleIdentifier a.b, "leo" marks both leo and a.b.leo. Start saves once after all six
	/// calls.
	/// </summary>
	public virtual void unlockFreeCharacter(string productId)
	{
		string text = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
		if (!DBManager.isPurchased(productId))
		{
			DBManager.SetToPurchased(productId);
		}
		if (!DBManager.isPurchased(RuntimeServices.op_Addition(RuntimeServices.op_Addition(text, "."), productId)))
		{
			DBManager.SetToPurchased(RuntimeServices.op_Addition(RuntimeServices.op_Addition(text, "."), productId));
		}
	}

	public virtual void iapCharacterPurchased(string id)
	{
		// The first callback after a restore turns the flag into the timed window, so this
		// callback's analytics event is skipped too.
		if (restorePurchasesCalled)
		{
			restorePurchasesCalled = false;
			restoreTimerTrigger = true;
			restoreTimer = 3f;
		}
		// The unlock-all product grants every character through unlockAll, and the restore marker
		// records nothing.
		if (id == "com.dormeza.ludo3d.unlockall")
		{
			unlockAll();
		}
		else if (id != "restore")
		{
			// Both the full store id and the id with the bundle prefix stripped are marked, each
			// only if IAPManager knows that product.
			if (!RuntimeServices.EqualityOperator(IAPManager.GetIAPObject(id), null))
			{
				DBManager.SetToPurchased(id);
			}
			string text = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
			string productId = id.Replace(RuntimeServices.op_Addition(text, "."), string.Empty);
			if (!RuntimeServices.EqualityOperator(IAPManager.GetIAPObject(productId), null))
			{
				DBManager.SetToPurchased(productId);
			}
			DBManager.Save();
		}
		// The chooser refresh and the reveal only happen while the chooser scroll view exists in
		// the scene.
		GameObject gameObject = GameObject.Find("Panel-CharacterChooser/ScrollView-CMS");
		if (gameObject != null)
		{
			gameObject.SendMessage("updateCharacters");
			if (id != "restore" && id != "com.dormeza.ludo3d.unlockall")
			{
				int num = default(int);
				// The stripped id is compared with lower-cased child names, so a child named Bear
				// matches a purchase of prefix.bear.
				string root = id.Replace(RuntimeServices.op_Addition(((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier, "."), string.Empty);
				gameObject = GameObject.Find("Panel-CharacterChooser/ScrollView-CMS");
				for (num = 0; num < gameObject.transform.childCount; num++)
				{
					// The loop does not stop at a match, so the last matching child wins.
					if (gameObject.transform.GetChild(num).name.ToLower() == root)
					{
						tweeningCharacter = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Panel-CharacterChooser/ScrollView-CMS/", gameObject.transform.GetChild(num).name), "/SelectCharacter"));
					}
				}
				if (tweeningCharacter != null)
				{
					// The animated object is the first child of SelectCharacter; it rises 0.5
					// local units in 0.5 seconds while spinning about y for 0.8 seconds.
					tweeningCharacter = tweeningCharacter.transform.GetChild(0).gameObject;
					NGUITools.PlaySound(winCharacterSound, 1f, 1f);
					GameObject gameObject2 = tweeningCharacter;
					Hash hash = new Hash();
					((System.Collections.Hashtable)hash).Add((object)"y", (object)0.5f);
					((System.Collections.Hashtable)hash).Add((object)"time", (object)0.5f);
					((System.Collections.Hashtable)hash).Add((object)"islocal", (object)true);
					((System.Collections.Hashtable)hash).Add((object)"easetype", (object)"easeOutCubic");
					((System.Collections.Hashtable)hash).Add((object)"oncomplete", (object)"tweenCharacterDown");
					((System.Collections.Hashtable)hash).Add((object)"oncompletetarget", (object)this.gameObject);
					iTween.MoveTo(gameObject2, (System.Collections.Hashtable)hash);
					iTween.RotateBy(tweeningCharacter, new Vector3(0f, 1f, 0f), 0.8f);
				}
			}
		}
		// Analytics use the original store id, and events are dropped while the restore window is
		// open.
		if (!(id == "restore"))
		{
			string text2 = id;
			if (text2 == "com.dormeza.ludo3d.unlockall")
			{
				id = "unlockall";
			}
			if (text2 == "com.dormeza.ludo3d.removeads")
			{
				id = "removeads";
				// Buying the remove-ads product also tells AdController to stop ads straight away.
				GameObject.Find("AdController").SendMessage("disableAds");
			}
			if (!restoreTimerTrigger)
			{
				Analytics.CustomEvent(RuntimeServices.op_Addition("Shop_IAP_Completed= ", text2));
			}
		}
	}

	/// <summary>
	/// Marks the unlock-all id plus fifteen characters under both prefixed and bare ids, then saves
	/// once.
	/// </summary>
	public virtual void unlockAll()
	{
		DBManager.SetToPurchased("com.dormeza.ludo3d.unlockall");
		DBManager.SetToPurchased("com.dormeza.ludo3d.badger");
		DBManager.SetToPurchased("com.dormeza.ludo3d.bear");
		DBManager.SetToPurchased("com.dormeza.ludo3d.beaver");
		DBManager.SetToPurchased("com.dormeza.ludo3d.bull");
		DBManager.SetToPurchased("com.dormeza.ludo3d.chicken");
		DBManager.SetToPurchased("com.dormeza.ludo3d.croc");
		DBManager.SetToPurchased("com.dormeza.ludo3d.fox");
		DBManager.SetToPurchased("com.dormeza.ludo3d.tiger");
		DBManager.SetToPurchased("com.dormeza.ludo3d.kitten");
		DBManager.SetToPurchased("com.dormeza.ludo3d.penguingirl");
		DBManager.SetToPurchased("com.dormeza.ludo3d.penguinboy");
		DBManager.SetToPurchased("com.dormeza.ludo3d.platypus");
		DBManager.SetToPurchased("com.dormeza.ludo3d.polarbear");
		DBManager.SetToPurchased("com.dormeza.ludo3d.puppy");
		DBManager.SetToPurchased("com.dormeza.ludo3d.snowman");
		DBManager.SetToPurchased("badger");
		DBManager.SetToPurchased("bear");
		DBManager.SetToPurchased("beaver");
		DBManager.SetToPurchased("bull");
		DBManager.SetToPurchased("chicken");
		DBManager.SetToPurchased("croc");
		DBManager.SetToPurchased("fox");
		DBManager.SetToPurchased("tiger");
		DBManager.SetToPurchased("kitten");
		DBManager.SetToPurchased("penguingirl");
		DBManager.SetToPurchased("penguinboy");
		DBManager.SetToPurchased("platypus");
		DBManager.SetToPurchased("polarbear");
		DBManager.SetToPurchased("puppy");
		DBManager.SetToPurchased("snowman");
		DBManager.Save();
	}

	/// <summary>
	/// Completion callback of the lift: lowers the same model back to local y 0, then asks this
	/// object to run showButtonsAfterCarouselDone.
	/// </summary>
	public virtual void tweenCharacterDown()
	{
		System.Collections.Hashtable args = new Hash();
		args.Add("y", 0f);
		args.Add("time", 0.5f);
		args.Add("islocal", true);
		args.Add("easetype", "easeInCubic");
		args.Add("oncomplete", "showButtonsAfterCarouselDone");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(tweeningCharacter, args);
	}

	/// <summary>
	/// Starts the store purchase and shows a localized contacting-store message at the bottom; the
	/// result comes back later through the purchase events.
	/// </summary>
	public virtual void buyCharacter(string iapId)
	{
		IAPManager.PurchaseProduct(iapId);
		System.Collections.Hashtable value = new Hash();
		((System.Collections.Hashtable)value).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		((System.Collections.Hashtable)value).Add((object)"Placement", (object)"Bottom");
		System.Collections.Hashtable hash = (System.Collections.Hashtable)value;
		GameObject.Find("Panel-QuickMessage").SendMessage("open", hash);
	}
}
