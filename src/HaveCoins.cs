/*
 * Opens the coin shop from a button, moving an active character chooser to y -3000 and registering
 * shopExit as the shop's close callback, which puts the chooser back at y 0.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class HaveCoins : MonoBehaviour
{
	public GameObject chooserPanel;

	public virtual void addCoinsButton()
	{
		if (chooserPanel.activeInHierarchy)
		{
			int y = -3000;
			Vector3 localPosition = chooserPanel.transform.localPosition;
			chooserPanel.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
		System.Collections.Hashtable hash = new Hash();
		hash.Add("Go", gameObject);
		hash.Add("Func", "shopExit");
		// The table gives the IAP panel this object and the method name to call back when it
		// closes.
		GameObject.Find("Panel-IAP").SendMessage("showIAP", hash);
	}

	public virtual void shopExit()
	{
		if (chooserPanel.activeInHierarchy)
		{
			int y = 0;
			Vector3 localPosition = chooserPanel.transform.localPosition;
			chooserPanel.transform.localPosition = new Vector3(localPosition.x, y, localPosition.z);
		}
	}
}
