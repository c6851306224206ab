using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Menu dialog with up to six items, taken from a comma-separated "Menu" string. The callback
/// receives the item index, or -1 when the exit button is used.
/// </summary>
[Serializable]
public class RequesterMenu : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject returnGO;
	private string returnFunc;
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
		// Six slots match the MenuItems/0 to MenuItems/5 children and the menu0Pressed to
		// menu5Pressed handlers.
		menuGO = new UnityEngine.GameObject[6];
		menuNames = new string[6];
	}

	public virtual void open(Hashtable @params)
	{
		if (@params[(object)"Header"] != null)
		{
			headerText.text = (string)((object)@params[(object)"Header"] is string ? @params[(object)"Header"] : RuntimeServices.Coerce(@params[(object)"Header"], typeof(string)));
		}
		returnGO = (UnityEngine.GameObject)((object)@params[(object)"Go"] is UnityEngine.GameObject ? @params[(object)"Go"] : RuntimeServices.Coerce(@params[(object)"Go"], typeof(UnityEngine.GameObject)));
		returnFunc = (string)((object)@params[(object)"Func"] is string ? @params[(object)"Func"] : RuntimeServices.Coerce(@params[(object)"Func"], typeof(string)));
		// "Menu" is required, since Split runs on it without a null check. An empty string still
		// yields one item.
		string menu = (string)(@params["Menu"] is string ? @params["Menu"] : RuntimeServices.Coerce(@params["Menu"], typeof(string)));
		int i = 0;
		string[] items = menu.Split(new char[1] { ',' });
		// An open that omits CloseType gets the empty default.
		closeType = string.Empty;
		if (@params[(object)"CloseType"] != null)
		{
			closeType = (string)((object)@params[(object)"CloseType"] is string ? @params[(object)"CloseType"] : RuntimeServices.Coerce(@params[(object)"CloseType"], typeof(string)));
		}
		requesterGO.SetActive(true);
		for (i = 0; i < 6; i++)
		{
			// Items are found by scene path once and then cached. Each open hides all six and
			// clears their names before showing the new ones.
			if (menuGO[i] == null)
			{
				menuGO[i] = UnityEngine.GameObject.Find(RuntimeServices.op_Addition("RequesterMenu/MenuItems/", i));
			}
			menuGO[i].SetActive(false);
			menuNames[i] = string.Empty;
		}
		i = 0;
		// More than six entries would index past the slot arrays.
		for (; i < Extensions.get_length(items); i++)
		{
			menuNames[i] = items[i];
			menuGO[i].SetActive(true);
			((UILabel)menuGO[i].GetComponentInChildren(typeof(UILabel))).text = items[i];
		}
		UnityEngine.GameObject background = UnityEngine.GameObject.Find("RequesterMenu/Sprite-BG");
		if (@params[(object)"Width"] != null)
		{
			if (background != null)
			{
				((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
			}
		}
		// The height grows by 70 per item beyond two, so 2 items give 200, 4 give 340 and 1 gives
		// 130. An explicit "Height" is ignored.
		int height = 200 + 70 * (items.Length - 2);
		if (background != null)
		{
			((UISprite)background.GetComponent(typeof(UISprite))).height = height;
		}
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable dictionary = new Hash();
		dictionary.Add((object)"scale", (object)UnityEngine.Vector3.one);
		dictionary.Add((object)"time", (object)0.6f);
		dictionary.Add((object)"islocal", (object)true);
		dictionary.Add((object)"easetype", (object)"easeOutBack");
		iTween.ScaleTo(gameObject, dictionary);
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
				returnGO.SendMessage(returnFunc, -1);
			}
		}
		closeRequester(true);
	}

	/// <summary>
	/// "Tween" animates out. Empty closes at once. Any other value keeps the dialog open after an
	/// item is picked and closes it only from the exit button.
	/// </summary>
	public virtual void closeRequester(bool closeButtonPressed)
	{
		if (closeType == "Tween")
		{
			Hashtable dictionary = new Hash();
			dictionary.Add((object)"scale", (object)new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
			dictionary.Add((object)"time", (object)0.3f);
			dictionary.Add((object)"islocal", (object)true);
			dictionary.Add((object)"easetype", (object)"easeInQuad");
			dictionary.Add((object)"oncompletetarget", (object)((UnityEngine.Component)this).gameObject);
			dictionary.Add((object)"oncomplete", (object)"endCloseRequester");
			iTween.ScaleTo(gameObject, dictionary);
			return;
		}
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
		requesterGO.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
