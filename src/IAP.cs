/*
 * Runs a slide-in store panel that other objects open by sending showIAP a table holding a Go
 * object and a Func method name; closeIAP sends that method name back to Go. The panel lives on
 * offset, which eases in from y -500 to 0 and drops to y -3000 on close. When the full store
 * layout is present, opening also resets the scroll position, refreshes free offers and
 * relocalizes three item titles.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class IAP : MonoBehaviour
{
	private GameObject returnGO;

	private string returnFunc;

	public GameObject offset;

	public UIScrollBar scrollBar;

	public GameObject freeOffersGO;

	public IAP()
	{
		// An empty returnFunc means no pending callback, which closeIAP checks before sending.
		returnFunc = string.Empty;
	}

	public virtual void Start()
	{
		offset.SetActive(true);
	}

	public virtual void showIAP(System.Collections.Hashtable _params)
	{
		GameObject found = null;
		// Values that are not already the expected type are converted with the Boo runtime before
		// the cast.
		object value = _params["Go"];
		if (!(value is GameObject))
		{
			value = RuntimeServices.Coerce(value, typeof(GameObject));
		}
		returnGO = (GameObject)value;
		object value2 = _params["Func"];
		if (!(value2 is string))
		{
			value2 = RuntimeServices.Coerce(value2, typeof(string));
		}
		returnFunc = (string)value2;
		int y = -500;
		Vector3 localPosition = offset.transform.localPosition;
		offset.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		GameObject go = offset;
		System.Collections.Hashtable args = new Hash();
		args.Add("y", 0);
		args.Add("time", 0.3f);
		args.Add("islocal", true);
		args.Add("easetype", "easeOutQuad");
		iTween.MoveTo(go, args);
		if (GameObject.Find("IAP-Full") != null)
		{
			// Scrolls the full store near its start each time it opens.
			scrollBar.value = 0.002f;
			freeOffersGO.SendMessage("UpdateAvailableButtons");
			found = GameObject.Find("IAPItem 000/Title");
			if (found != null)
			{
				((UILabel)found.GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("COINS0");
			}
			found = GameObject.Find("IAPItem 001/Title");
			if (found != null)
			{
				((UILabel)found.GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("COINSBAG");
			}
			found = GameObject.Find("IAPItem 002/Title");
			if (found != null)
			{
				((UILabel)found.GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("COINSCHEST");
			}
		}
		found = GameObject.Find("FreeOffersOnly");
		if (found != null)
		{
			found.SendMessage("UpdateAvailableButtons");
		}
	}

	public virtual void closeIAP()
	{
		AudioController.Play("Button");
		int y = -3000;
		Vector3 localPosition = offset.transform.localPosition;
		offset.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		// The callback is sent at most once per open, because returnFunc is cleared afterwards.
		if (returnGO != null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc);
		}
		returnFunc = string.Empty;
	}

	/// <summary>
	/// Shows the contacting-store message and closes the panel, which also triggers the registered
	/// return callback.
	/// </summary>
	public virtual void buyAndClose(string buttonName)
	{
		System.Collections.Hashtable value = new Hash();
		((System.Collections.Hashtable)value).Add((object)"Info", (object)I2.Loc.LocalizationManager.GetTermTranslation("CONTACTING_STORE"));
		((System.Collections.Hashtable)value).Add((object)"Placement", (object)"Bottom");
		System.Collections.Hashtable hash = (System.Collections.Hashtable)value;
		GameObject.Find("Panel-QuickMessage").SendMessage("open", hash);
		closeIAP();
	}
}
