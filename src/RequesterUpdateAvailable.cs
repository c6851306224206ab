/*
 * Shows an update notice over a dark backdrop. It is either an optional or mandatory update prompt
 * built from localized terms, or a plain message with an OK button. updateAvailable picks the text
 * and buttons from the lowercased type. Both entry points share tweenRequester to show the
 * backdrop and grow the dialog in. Yes opens the store page for the androidID held by the
 * GameFunctions object. Closing shrinks the dialog, then hides it and the backdrop when the
 * animation ends.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RequesterUpdateAvailable : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject requesterGO;
	public UILabel headerText;
	public UILabel infoText;
	public UnityEngine.GameObject blackBG;
	public UnityEngine.GameObject yesNoButtons;
	public UnityEngine.GameObject okButton;
	public string updateType;
	public RequesterUpdateAvailable()
	{
		updateType = string.Empty;
	}

	public virtual void Start()
	{
	}

	public virtual void updateAvailable(string type)
	{
		requesterGO.SetActive(true);
		// Lowercased so "Mandatory" and "mandatory" are treated alike; any other value is treated
		// as optional.
		updateType = type.ToLower();
		string header = I2.Loc.LocalizationManager.GetTermTranslation("UPDATE_NEW");
		header = header.ToUpper();
		// The uppercased header is wrapped in exclamation marks on both sides.
		headerText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("! ", header), " !");
		if (!(updateType == "mandatory"))
		{
			// Optional updates join two terms with a blank line and offer Yes and No.
			object info = RuntimeServices.op_Addition(RuntimeServices.op_Addition(I2.Loc.LocalizationManager.GetTermTranslation("UPDATE_AVAILABLE"), "\n\n"), I2.Loc.LocalizationManager.GetTermTranslation("UPDATE_NOW"));
			infoText.text = (string)(info is string ? info : RuntimeServices.Coerce(info, typeof(string)));
			yesNoButtons.SetActive(true);
			okButton.SetActive(false);
		}
		else
		{
			infoText.text = I2.Loc.LocalizationManager.GetTermTranslation("UPDATE_MANDATORY");
			yesNoButtons.SetActive(false);
			// Mandatory updates offer only the OK button and no way to decline.
			okButton.SetActive(true);
		}
		tweenRequester();
	}

	public virtual void open(Hashtable @params)
	{
		// Header text and updateType are left as they were; only Info, size and buttons change.
		if (@params["Info"] != null)
		{
			infoText.text = (string)(@params["Info"] is string ? @params["Info"] : RuntimeServices.Coerce(@params["Info"], typeof(string)));
		}
		UnityEngine.GameObject background = UnityEngine.GameObject.Find("RequesterUpdateAvailable/Sprite-BG");
		if (@params["Width"] != null)
		{
			if (background != null)
			{
				((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
			}
		}
		if (@params["Height"] != null)
		{
			if (background != null)
			{
				((UISprite)background.GetComponent(typeof(UISprite))).height = RuntimeServices.UnboxInt32(@params["Height"]);
			}
		}
		requesterGO.SetActive(true);
		yesNoButtons.SetActive(false);
		okButton.SetActive(true);
		tweenRequester();
	}

	public virtual void tweenRequester()
	{
		blackBG.SetActive(true);
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", UnityEngine.Vector3.one);
		tweenArgs.Add("time", 0.6f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void buttonYesPressed()
	{
		// Expects an active object named GameFunctions with a GameFunctions component holding the
		// store id.
		GameFunctions gameFunctions = (GameFunctions)UnityEngine.GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions));
		UnityEngine.Application.OpenURL(RuntimeServices.op_Addition("market://details?id=", gameFunctions.androidID));
		// For a mandatory update the dialog stays open after the store page opens, so it cannot be
		// dismissed this way.
		if (updateType != "mandatory")
		{
			closeRequester();
		}
	}

	public virtual void buttonNoPressed()
	{
		closeRequester();
	}

	public virtual void closeRequester()
	{
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		tweenArgs.Add("time", 0.3f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeInQuad");
		tweenArgs.Add("oncompletetarget", gameObject);
		tweenArgs.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void endCloseRequester()
	{
		blackBG.SetActive(false);
		requesterGO.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
