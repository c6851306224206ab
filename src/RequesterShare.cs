/*
 * Shows a share dialog with header and info text and forwards share actions, by message name, to
 * an object named tsFacebook. open sizes the background and shows only the shareAndroid element,
 * hiding the separate network and side buttons. It then grows the dialog in. The facebook, twitter
 * and message handlers hide the dialog at once and send fbButton, twButton or sendEmail to
 * tsFacebook. shareButton sends openNativeShare and leaves the dialog open.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RequesterShare : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject requesterGO;
	public UILabel headerText;
	public UILabel infoText;
	public UnityEngine.GameObject fbBtn;
	public UnityEngine.GameObject twBtn;
	public UnityEngine.GameObject msgBtn;
	public UnityEngine.GameObject shareButtonLeft;
	public UnityEngine.GameObject shareAndroid;
	public UnityEngine.GameObject shareButtonRight;
	public RequesterShare()
	{
	}

	public virtual void open(Hashtable @params)
	{
		if (@params["Header"] != null)
		{
			headerText.text = (string)(@params["Header"] is string ? @params["Header"] : RuntimeServices.Coerce(@params["Header"], typeof(string)));
		}
		// Unlike Header, Info is always assigned, so each open is expected to supply it.
		infoText.text = (string)(@params["Info"] is string ? @params["Info"] : RuntimeServices.Coerce(@params["Info"], typeof(string)));
		UnityEngine.GameObject background = UnityEngine.GameObject.Find("RequesterShare/Sprite-BG");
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
		// shareAvailable is fixed to true, so open always proceeds to show and animate the dialog.
		bool shareAvailable = true;
		// Only the shareAndroid element is made visible; the five buttons below are hidden on
		// every open.
		shareAndroid.SetActive(true);
		fbBtn.SetActive(false);
		twBtn.SetActive(false);
		msgBtn.SetActive(false);
		shareButtonLeft.SetActive(false);
		shareButtonRight.SetActive(false);
		if (!shareAvailable)
		{
			endCloseRequester();
			return;
		}
		requesterGO.SetActive(true);
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", UnityEngine.Vector3.one);
		tweenArgs.Add("time", 0.6f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, tweenArgs);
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
		// iTween calls endCloseRequester on this object once the 0.3 second shrink ends.
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}

	public virtual void fbButton()
	{
		// Hides the dialog directly, without the shrink animation, before forwarding the action.
		endCloseRequester();
		goFunction("fbButton");
	}

	public virtual void twButton()
	{
		endCloseRequester();
		goFunction("twButton");
	}

	public virtual void msgButton()
	{
		endCloseRequester();
		// The message button maps to sendEmail on tsFacebook.
		goFunction("sendEmail");
	}

	public virtual void shareButton()
	{
		UnityEngine.GameObject.Find("tsFacebook").SendMessage("openNativeShare");
	}

	public virtual void goFunction(string func)
	{
		// If no active object named tsFacebook is in the scene, nothing is sent.
		UnityEngine.GameObject tsFacebook = UnityEngine.GameObject.Find("tsFacebook");
		if (tsFacebook != null)
		{
			tsFacebook.SendMessage(func);
		}
	}

	public virtual void Main()
	{
	}
}
