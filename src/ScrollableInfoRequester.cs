/*
 * Opens a scrollable info dialog from a Hashtable of optional keys, fills in its header and text,
 * sizes it and grows it in with a scale tween. OK reports true to the Go object's Func method and
 * then shrinks the dialog. When closeRequester's tween finishes, it calls endCloseRequester, which
 * hides the dark background and the dialog. Header and Info keep their previous text when they are
 * absent.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ScrollableInfoRequester : MonoBehaviour
{
	private GameObject returnGO;

	private string returnFunc;

	public GameObject requesterGO;

	public UILabel headerText;

	public UILabel infoText;

	public GameObject blackBG;

	public GameObject InfoPart;

	public UIScrollBar scollBar;

	/// <summary>
	/// returnFunc starts empty, so buttonOKPressed skips the callback until open has stored a Func.
	/// </summary>
	public ScrollableInfoRequester()
	{
		returnFunc = string.Empty;
	}

	public virtual void open(Hashtable @params)
	{
		if (!RuntimeServices.EqualityOperator(@params["Header"], null))
		{
			headerText.text = (string)RuntimeServices.Coerce(@params["Header"], typeof(string));
		}
		if (!RuntimeServices.EqualityOperator(@params["Info"], null))
		{
			infoText.text = (string)RuntimeServices.Coerce(@params["Info"], typeof(string));
		}
		// Go and Func are stored as given, and buttonOKPressed calls back only when Go is set and
		// Func is not empty.
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		// Any BG value, even false, turns on the dark background.
		if (!RuntimeServices.EqualityOperator(@params["BG"], null))
		{
			blackBG.SetActive(true);
		}
		else
		{
			blackBG.SetActive(false);
		}
		// Resizes the background of its own shown part.
		GameObject background = GameObject.Find(requesterGO.name + "/Sprite-BG");
		// Width and Height are ignored when no Sprite-BG child is found under requesterGO's name.
		if (!RuntimeServices.EqualityOperator(@params["Width"], null) && background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
		}
		if (!RuntimeServices.EqualityOperator(@params["Height"], null) && background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).height = RuntimeServices.UnboxInt32(@params["Height"]);
		}
		// ScrollHeight is applied only when InfoPart carries a UILabel.
		if (!RuntimeServices.EqualityOperator(@params["ScrollHeight"], null) && InfoPart != null)
		{
			UILabel infoLabel = (UILabel)InfoPart.GetComponent(typeof(UILabel));
			// GetComponent gives null when InfoPart has no UILabel, and then the height stays
			// unchanged.
			if (infoLabel != null)
			{
				infoLabel.height = RuntimeServices.UnboxInt32(@params["ScrollHeight"]);
				Debug.Log(RuntimeServices.op_Addition("Dette var en UILabel, og er satt til ", @params["ScrollHeight"]));
			}
		}
		((UIProgressBar)scollBar).value = 0.02f;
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

	/// <summary>
	/// Reports true to the caller before the close animation starts.
	/// </summary>
	public virtual void buttonOKPressed()
	{
		if (returnGO != (UnityEngine.Object)null && returnFunc != string.Empty)
		{
			// The callback is sent before closeRequester, so the receiver runs while the dialog is
			// still fully shown.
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
		// This runs from the shrink tween's oncomplete, so the dialog stays visible until the
		// animation ends.
		blackBG.SetActive(false);
		requesterGO.SetActive(false);
	}
}
