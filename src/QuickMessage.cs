/*
 * Shows a short timed banner that slides in from a chosen screen edge and slides back out on its
 * own. open reads its options from a Hashtable, sizes the background sprite, picks start and end
 * local positions from the placement and sets a deadline. Update checks that deadline each frame
 * and starts the slide-out, whose completion calls hideMessage. buttonOKPressed skips the wait.
 * hideMessage moves the banner to y -5000 and deactivates requesterGO. When a target and method
 * name were given, it sends that method with true.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class QuickMessage : MonoBehaviour
{
	private GameObject returnGO;

	/// <summary>
	/// Starts empty, so before open supplies a method name hideMessage sends no callback.
	/// </summary>
	private string returnFunc;

	public GameObject requesterGO;

	public UILabel infoText;

	private string placement;

	public float startX;

	public float startY;

	public float endX;

	public float endY;

	private bool messageActive;

	private float showTimer;

	private float showDuration;

	public AudioClip messageSnd;

	/// <summary>
	/// Extra lift for the Bottom placement. It is set only when the screen is exactly 2436 pixels
	/// wide and stays 0 otherwise.
	/// </summary>
	private float offsetY;

	public QuickMessage()
	{
		returnFunc = string.Empty;
	}

	public virtual void Start()
	{
		messageActive = false;
		if (Screen.width == 2436)
		{
			offsetY = 30f;
		}
	}

	public virtual void Update()
	{
		// realtimeSinceStartup ignores Time.timeScale, so the banner still leaves while the game
		// is paused. Clearing messageActive first stops the slide-out from being restarted on
		// later frames.
		if (messageActive && showTimer < Time.realtimeSinceStartup)
		{
			messageActive = false;
			iTween.MoveTo(gameObject, new Hash
			{
				{
					"position",
					new Vector3(startX, startY, 0f)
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
					"easeInQuad"
				},
				{
					"oncompletetarget",
					gameObject
				},
				{
					"oncomplete",
					"hideMessage"
				}
			});
		}
	}

	public virtual void open(Hashtable @params)
	{
		if (messageSnd != (UnityEngine.Object)null)
		{
			NGUITools.PlaySound(messageSnd);
		}
		infoText.text = (string)RuntimeServices.Coerce(@params["Info"], typeof(string));
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		GameObject background = GameObject.Find("QuickMessage/Sprite-BG");
		if (!RuntimeServices.EqualityOperator(@params["Width"], null) && background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
		}
		if (!RuntimeServices.EqualityOperator(@params["Height"], null) && background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).height = RuntimeServices.UnboxInt32(@params["Height"]);
		}
		float height = ((UISprite)background.GetComponent(typeof(UISprite))).height;
		if (!RuntimeServices.EqualityOperator(@params["Duration"], null))
		{
			showDuration = RuntimeServices.UnboxSingle(@params["Duration"]);
		}
		else
		{
			showDuration = 2.4f;
		}
		// Right and Left set only startX, so the banner slides horizontally to 0,0. An
		// unrecognised placement leaves all four values at 0, and the banner appears without
		// moving.
		placement = "Right";
		startX = 0;
		startY = 0;
		endX = 0;
		endY = 0;
		float screenHeight = NGUITools.screenSize.y * ((UIRoot)GameObject.Find("UI Root").GetComponent(typeof(UIRoot))).pixelSizeAdjustment;
		if (!RuntimeServices.EqualityOperator(@params["Placement"], null))
		{
			placement = (string)RuntimeServices.Coerce(@params["Placement"], typeof(string));
		}
		if (placement == "Right")
		{
			startX = -1500;
		}
		if (placement == "Left")
		{
			startX = 1500;
		}
		// Example with screenHeight 1000 and sprite height 100: the banner starts at y 600, past
		// the top edge, and ends at 430. Bottom mirrors this, going from -600 to -430 plus
		// offsetY.
		if (placement == "Top")
		{
			startY = screenHeight * 0.5f + height;
			endY = screenHeight * 0.5f - height * 0.5f - 20f;
		}
		if (placement == "Bottom")
		{
			startY = -(screenHeight * 0.5f) - height;
			endY = -(screenHeight * 0.5f) + height * 0.5f + 20f + offsetY;
		}
		gameObject.transform.localPosition = new Vector3(startX, startY, 0f);
		iTween.MoveTo(gameObject, new Hash
		{
			{
				"position",
				new Vector3(endX, endY, 0f)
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
		showTimer = Time.realtimeSinceStartup + showDuration;
		messageActive = true;
	}

	public virtual void buttonOKPressed()
	{
		// Once the timer has fired this guard makes OK do nothing, so hideMessage runs only once,
		// from the slide-out's completion.
		if (messageActive)
		{
			messageActive = false;
			hideMessage();
		}
	}

	public virtual void hideMessage()
	{
		gameObject.transform.localPosition = new Vector3(0f, -5000f, 0f);
		requesterGO.SetActive(false);
		if (returnGO != (UnityEngine.Object)null && returnFunc != string.Empty)
		{
			returnGO.SendMessage(returnFunc, true);
		}
	}
}
