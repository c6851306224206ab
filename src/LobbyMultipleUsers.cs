/*
 * Shows a pop-up that lists two or three accounts so the player can pick one, then reports the
 * chosen index to LudoGame. showMultipleUser fills the labels and scales the panel in.
 * selectedUsername reads the index from the button name and starts closeRequester's scale-out, and
 * when that tween completes endCloseRequester hides requesterGO.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LobbyMultipleUsers : MonoBehaviour
{
	public GameObject user2GO;

	public UILabel[] userLabels;

	public UISprite spriteBG;

	public GameObject requesterGO;

	public virtual void Start()
	{
	}

	/// <summary>
	/// _params needs name0, id0, name1, id1 and id2, and names need at least three characters; for
	/// example name0 A01guest with id0 7 becomes "guest (id=7) Android".
	/// </summary>
	public virtual void showMultipleUser(System.Collections.Hashtable _params)
	{
		string username = null;
		string os = null;
		object value = _params["name0"];
		if (!(value is string))
		{
			value = RuntimeServices.Coerce(value, typeof(string));
		}
		username = (string)value;
		os = getOS(username);
		userLabels[0].text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(username.Substring(3), " (id="), _params["id0"]), ")"), os);
		object value2 = _params["name1"];
		if (!(value2 is string))
		{
			value2 = RuntimeServices.Coerce(value2, typeof(string));
		}
		username = (string)value2;
		os = getOS(username);
		userLabels[1].text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(username.Substring(3), " (id="), _params["id1"]), ")"), os);
		// An id2 of 0 means there is no third user: that row is hidden and the background shrinks
		// to 320.
		if (RuntimeServices.EqualityOperator(_params["id2"], 0))
		{
			spriteBG.height = 320;
			user2GO.SetActive(false);
		}
		else
		{
			user2GO.SetActive(true);
			object value3 = _params["name2"];
			if (!(value3 is string))
			{
				value3 = RuntimeServices.Coerce(value3, typeof(string));
			}
			username = (string)value3;
			os = getOS(username);
			userLabels[2].text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(username.Substring(3), " (id="), _params["id2"]), ")"), os);
		}
		requesterGO.SetActive(true);
		// Starting at scale 0.1 and easing to 1 with easeOutBack gives a slight overshoot as the
		// panel appears.
		this.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Hash hash = new Hash();
		hash.Add("scale", Vector3.one);
		hash.Add("time", 0.6f);
		hash.Add("islocal", true);
		hash.Add("easetype", "easeOutBack");
		iTween.ScaleTo(this.gameObject, hash);
	}

	public virtual string getOS(string username)
	{
		string result = string.Empty;
		if (username.Substring(0, 1) == "A")
		{
			result = " Android";
		}
		if (username.Substring(0, 1) == "I")
		{
			result = " iOS";
		}
		return result;
	}

	public virtual void selectedUsername(string button)
	{
		// The fifth character of the button name is the user index, so a button named User1
		// selects 1; the name needs at least five characters.
		int index = UnityBuiltins.parseInt(button.Substring(4, 1));
		closeRequester();
		GameObject.Find("LudoGame").SendMessage("afterMutipleUsersSelection", index);
	}

	/// <summary>
	/// Scales the panel back to 0.1 over 0.3 s; requesterGO is hidden only when the tween
	/// completes.
	/// </summary>
	public virtual void closeRequester()
	{
		System.Collections.Hashtable args = new Hash();
		args.Add("scale", new Vector3(0.1f, 0.1f, 0.1f));
		args.Add("time", 0.3f);
		args.Add("islocal", true);
		args.Add("easetype", "easeInQuad");
		args.Add("oncompletetarget", this.gameObject);
		args.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(this.gameObject, args);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
}
