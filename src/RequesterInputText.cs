/*
 * Modal text-entry popup built on UnityEngine.UI that hands the typed string back to a caller.
 * open fills the labels from a Hashtable, sizes the background and its glow, and sets an optional
 * character limit with a remaining-count label. It then clears the field and scales the popup in.
 * Submit sends the callback method with the field's text, and Exit sends it with an empty string.
 * Both then ask the parent object for a button sound and shrink the popup, and the shrink's
 * completion hides the backdrop and Content.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RequesterInputText : MonoBehaviour
{
	private GameObject returnGO;

	private string returnFunc;

	public GameObject Content;

	public RectTransform BG;

	public RectTransform Glow;

	public Text headerText;

	public Text infoText;

	public InputField inputField;

	public Text submitButtonText;

	public GameObject blackBG;

	public Text charsLeft;

	private int maxChars;

	public RequesterInputText()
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
		if (!RuntimeServices.EqualityOperator(@params["Info"], null))
		{
			infoText.text = (string)RuntimeServices.Coerce(@params["Info"], typeof(string));
		}
		if (!RuntimeServices.EqualityOperator(@params["Submit"], null))
		{
			submitButtonText.text = (string)RuntimeServices.Coerce(@params["Submit"], typeof(string));
		}
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		Content.SetActive(true);
		// The current size is the default, so a missing Width or Height leaves that side
		// unchanged.
		int height = (int)BG.rect.height;
		int width = (int)BG.rect.width;
		if (!RuntimeServices.EqualityOperator(@params["Width"], null))
		{
			width = RuntimeServices.UnboxInt32(@params["Width"]);
		}
		if (!RuntimeServices.EqualityOperator(@params["Height"], null))
		{
			height = RuntimeServices.UnboxInt32(@params["Height"]);
		}
		// Unlike RequesterInfoOK, the value must also be true. open never turns the backdrop off;
		// only endCloseRequester does.
		if (!RuntimeServices.EqualityOperator(@params["BG"], null) && RuntimeServices.ToBool(@params["BG"]))
		{
			blackBG.SetActive(true);
		}
		if (!RuntimeServices.EqualityOperator(@params["MaxChars"], null))
		{
			maxChars = RuntimeServices.UnboxInt32(@params["MaxChars"]);
			charsLeft.text = RuntimeServices.op_Addition(string.Empty, maxChars);
			inputField.characterLimit = maxChars;
		}
		else
		{
			// A characterLimit of 0 means no limit for InputField, and maxChars 0 stops
			// inputFieldUpdated from showing a count.
			maxChars = 0;
			charsLeft.text = string.Empty;
			inputField.characterLimit = 0;
		}
		// Clearing the field means a reopened popup returns only newly typed text.
		inputField.text = string.Empty;
		BG.sizeDelta = new Vector2(width, height);
		// The glow stays 34 units larger on each axis: width 600 and height 400 give a 634 by 434
		// glow.
		Glow.sizeDelta = new Vector2(width + 34f, height + 34f);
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

	public virtual void inputFieldUpdated()
	{
		if (maxChars > 0)
		{
			// Example: maxChars 20 with 5 typed characters shows 15.
			int remaining = maxChars - inputField.text.Length;
			charsLeft.text = RuntimeServices.op_Addition(string.Empty, remaining);
		}
	}

	public virtual void buttonSubmitPressed()
	{
		// The caller gets no message while it is inactive in the hierarchy.
		if (returnGO != (UnityEngine.Object)null && returnFunc != string.Empty && returnGO.activeInHierarchy)
		{
			returnGO.SendMessage(returnFunc, inputField.text);
		}
		transform.parent.gameObject.SendMessage("playButtonSound");
		closeRequester();
	}

	/// <summary>
	/// Exit hands back the empty string, which the receivers ignore.
	/// </summary>
	public virtual void buttonExitPressed()
	{
		if (returnGO != (UnityEngine.Object)null && returnFunc != string.Empty && returnGO.activeInHierarchy)
		{
			returnGO.SendMessage(returnFunc, string.Empty);
		}
		transform.parent.gameObject.SendMessage("playExitButtonSound");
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
		Content.SetActive(false);
	}
}
