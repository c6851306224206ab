/*
 * Shows a menu dialog with up to six text items, taken from a comma-separated Menu string, and
 * reports the choice to a caller. open finds and caches six item slots by scene path and hides
 * them all. It then shows and labels one slot per item and sizes the background to the item count.
 * Each menuNPressed handler forwards its zero-based index through menuItem, and the exit button
 * sends -1. Both go by SendMessage to the Go object's Func method, after which closeRequester
 * hides the dialog according to the CloseType given at open.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RequesterMenu : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject returnGO;
	private string returnFunc;
	/// <summary>
	/// Slot objects are cached after the first lookup; both arrays have six entries and are created
	/// in Start, so open must not run before Start.
	/// </summary>
	private UnityEngine.GameObject[] menuGO;
	private string[] menuNames;
	private string closeType;
	public UnityEngine.GameObject requesterGO;
	public UILabel headerText;
	public RequesterMenu()
	{
		returnFunc = string.Empty;
		closeType = string.Empty;
	}

	public virtual void Start()
	{
		menuGO = new UnityEngine.GameObject[6];
		menuNames = new string[6];
	}

	public virtual void open(Hashtable @params)
	{
		if (@params["Header"] != null)
		{
			headerText.text = (string)(@params["Header"] is string ? @params["Header"] : RuntimeServices.Coerce(@params["Header"], typeof(string)));
		}
		returnGO = (UnityEngine.GameObject)(@params["Go"] is UnityEngine.GameObject ? @params["Go"] : RuntimeServices.Coerce(@params["Go"], typeof(UnityEngine.GameObject)));
		returnFunc = (string)(@params["Func"] is string ? @params["Func"] : RuntimeServices.Coerce(@params["Func"], typeof(string)));
		string menu = (string)(@params["Menu"] is string ? @params["Menu"] : RuntimeServices.Coerce(@params["Menu"], typeof(string)));
		int i = 0;
		// For example "Play,Options,Quit" yields three items that fill slots 0 to 2.
		string[] items = menu.Split(new char[1] { ',' });
		// An open that omits CloseType gets the empty default.
		closeType = string.Empty;
		if (@params["CloseType"] != null)
		{
			closeType = (string)(@params["CloseType"] is string ? @params["CloseType"] : RuntimeServices.Coerce(@params["CloseType"], typeof(string)));
		}
		// Activated before the slot lookup below, since GameObject.Find only returns active
		// objects.
		requesterGO.SetActive(true);
		for (i = 0; i < 6; i++)
		{
			if (menuGO[i] == null)
			{
				// Slot i is found by the path RequesterMenu/MenuItems/ followed by the digit i.
				menuGO[i] = UnityEngine.GameObject.Find(RuntimeServices.op_Addition("RequesterMenu/MenuItems/", i));
			}
			menuGO[i].SetActive(false);
			// Every slot is reset so items left from a previous open do not remain visible.
			menuNames[i] = string.Empty;
		}
		i = 0;
		for (; i < items.Length; i++)
		{
			menuNames[i] = items[i];
			menuGO[i].SetActive(true);
			((UILabel)menuGO[i].GetComponentInChildren(typeof(UILabel))).text = items[i];
		}
		UnityEngine.GameObject background = UnityEngine.GameObject.Find("RequesterMenu/Sprite-BG");
		if (@params["Width"] != null)
		{
			if (background != null)
			{
				((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
			}
		}
		// Two items give 200 pixels and each further item adds 70; four items give 200 + 70 * 2 =
		// 340.
		int height = 200 + 70 * (items.Length - 2);
		if (background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).height = height;
		}
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", UnityEngine.Vector3.one);
		tweenArgs.Add("time", 0.6f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void menu0Pressed()
	{
		menuItem(0);
	}

	public virtual void menu1Pressed()
	{
		menuItem(1);
	}

	public virtual void menu2Pressed()
	{
		menuItem(2);
	}

	public virtual void menu3Pressed()
	{
		menuItem(3);
	}

	public virtual void menu4Pressed()
	{
		menuItem(4);
	}

	public virtual void menu5Pressed()
	{
		menuItem(5);
	}

	public virtual void menuItem(int menuId)
	{
		if (returnGO != null)
		{
			if (returnFunc != string.Empty)
			{
				// The caller receives the zero-based index of the pressed slot.
				returnGO.SendMessage(returnFunc, menuId);
			}
		}
		closeRequester(false);
	}

	public virtual void exitButtonPressed()
	{
		if (returnGO != null)
		{
			if (returnFunc != string.Empty)
			{
				// -1 tells the caller the dialog was dismissed without a choice.
				returnGO.SendMessage(returnFunc, -1);
			}
		}
		closeRequester(true);
	}

	public virtual void closeRequester(bool closeButtonPressed)
	{
		// Tween shrinks the dialog and hides it from endCloseRequester, whichever button was
		// pressed.
		if (closeType == "Tween")
		{
			Hashtable tweenArgs = new Hash();
			tweenArgs.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
			tweenArgs.Add("time", 0.3f);
			tweenArgs.Add("islocal", true);
			tweenArgs.Add("easetype", "easeInQuad");
			tweenArgs.Add("oncompletetarget", gameObject);
			tweenArgs.Add("oncomplete", "endCloseRequester");
			iTween.ScaleTo(gameObject, tweenArgs);
			return;
		}
		// Any other non-empty CloseType keeps the menu open after an item press and hides it only
		// for the exit button; an empty CloseType hides it at once in both cases.
		if (!(closeType == string.Empty))
		{
			if (!closeButtonPressed)
			{
				return;
			}
		}
		requesterGO.SetActive(false);
	}

	public virtual void endCloseRequester()
	{
		// Scale is left shrunk; the next open resets it to a tenth before growing it again.
		requesterGO.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
