/*
 * Shows a countdown dialog that reports to a caller when it finishes. open reads the duration in
 * seconds from Time and starts the countdown. Update subtracts frame time and refreshes the mm:ss
 * label until the timer reaches zero. endTimer then sends timerReachedGoal to the Go object's Func
 * method and closes with a shrink animation. Calling endTimer before the countdown expires reports
 * false instead of true.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RequesterTimer : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject returnGO;
	private string returnFunc;
	public UnityEngine.GameObject requesterGO;
	public UILabel headerText;
	public UILabel infoText;
	public UnityEngine.GameObject blackBG;
	public UILabel timeLabel;
	private float timer;
	/// <summary>
	/// Public, so clearing it from outside pauses the countdown without closing the dialog.
	/// </summary>
	public bool timerActive;
	private bool timerReachedGoal;
	public RequesterTimer()
	{
		returnFunc = string.Empty;
	}

	public virtual void open(Hashtable @params)
	{
		if (@params["Header"] != null)
		{
			headerText.text = (string)(@params["Header"] is string ? @params["Header"] : RuntimeServices.Coerce(@params["Header"], typeof(string)));
		}
		if (@params["Info"] != null)
		{
			infoText.text = (string)(@params["Info"] is string ? @params["Info"] : RuntimeServices.Coerce(@params["Info"], typeof(string)));
		}
		returnGO = (UnityEngine.GameObject)(@params["Go"] is UnityEngine.GameObject ? @params["Go"] : RuntimeServices.Coerce(@params["Go"], typeof(UnityEngine.GameObject)));
		returnFunc = (string)(@params["Func"] is string ? @params["Func"] : RuntimeServices.Coerce(@params["Func"], typeof(string)));
		requesterGO.SetActive(true);
		// Time has no null check; it must hold a boxed float such as 30f.
		timer = RuntimeServices.UnboxSingle(@params["Time"]);
		timerActive = true;
		// Reset on every open so an early endTimer call reports false.
		timerReachedGoal = false;
		// Any non-null BG value shows the dark backdrop; the value itself is not read.
		if (@params["BG"] != null)
		{
			blackBG.SetActive(true);
		}
		else
		{
			blackBG.SetActive(false);
		}
		UnityEngine.GameObject background = UnityEngine.GameObject.Find("RequesterTimer/Sprite-BG");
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
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", UnityEngine.Vector3.one);
		tweenArgs.Add("time", 0.6f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void Update()
	{
		if (timerActive)
		{
			timer -= UnityEngine.Time.deltaTime;
			// Zero counts as finished, so a Time of 0 ends on the first frame.
			if (!(timer > 0f))
			{
				timerReachedGoal = true;
				endTimer();
			}
			else
			{
				setTimeLabel();
			}
		}
	}

	public virtual void endTimer()
	{
		timerActive = false;
		if (returnGO != null)
		{
			if (returnFunc != string.Empty)
			{
				returnGO.SendMessage(returnFunc, timerReachedGoal);
			}
		}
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
		// Also hides the backdrop in case BG was set at open.
		blackBG.SetActive(false);
		requesterGO.SetActive(false);
	}

	public virtual void setTimeLabel()
	{
		int seconds = (int)UnityEngine.Mathf.Floor(timer);
		// Integer division of whole seconds: 125.7 seconds gives 125 seconds, 2 minutes and a
		// remainder of 5, shown as 02:05.
		int minutes = (int)UnityEngine.Mathf.Floor((float)(seconds / 60));
		string label = null;
		seconds -= 60 * minutes;
		// Values below ten get a leading zero; 10 or more minutes print as they are, so 600
		// seconds shows 10:00.
		if (minutes < 10)
		{
			label = RuntimeServices.op_Addition(RuntimeServices.op_Addition("0", minutes), ":");
		}
		else
		{
			label = RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, minutes), ":");
		}
		if (seconds < 10)
		{
			label = RuntimeServices.op_Addition(label, RuntimeServices.op_Addition("0", seconds));
		}
		else
		{
			label = RuntimeServices.op_Addition(label, RuntimeServices.op_Addition(string.Empty, seconds));
		}
		timeLabel.text = label;
	}

	public virtual void Main()
	{
	}
}
