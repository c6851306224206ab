/*
 * Modal info popup with a header, text and an OK button, which scales in from a tenth of its size.
 * open fills the labels from a Hashtable, can resize the background sprite and can show the black
 * backdrop. OK sends the callback method with true and then shrinks the popup. The completion of
 * that shrink hides the backdrop and requesterGO.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RequesterInfoOK : MonoBehaviour
{
	private GameObject returnGO;

	private string returnFunc;

	public GameObject requesterGO;

	public UILabel headerText;

	public UILabel infoText;

	public GameObject blackBG;

	public RequesterInfoOK()
	{
		returnFunc = string.Empty;
	}

	public virtual void open(Hashtable @params)
	{
		if (!RuntimeServices.EqualityOperator(@params["Header"], null))
		{
			headerText.text = (string)RuntimeServices.Coerce(@params["Header"], typeof(string));
		}
		else
		{
			headerText.text = "Info";
		}
		// With no Info key the label keeps its previous text.
		if (!RuntimeServices.EqualityOperator(@params["Info"], null))
		{
			infoText.text = (string)RuntimeServices.Coerce(@params["Info"], typeof(string));
		}
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		// Any non-null BG value shows the backdrop, even false.
		if (!RuntimeServices.EqualityOperator(@params["BG"], null))
		{
			blackBG.SetActive(true);
		}
		else
		{
			blackBG.SetActive(false);
		}
		GameObject background = GameObject.Find("RequesterInfoOK/Sprite-BG");
		// The sprite is resized only when its path is found and the key is present. A missing key
		// keeps the sprite's current size.
		if (!RuntimeServices.EqualityOperator(@params["Width"], null) && background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
		}
		if (!RuntimeServices.EqualityOperator(@params["Height"], null) && background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).height = RuntimeServices.UnboxInt32(@params["Height"]);
		}
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, new Hash
		{
			{
				"scale",
				Vector3.one
			},
			{
				"time",
				0.6f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutBack"
			}
		});
	}

	public virtual void buttonOKPressed()
	{
		// The callback fires before the close animation starts, so the receiver runs while the
		// popup is still shown.
		if (returnGO != (UnityEngine.Object)null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, true);
		}
		closeRequester();
	}

	public virtual void closeRequester()
	{
		iTween.ScaleTo(gameObject, new Hash
		{
			{
				"scale",
				new Vector3(0.1f, 0.1f, 0.1f)
			},
			{
				"time",
				0.3f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeInQuad"
			},
			{
				"oncompletetarget",
				gameObject
			},
			{
				"oncomplete",
				"endCloseRequester"
			}
		});
	}

	public virtual void endCloseRequester()
	{
		blackBG.SetActive(false);
		requesterGO.SetActive(false);
	}
}
